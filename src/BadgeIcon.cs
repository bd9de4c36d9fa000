/*
 * Sets this object's Image sprite to the settings' icon for the badge index written to BadgeIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeIcon : MonoBehaviour
{
    [SerializeField] private BadgeIconSettings settings;

    public int BadgeIndex
    {
        set { GetComponent<Image>().sprite = settings.GetIcon(value); }
    }
}
