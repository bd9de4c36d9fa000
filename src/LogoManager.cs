/*
 * Shows the logo object on PrepareToStart and hides it on PrepareToFinish; Init does nothing.
 */
using UnityEngine;

public class LogoManager : SceneSingletonBehaviour<LogoManager>
{
    [Header("Logo")]
    [SerializeField] private GameObject logo;

    protected override void Init() { }

    public void PrepareToStart() => logo.SetActive(true);

    public void PrepareToFinish() => logo.SetActive(false);
}
