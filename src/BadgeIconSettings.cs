using UnityEngine;

/// <summary>Badge icons by index; a badge earned for more waves than there are icons shows the last one.</summary>
[CreateAssetMenu(fileName = "BadgeIconSettings", menuName = "Settings/BadgeIconSettings")]
public class BadgeIconSettings : ScriptableObject
{
    [SerializeField] private Sprite[] icons;

    public Sprite GetIcon(int id)
    {
        return id < 0 || icons == null || icons.Length == 0 ? null : icons[Mathf.Min(id, icons.Length - 1)];
    }
}
