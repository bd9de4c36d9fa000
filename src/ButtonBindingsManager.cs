using UnityEngine;

/// <summary>
/// Keeps the button bindings of each of the four players; all start from the same settings.
/// </summary>
public class ButtonBindingsManager : AutoSingletonBehaviour<ButtonBindingsManager>
{
    private const string settingsPath = "Settings/ButtonBindingsSettings";
    private const int playersCount = 4;

    private ButtonBindingsSettings[] playerSettings = new ButtonBindingsSettings[playersCount];

    protected override void Init()
    {
        ButtonBindingsSettings settings = Resources.Load<ButtonBindingsSettings>(settingsPath);
        for (int i = 0; i < playersCount; ++i)
        {
            playerSettings[i] = settings;
        }
    }

    /// <summary>
    /// Returns null for an unknown binding, a binding without a sprite or a player outside 0..3.
    /// </summary>
    public Sprite GetButtonSprite(string bindingName, int playerIndex)
    {
        if (playerIndex < 0 || playerIndex >= playersCount || playerSettings[playerIndex] == null)
        {
            return null;
        }

        return playerSettings[playerIndex].Get(bindingName)?.Sprite;
    }

    /// <summary>
    /// Replaces the player's bindings and tells the IButtonBindingsChanged components under that
    /// player's roots.
    /// </summary>
    public void SetBindings(int playerIndex, ButtonBindingsSettings settings)
    {
        playerSettings[playerIndex] = settings;

        foreach (PlayerIdentifier identifier in FindObjectsOfType<PlayerIdentifier>())
        {
            if ((int)identifier.PlayerIndex - 1 == playerIndex)
            {
                identifier.gameObject.ExecuteHierarchyAll<IButtonBindingsChanged>(null, (x, y) => x.OnChanged(playerIndex));
            }
        }
    }
}
