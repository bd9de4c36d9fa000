using UnityEngine;

/// <summary>
/// Badge icons by index; a badge earned for more waves than there are icons shows the last one.
/// </summary>
[CreateAssetMenu(fileName = "BadgeIconSettings", menuName = "Settings/BadgeIconSettings")]
public class BadgeIconSettings : ScriptableObject
{
    [SerializeField]
    private Sprite[] icons;

    /// <summary>
    /// Returns null for a negative id or when there are no icons.
    /// </summary>
    public Sprite GetIcon(int id)
    {
        if (id < 0 || icons == null || icons.Length == 0)
        {
            return null;
        }

        return icons[Mathf.Min(id, icons.Length - 1)];
    }
}
