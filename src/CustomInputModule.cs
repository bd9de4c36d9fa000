/*
 * Abstract base for the game's input modules; it adds nothing to BaseInputModule.
 */
using UnityEngine.EventSystems;

public abstract class CustomInputModule : BaseInputModule
{
}
