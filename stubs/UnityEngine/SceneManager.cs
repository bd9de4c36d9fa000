// Stands in for UnityEngine.SceneManagement: scenes the host registered by path, loaded and unloaded on a following frame.

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;
        public string path => data?.path;
        public bool isLoaded => data != null && data.loaded;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object other) => other is Scene s && s.data == data;
        public override int GetHashCode() => data?.handle ?? 0;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.active);

        /// <summary>Builds the scene at the start of the next frame; the operation is done from then on.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Engine.operations.Add((op, () =>
            {
                if (!op.allowSceneActivation) return false;
                Engine.LoadScene(sceneName, mode == LoadSceneMode.Single);
                return true;
            }));
            return op;
        }

        /// <summary>Destroys the scene's objects at the start of the next frame.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            Engine.operations.Add((op, () =>
            {
                if (scene.data != null) Engine.UnloadScene(scene.data);
                return true;
            }));
            return op;
        }
    }
}
