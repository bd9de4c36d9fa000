using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's HUD of active timed perks: panel i shows active perk i, its icon emptying over the
/// perk's duration above the faded icon.
/// </summary>
public class PerksHud : MonoBehaviour
{
    [Serializable]
    public class PanelInfo
    {
        [SerializeField]
        private GameObject gameObject;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Image iconFade;

        public GameObject GameObject { get { return gameObject; } }

        public Image Icon { get { return icon; } }

        public Image IconFade { get { return iconFade; } }
    }

    [SerializeField]
    private PanelInfo[] panel;

    public PanelInfo[] Panel { get { return panel; } }

    /// <summary>
    /// Hides every panel and empties its icon.
    /// </summary>
    public void Reset()
    {
        foreach (PanelInfo panelInfo in panel)
        {
            panelInfo.GameObject.SetActive(false);
            panelInfo.Icon.fillAmount = 0f;
        }
    }
}
