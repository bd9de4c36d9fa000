using System.Collections.Generic;
using UnityEngine;

/// <summary>Makes the player's other showing canvas groups non-interactable while a menu is active, then restores them.</summary>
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
                lockedGroups.Add(group, group.interactable);
                group.interactable = false;
            }
        }
    }

    public void UnlockAll()
    {
        foreach (KeyValuePair<CanvasGroup, bool> locked in lockedGroups)
        {
            if (locked.Key != null)
            {
                locked.Key.interactable = locked.Value;
            }
        }

        lockedGroups.Clear();
    }
}
