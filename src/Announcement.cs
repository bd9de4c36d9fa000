/*
 * Shows one animated announcement line. PlayWithText activates the object and sets the text, and
 * Interrupt only sets an Animator trigger. Animation events call the two OnAnimationEvent methods,
 * which update IsFading and IsPlaying and raise the matching events. The text component is
 * disabled while any MenuHandler under the parent Canvas is active.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
[RequireComponent(typeof(FontComponent))]
[RequireComponent(typeof(Animator))]
[DisallowMultipleComponent]
public class Announcement : MonoBehaviour
{
    public bool IsPlaying { get; private set; }
    public bool IsFading { get; private set; }
    
    /// <summary>
    /// Seeded with empty handlers so they can be raised without a null check.
    /// </summary>
    public event Action OnFadingStarted = () => {};
    public event Action OnPlayingFinished = () => {};
    
    private MenuHandler[] menuHandlers = new MenuHandler[13];
    private TextMeshProUGUI textGui;
    private Animator animator;
    private static readonly int parameterInterrupt = Animator.StringToHash("Interrupt");
    
    private void Awake()
    {
        textGui = GetComponent<TextMeshProUGUI>();
        animator = GetComponent<Animator>();
        gameObject.SetActive(false);
        IsPlaying = false;
    }
    
    private void Start()
    {
        var canvas = GetComponentInParent<Canvas>();
        // Awake deactivates the object, so this runs on the first PlayWithText activation and
        // replaces the placeholder array.
        menuHandlers = canvas.GetComponentsInChildren<MenuHandler>(true);
    }
    
    private void Update()
    {
        textGui.enabled = !IsAnyMenuOpen();
    }
    
    private bool IsAnyMenuOpen()
    {
        foreach (MenuHandler menuHandler in menuHandlers) {
            if (menuHandler.gameObject.activeInHierarchy) {
                return true;
            }
        }
        return false;
    }
    
    public void PlayWithText(string text)
    {
        gameObject.SetActive(true);
        // Animator triggers stay set until consumed, so clearing a leftover Interrupt keeps it
        // from cutting the new text short.
        animator.ResetTrigger(parameterInterrupt);
        textGui.text = text;
        IsPlaying = true;
        IsFading = false;
    }
    
    public void Interrupt()
    {
        animator.SetTrigger(parameterInterrupt);
    }
    
    public void OnAnimationEventFadingStart()
    {
        IsFading = true;
        OnFadingStarted();
    }
    
    public void OnAnimationEventFadingFinish()
    {
        IsPlaying = false;
        IsFading = false;
        gameObject.SetActive(false);
        OnPlayingFinished();
    }
}
