// Stand-in for the Unity engine's scene manager: scenes are not written here, so a loaded scene comes up empty.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// A load takes effect at the start of the next frame: every root object not kept with
    /// DontDestroyOnLoad is destroyed, and the new scene becomes the active one.
    /// </summary>
    public static class SceneManager
    {
        private static Scene _active = new Scene { name = "", buildIndex = 0 };

        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void ResetScene()
        {
            _active = new Scene { name = "", buildIndex = 0 };
            activeSceneChanged = null;
        }

        public static Scene GetActiveScene()
        {
            return _active;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Load(new Scene { name = "Scene" + sceneBuildIndex, buildIndex = sceneBuildIndex });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Load(new Scene { name = sceneName, buildIndex = -1 });
        }

        private static AsyncOperation Load(Scene scene)
        {
            var operation = new AsyncOperation();
            Engine.AtNextFrame(() =>
            {
                foreach (var root in Engine.Roots().Where(x => !x.dontDestroyOnLoad).ToList())
                    Engine.DestroyNow(root);
                var previous = _active;
                _active = scene;
                Debug.Log($"Scene {scene.name} loaded");
                activeSceneChanged?.Invoke(previous, scene);
                operation.done = true;
            });
            return operation;
        }
    }
}
