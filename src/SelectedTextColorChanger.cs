/*
 * Colors every TextMeshProUGUI under this object with a selected or deselected color. It tracks
 * two sources of selection, UI select events and pointer hover, and the text returns to the
 * deselected color only when neither source still holds it. Awake collects the texts once and
 * paints them deselected, so texts added later are not recolored.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class SelectedTextColorChanger : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField] private Color selectedColor = Color.black;
    [SerializeField] private Color deselectedColor = Color.white;
    [SerializeField] private bool changeByPointerMove = true;

    /// <summary>
    /// Holds None, one source, or Both; SelectByType and DeselectByType are the only code that
    /// changes it.
    /// </summary>
    private SelectionType selectionType;
    private PlayerIdentifier playerIdentifier;

    private List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();

    private enum SelectionType
    {
        None,
        Select,
        Pointer,
        Both,
    }

    private void Awake()
    {
        // Only active children are found, because GetComponentsInChildren excludes inactive ones
        // by default.
        texts = new List<TextMeshProUGUI>(GetComponentsInChildren<TextMeshProUGUI>());
        texts.ForEach(x => x.color = deselectedColor);

        playerIdentifier = GetComponentInParent<PlayerIdentifier>();
        enabled = false;
    }

    /// <summary>
    /// A second, different source upgrades the state to Both; repeating the same source leaves it
    /// as it is. The text turns selected on every call.
    /// </summary>
    private void SelectByType(SelectionType type)
    {
        if (selectionType == SelectionType.None)
        {
            selectionType = type;
        }
        else if (selectionType != type)
        {
            selectionType = SelectionType.Both;
        }
        texts.ForEach(x => x.color = selectedColor);
    }

    private void DeselectByType(SelectionType type)
    {
        if (selectionType == type)
        {
            selectionType = SelectionType.None;
        }
        else if (selectionType == SelectionType.Both)
        {
            // Losing one source while Both is held keeps the other: losing Select leaves Pointer,
            // and losing Pointer leaves Select.
            selectionType = type == SelectionType.Select ? SelectionType.Pointer : SelectionType.Select;
        }
        // Text resets only once no source remains; for example, Both followed by a pointer exit
        // leaves Select, and the color stays.
        if (selectionType == SelectionType.None)
        {
            texts.ForEach(x => x.color = deselectedColor);
        }
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        TiltFiveInputModule.TiltFiveBaseEventData tiltFiveBaseEventData = eventData as TiltFiveInputModule.TiltFiveBaseEventData;
        if (tiltFiveBaseEventData != null && tiltFiveBaseEventData.PlayerIndex == playerIdentifier.PlayerIndex)
        {
            SelectByType(SelectionType.Select);
        }
        else
        {
            // 키보드 이벤트의 경우 일단 전부 selection 시킨다.
            SelectByType(SelectionType.Select);
        }
    }

    void IDeselectHandler.OnDeselect(BaseEventData eventData)
    {
        TiltFiveInputModule.TiltFiveBaseEventData tiltFiveBaseEventData = eventData as TiltFiveInputModule.TiltFiveBaseEventData;
        if (tiltFiveBaseEventData != null && tiltFiveBaseEventData.PlayerIndex == playerIdentifier.PlayerIndex)
        {
            DeselectByType(SelectionType.Select);
        }
        else
        {
            // 키보드 이벤트의 경우 일단 전부 deselection 시킨다.
            DeselectByType(SelectionType.Select);
        }
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        if (changeByPointerMove)
        {
            SelectByType(SelectionType.Pointer);
        }
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        if (changeByPointerMove)
        {
            DeselectByType(SelectionType.Pointer);
        }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        // A click clears only the Pointer source, even when changeByPointerMove is off, so
        // coloring from a select event survives the click.
        DeselectByType(SelectionType.Pointer);
    }
}
