using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the other showing canvas groups of the same player non-interactable while a menu is
/// active, and gives them back their previous state afterwards.
/// </summary>
public class CanvasGroupLocker
{
    private readonly Dictionary<CanvasGroup, bool> lockedGroups = new Dictionary<CanvasGroup, bool>();

    /// <summary>
    /// Locks every active canvas group under the player's root (the nearest PlayerIdentifier, or
    /// the top of the hierarchy without one), except those inside t and those t lies inside.
    /// </summary>
    public void LockAllButNotInTransform(Transform t)
    {
        Transform root = t;
        PlayerIdentifier player = t.GetComponentInParent<PlayerIdentifier>();
        if (player != null)
        {
            root = player.transform;
        }
        else
        {
            while (root.parent != null)
            {
                root = root.parent;
            }
        }

        foreach (CanvasGroup group in root.GetComponentsInChildren<CanvasGroup>())
        {
            if (group.transform.IsChildOf(t) || t.IsChildOf(group.transform) || lockedGroups.ContainsKey(group))
            {
                continue;
            }

            lockedGroups.Add(group, group.interactable);
            group.interactable = false;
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
