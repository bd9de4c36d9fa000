/*
 * A scene singleton that holds the four player cameras, the onscreen camera and four player game
 * boards, and applies post-processing settings to all cameras at once. Init caches each camera's
 * GamePostEffect, PostBrightness and PostVignette components into five-slot arrays in a fixed
 * camera order. Each property getter reads from slot 0, the first player's camera. Each setter
 * writes to every slot that has a component, so a missing camera or component is skipped.
 */
using TiltFive;
using UnityEngine;

public class CamerasManager : SceneSingletonBehaviour<CamerasManager>
{
    public Camera tiltCamera;
    public Camera secondPlayerCamera;
    public Camera thirdPlayerCamera;
    public Camera fourthPlayerCamera;
    public Camera onscreenCamera;

    public GameBoard firstPlayerTiltGameBoard;
    public GameBoard secondPlayerTiltGameBoard;
    public GameBoard thirdPlayerTiltGameBoard;
    public GameBoard fourthPlayerTiltGameBoard;

    /// <summary>
    /// Slot order is 0 for the first player, 1 to 3 for the other players and 4 for the onscreen
    /// camera. A slot stays null when its camera or component is absent.
    /// </summary>
    private GamePostEffect[] postEffect = new GamePostEffect[5];
    private PostBrightness[] postBrightness = new PostBrightness[5];
    private PostVignette[] postVignette = new PostVignette[5];

    protected override void Init()
    {
        Debug.Log("CamerasManager.Init()");
        InitEffects(tiltCamera, 0);
        InitEffects(secondPlayerCamera, 1);
        InitEffects(thirdPlayerCamera, 2);
        InitEffects(fourthPlayerCamera, 3);
        InitEffects(onscreenCamera, 4);
    }

    /// <summary>
    /// An unassigned camera leaves its three slots null, and so does a camera missing one of the
    /// components; the setters skip those null slots.
    /// </summary>
    private void InitEffects(Camera cam, int index)
    {
        if (cam != null)
        {
            postEffect[index] = cam.GetComponent<GamePostEffect>();
            postBrightness[index] = cam.GetComponent<PostBrightness>();
            postVignette[index] = cam.GetComponent<PostVignette>();
        }
    }

    public GamePostEffect.EffectType PostEffectType
    {
        get
        {
            // Falls back to None when the first player's camera has no effect component, even if
            // other cameras do.
            return postEffect[0] != null ? postEffect[0].Type : GamePostEffect.EffectType.None;
        }

        set
        {
            for (int i = 0; i < postEffect.Length; ++i)
            {
                if (postEffect[i] != null)
                {
                    postEffect[i].Type = value;
                }
            }
        }
    }

    public float PostBrightness
    {
        get
        {
            // Reads 0 when slot 0 has no PostBrightness component, whatever the other cameras
            // hold.
            return postBrightness[0] != null ? postBrightness[0].Brightness : 0.0f;
        }

        set
        {
            for (int i = 0; i < postBrightness.Length; ++i)
            {
                if (postBrightness[i] != null)
                {
                    postBrightness[i].Brightness = value;
                }
            }
        }
    }

    public bool PostVignetteEnable
    {
        get
        {
            // Reports the component's enabled flag, or false when slot 0 has no vignette.
            return postVignette[0] != null ? postVignette[0].enabled : false;
        }

        set
        {
            for (int i = 0; i < postVignette.Length; ++i)
            {
                if (postVignette[i] != null)
                {
                    postVignette[i].enabled = value;
                }
            }
        }
    }
}
