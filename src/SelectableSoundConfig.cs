using UnityEngine;

/// <summary>
/// Selectable과 붙어서 selectable의 이벤트 종류에 따라 다른 사운드를 출력하기에 필요한 정보를 담고 있는 컴포넌트
/// </summary>
[CreateAssetMenu(fileName = "SelectableSoundConfig", menuName = "ScriptableObjects/SelectableSoundConfig")]
public class SelectableSoundConfig : ScriptableObject
{
    /// <summary>
    /// 선택 변경에 대한 오디오 클립
    /// </summary>
    [SerializeField] private AudioClip selectionAudioClip = null;
    /// <summary>
    /// May be null when left unset in the asset; it is passed to the audio manager unchecked.
    /// </summary>
    public AudioClip SelectionAudioClip
    {
        get { return selectionAudioClip; }
    }
    
    /// <summary>
    /// 입력에 대한 오디오 클립
    /// </summary>
    [SerializeField] private AudioClip clickAudioClip = null;
    /// <summary>
    /// Shared by submit and pointer click, so a click that also submits can play it twice.
    /// </summary>
    public AudioClip ClickAudioClip
    {
        get { return clickAudioClip; }
    }
    
}
