// Stands in for Unity's rendering types: blank Sprite/Material/Mesh assets, Camera, SpriteRenderer, Canvas and CanvasGroup.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Sprite : Object { }

    public class Material : Object { }

    public sealed class Mesh : Object { }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The screen the rays are cast through (the stand-in has no window) and the vertical field of view.</summary>
        private const float ScreenWidth = 1920, ScreenHeight = 1080, FieldOfView = 60;

        public int cullingMask = -1;

        public static Camera main => Engine.behaviours.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        /// <summary>A perspective ray from the camera through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = MathF.Tan(FieldOfView * Mathf.Deg2Rad / 2);
            float x = (2 * pos.x / ScreenWidth - 1) * tan * ScreenWidth / ScreenHeight, y = (2 * pos.y / ScreenHeight - 1) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public sealed class Canvas : Behaviour
    {
        /// <summary>The stand-in has no layout to rebuild: sizes are what the host set.</summary>
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
