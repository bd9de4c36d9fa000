/*
 * Makes an EmptyPadsService with initialPadsCount pads on Init and exposes it as Service.
 */
using UnityEngine;

public class PadsManager : AutoSingletonBehaviour<PadsManager>
{
    [SerializeField] private int initialPadsCount = 1;

    public IPadsService Service { get; private set; }

    protected override void Init()
    {
        Service = new EmptyPadsService(initialPadsCount);
    }
}
