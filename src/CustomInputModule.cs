using UnityEngine.EventSystems;

/// <summary>
/// Base of the game's input modules; the event system calls Process every frame.
/// </summary>
public abstract class CustomInputModule : BaseInputModule
{
}
