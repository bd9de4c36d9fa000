/*
 * Loads the bindings settings from Resources once and returns the sprite for a binding name. A
 * player index outside 0-3, missing settings or an unknown binding gives null.
 */
using UnityEngine;

/// <summary>The button bindings of the four players, all from the same settings.</summary>
public class ButtonBindingsManager : AutoSingletonBehaviour<ButtonBindingsManager>
{
    private const string settingsPath = "Settings/ButtonBindingsSettings";
    private const int playersCount = 4;

    private ButtonBindingsSettings settings;

    protected override void Init()
    {
        settings = Resources.Load<ButtonBindingsSettings>(settingsPath);
    }

    public Sprite GetButtonSprite(string bindingName, int playerIndex)
    {
        return playerIndex >= 0 && playerIndex < playersCount ? settings?.Get(bindingName)?.Sprite : null;
    }
}
