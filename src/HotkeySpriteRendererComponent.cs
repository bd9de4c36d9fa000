/*
 * Shows the sprite for one player's button binding on the attached SpriteRenderer. The sprite is
 * fetched from the ButtonBindingsManager at Start and again whenever a bindings change is
 * reported. The object deactivates itself when no sprite exists.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(SpriteRenderer))]
public sealed class HotkeySpriteRendererComponent : MonoBehaviour, IButtonBindingsChanged
{
    [SerializeField]
    [CustomAttributes.EnumAsString(typeof(ButtonBindingsType))]
    private string bindingType = "";
    [SerializeField]
    [Range(0, 3)]
    private int playerIndex = 0;

    private void Start()
    {
        UpdateBindings();
    }

    private void UpdateBindings()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        Sprite sprite = AutoSingletonBehaviour<ButtonBindingsManager>.Instance.GetButtonSprite(bindingType, playerIndex);

        if (sprite)
        {
            spriteRenderer.sprite = sprite;
            gameObject.SetActive(true);
        }
        else
        {
            // With no sprite for this binding, the whole object is hidden until a rebinding gives
            // one.
            gameObject.SetActive(false);
        }
    }

    void IButtonBindingsChanged.OnChanged(int playerIndex)
    {
        // The notification's player index replaces the serialized one, so later lookups follow
        // that player.
        this.playerIndex = playerIndex;
        UpdateBindings();
    }
}
