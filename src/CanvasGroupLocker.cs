using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the player's other showing canvas groups stop blocking raycasts while a menu is active, then restores them.
/// Their controls stay interactable, so a menu under this one can take a selection in the frame this one closes.
/// </summary>
public class CanvasGroupLocker
{
    private readonly Dictionary<CanvasGroup, bool> lockedGroups = new Dictionary<CanvasGroup, bool>();

    public void LockAllButNotInTransform(Transform t)
    {
        PlayerIdentifier player = t.GetComponentInParent<PlayerIdentifier>();
        Transform root = player != null ? player.transform : t;
        while (player == null && root.parent != null)
        {
            root = root.parent;
        }

        foreach (CanvasGroup group in root.GetComponentsInChildren<CanvasGroup>())
        {
            if (!group.transform.IsChildOf(t) && !t.IsChildOf(group.transform) && !lockedGroups.ContainsKey(group))
            {
                lockedGroups.Add(group, group.blocksRaycasts);
                group.blocksRaycasts = false;
            }
        }
    }

    public void UnlockAll()
    {
        foreach (KeyValuePair<CanvasGroup, bool> locked in lockedGroups)
        {
            if (locked.Key != null)
            {
                locked.Key.blocksRaycasts = locked.Value;
            }
        }

        lockedGroups.Clear();
    }
}
