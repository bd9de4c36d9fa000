/*
 * Passes a player index to the IButtonBindingsChanged handlers that ExecuteHierarchyAll reaches
 * from this object.
 */
using UnityEngine;

public class HotkeyComponent : MonoBehaviour
{
    public void SetPlayerIndex(int playerIndex)
    {
        gameObject.ExecuteHierarchyAll<IButtonBindingsChanged>(null, (x, y) => x.OnChanged(playerIndex));
    }
}
