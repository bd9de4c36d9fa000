using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Selectable과 붙어서 해당 UI 오브젝트의 변화에 따른 사운드를 재생시키는 컴포넌트
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Selectable))]
public class SelectableSoundComponent : MonoBehaviour, ISelectHandler, IDeselectHandler, ISubmitHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    private enum SelectionState
    {
        Deselected,
        Selected
    }

    /// <summary>
    /// Selection 상태에 대한 Sound 관련 세팅 Config
    /// </summary>
    [SerializeField] private SelectableSoundConfig soundConfig = null;

    private SelectionState selectionState = SelectionState.Deselected;

    /// <summary>
    /// Submit 발생 시 click 사운드를 플레이인
    /// </summary>
    public void OnSubmit(BaseEventData eventData)
    {
        SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(soundConfig.ClickAudioClip);
    }

    /// <summary>
    /// selected 이벤트 발생 시 selection 사운드를 플레이
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        Select();
    }

    /// <summary>
    /// Deselected 이벤트 발생 시 deselection 사운드를 플레이함
    /// </summary>
    public void OnDeselect(BaseEventData eventData)
    {
        Deselect();
    }

    /// <summary>
    /// pointer click 발생 시 click 사운드를 플레이함
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(soundConfig.ClickAudioClip);
    }

    /// <summary>
    /// pointer enter 발생 시 selection 사운드를 플레이
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        Select();
    }

    /// <summary>
    /// Pointer exit 발생 시 deselection 사운드를 플레이
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        Deselect();
    }
    
    /// <summary>
    /// Holds the frame in which the component was enabled, or -1 while it is disabled.
    /// </summary>
    private int enableFrame = -1;
    /// <summary>
    /// UI 업데이트 사운드 출력에 대한 허가 여부, 해당 UI가 enable 된 프레임에는 출력을 하지 않도록 함 
    /// </summary>
    public bool CanPlaySound
    {
        set
        {
            // Setting true stamps the current frame, so sounds stay muted until the next frame.
            enableFrame = value ? Time.frameCount : -1;
        }
        get
        {
            // False while disabled and during the enable frame itself, which silences the
            // selection a menu makes as it opens.
            return enableFrame >= 0 && Time.frameCount != enableFrame;
        }
    }
    
    private void OnEnable()
    {
        CanPlaySound = true;
    }

    private void OnDisable()
    {
        CanPlaySound = false;
    }

    private void Awake()
    {
        // Starts disabled, so OnEnable only runs and opens the sound window once something enables
        // this component.
        enabled = false;
    }

    ///<summary>
    /// 상태가 Selected가 아니었던 경우에만 selection 사운드를 플레이 하도록 함
    /// (실제로는 Select되었을 때만 선택이 되지만 첫 UI element는 선택이 된 상태과 같은 연출이 나옴. 그러나 OnSelect는 실제 발생하지 않아을 수 있으니 참고)
    /// 그로 인해 Selection의 상태는 이곳에서 관리하도록 함.
    /// </summary>
    private void Select()
    {
        // A pointer enter that follows a select, or the reverse, plays the sound once, not twice.
        if (selectionState != SelectionState.Selected)
        {
            // The state changes before the sound check, so a muted selection still counts and does
            // not replay on the next event.
            selectionState = SelectionState.Selected;

            // 메뉴 업데이트 이후 selectionState가 선택되지 않았으면 사운드를 출력하지 않도록 한다.
            if (!CanPlaySound)
                return;

            SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(soundConfig.SelectionAudioClip);
        }
    }

    private void Deselect()
    {
        // Any deselect or pointer exit clears the state, even when the other source is still
        // selecting.
        selectionState = SelectionState.Deselected;
    }
}
