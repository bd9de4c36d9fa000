/*
 * Forwards the brightness option and the round's screen effect to CamerasManager. Apply sends the
 * stored effect, or None while paused, so Pause and Resume switch it without losing it.
 */
using UnityEngine;

/// <summary>The cameras' post effects: the brightness option, and the round's screen effect, hidden while paused.</summary>
public class EffectsManager : SceneSingletonBehaviour<EffectsManager>
{
    private GamePostEffect.EffectType effect = GamePostEffect.EffectType.None;
    private bool paused;

    protected override void Init()
    {
        // Saved as a percent, default 100, then clamped to 0-100 and scaled; for example, 80
        // becomes 0.8.
        Brightness = SaveTools.GetInt(PrefsKey.Settings_Brightness, 100);
    }

    public int Brightness
    {
        set { SceneSingletonBehaviour<CamerasManager>.Instance.PostBrightness = Mathf.Clamp(value, 0, 100) / 100.0f; }
    }

    public GamePostEffect.EffectType Effect
    {
        set
        {
            effect = value;
            Apply();
        }
    }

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
        Effect = GamePostEffect.EffectType.None;
    }

    private void Apply()
    {
        CamerasManager camerasManager = SceneSingletonBehaviour<CamerasManager>.Instance;
        camerasManager.PostEffectType = paused ? GamePostEffect.EffectType.None : effect;
        // The vignette is switched off on every apply.
        camerasManager.PostVignetteEnable = false;
    }
}
