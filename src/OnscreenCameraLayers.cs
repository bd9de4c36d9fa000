/*
 * Each frame, copies the culling mask of the spectated player's glasses from the Tilt Five manager
 * onto this camera, so the onscreen view shows the same layers. If no manager is assigned, one is
 * looked up in the scene; when none is found, Update does nothing.
 */
using TiltFive;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class OnscreenCameraLayers : MonoBehaviour
{
    public TiltFiveManager2 TiltFiveManager2;

    private Camera camera;

    private bool configured => TiltFiveManager2 != null;

    private void Start()
    {
        if (TiltFiveManager2 == null)
        {
            TiltFiveManager2 = GameObject.FindObjectOfType<TiltFiveManager2>();
        }

        camera = GetComponent<Camera>();
    }

    private void Update()
    {
        if (!configured)
        {
            return;
        }

        PlayerIndex playerTiltFiveIndex = TiltFiveManager2.spectatorSettings.spectatedPlayer;
        // spectatedPlayer is one-based, so the subtraction maps player One to element 0 of
        // allPlayerSettings.
        GlassesSettings glassesSettings = TiltFiveManager2.allPlayerSettings[((int)playerTiltFiveIndex) -1 ].glassesSettings;
        camera.cullingMask = (int)glassesSettings.cullingMask;
    }
}
