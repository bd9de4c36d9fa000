using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the icon of a badge index in the Image of this object.
/// </summary>
public class BadgeIcon : MonoBehaviour
{
    [SerializeField]
    private BadgeIconSettings settings;

    private int badgeIndex = -1;

    public int BadgeIndex
    {
        get => badgeIndex;
        set
        {
            badgeIndex = value;
            GetComponent<Image>().sprite = settings.GetIcon(badgeIndex);
        }
    }
}
