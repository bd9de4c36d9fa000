using UnityEngine;

/// <summary>
/// Drives the cameras' post effects: the brightness option, and the screen effect and vignette
/// of the round, which are shown only while the effects are not paused.
/// </summary>
public class EffectsManager : SceneSingletonBehaviour<EffectsManager>
{
    private int brightness = 100;
    private GamePostEffect.EffectType effect = GamePostEffect.EffectType.None;
    private bool vignette;
    private bool paused;

    /// <summary>
    /// Starts from the saved brightness.
    /// </summary>
    protected override void Init()
    {
        Brightness = SaveTools.GetInt(PrefsKey.Settings_Brightness, 100);
    }

    /// <summary>
    /// 0..100; 100 leaves the picture unchanged (post brightness 1).
    /// </summary>
    public int Brightness
    {
        get => brightness;
        set
        {
            brightness = Mathf.Clamp(value, 0, 100);
            SceneSingletonBehaviour<CamerasManager>.Instance.PostBrightness = brightness / 100.0f;
        }
    }

    public GamePostEffect.EffectType Effect
    {
        get => effect;
        set
        {
            effect = value;
            Apply();
        }
    }

    public bool Vignette
    {
        get => vignette;
        set
        {
            vignette = value;
            Apply();
        }
    }

    /// <summary>
    /// Hides the screen effect and vignette but keeps them for Resume.
    /// </summary>
    public void Pause()
    {
        paused = true;
        Apply();
    }

    public void Resume()
    {
        paused = false;
        Apply();
    }

    public void Reset()
    {
        effect = GamePostEffect.EffectType.None;
        vignette = false;
        Apply();
    }

    private void Apply()
    {
        CamerasManager camerasManager = SceneSingletonBehaviour<CamerasManager>.Instance;
        camerasManager.PostEffectType = paused ? GamePostEffect.EffectType.None : effect;
        camerasManager.PostVignetteEnable = !paused && vignette;
    }
}
