using UnityEngine;

/// <summary>
/// Root of a menu's button hints; passes the menu's player on to the hints under it.
/// </summary>
public class HotkeyComponent : MonoBehaviour
{
    public void SetPlayerIndex(int playerIndex)
    {
        gameObject.ExecuteHierarchyAll<IButtonBindingsChanged>(null, (x, y) => x.OnChanged(playerIndex));
    }
}
