// Stands in for UnityEngine.SceneManagement: scenes the host registered by path, loaded and unloaded on a following frame.

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.active);

        /// <summary>Builds the scene at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            return Engine.Later(op, () =>
            {
                if (!op.allowSceneActivation) return false;
                Engine.LoadScene(sceneName, mode == LoadSceneMode.Single);
                return true;
            });
        }

        /// <summary>Destroys the scene's objects at the start of the next frame.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Engine.Later(new AsyncOperation(), () =>
        {
            Engine.UnloadScene(scene.data);
            return true;
        });
    }
}
