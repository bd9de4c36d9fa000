/*
 * Sets the sibling TextMeshProUGUI to the localized string for a serialized key, once at Start and
 * again on each localization-change notification.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(TMPro.TextMeshProUGUI))]
public sealed class LocalizationComponent : MonoBehaviour, ILocalizationChanged
{
    [SerializeField]
    [CustomAttributes.EnumAsString(typeof(LocalizationKey), "STATISTICS", "WEAPON", "GAME", "ANNOUNCER", "RESULT", "COMMAND", "PERK_NAME", "PERK_DESC", "MENU_TIPS", "CREDITS", "HUD", "MODE_NAME", "BOSS_NAME", "MENU")]
    private string textId = "";

    private void Start()
    {
        UpdateText();
    }

    private void UpdateText()
    {
        // The component is looked up on every update rather than cached; RequireComponent keeps it
        // present.
        TMPro.TextMeshProUGUI text = GetComponent<TMPro.TextMeshProUGUI>();
        text.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(textId);
    }

    void ILocalizationChanged.OnChanged()
    {
        UpdateText();
    }
}
