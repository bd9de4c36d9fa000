/*
 * Describes one announcement: literal text or a localization key, a set of clips to pick from, and
 * a target player. The constructors fill only the text field chosen by the flag and leave the
 * other empty.
 */
using System;
using TiltFive;
using UnityEngine;

[Serializable]
public struct AnnouncementInfo
{
#pragma warning disable CS0649
    [SerializeField]
    private bool useTextId;
    
    [SerializeField, CustomAttributes.EnumAsString(typeof(LocalizationKey), "ANNOUNCER")]
    private string textId;
    
    [SerializeField]
    private string text;
    
    [SerializeField]
    private AudioClip[] audioClips;
    
    [HideInInspector]
    public PlayerIndex playerIndex;
#pragma warning restore CS0649
    
    /// <summary>
    /// The key is looked up on every read rather than stored as text.
    /// </summary>
    public string Text => useTextId ?
        LocalizationManager.Instance.Get(textId) :
        text;
    
    public AudioClip AudioClip
    {
        get
        {
            if (audioClips == null || audioClips.Length == 0) {
                return null;   
            }
            // Int Random.Range excludes the upper bound, so the index stays in range; each read
            // may return a different clip.
            return audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
        }
    }

    public AudioClip[] AudioClips => audioClips;

    public AnnouncementInfo(bool isTextId, string text, AudioClip[] audioClips)
    {
        useTextId = isTextId;
        textId = isTextId ? text : "";
        this.text = isTextId ? "" : text;
        this.audioClips = audioClips;
        playerIndex = PlayerIndex.None;
    }

    public AnnouncementInfo(bool isTextId, string text, AudioClip[] audioClips, PlayerIndex playerIndex)
    {
        useTextId = isTextId;
        textId = isTextId ? text : "";
        this.text = isTextId ? "" : text;
        this.audioClips = audioClips;
        this.playerIndex = playerIndex;
    }
}
