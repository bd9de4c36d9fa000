using UnityEngine;

/// <summary>
/// Shows the game's logo in the menu and hides it when a round is prepared.
/// </summary>
public class LogoManager : SceneSingletonBehaviour<LogoManager>
{
    [Header("Logo")]
    [SerializeField]
    private GameObject logo;

    protected override void Init()
    {
    }

    public void PrepareToStart()
    {
        logo.SetActive(true);
    }

    public void PrepareToFinish()
    {
        logo.SetActive(false);
    }
}
