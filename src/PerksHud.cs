using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A player's HUD of timed perks: panel i shows active perk i, its icon emptying over the duration.</summary>
public class PerksHud : MonoBehaviour
{
    [Serializable]
    public class PanelInfo
    {
        [SerializeField] private GameObject gameObject;
        [SerializeField] private Image icon;
        [SerializeField] private Image iconFade;

        public GameObject GameObject => gameObject;
        public Image Icon => icon;
        public Image IconFade => iconFade;
    }

    [SerializeField] private PanelInfo[] panel;

    public PanelInfo[] Panel => panel;

    public void Reset()
    {
        foreach (PanelInfo panelInfo in panel)
        {
            panelInfo.GameObject.SetActive(false);
            panelInfo.Icon.fillAmount = 0f;
        }
    }
}
