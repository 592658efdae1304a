// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are builders that the start program registers; loading one
// destroys the objects not kept by DontDestroyOnLoad and runs the builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here; Unity also offers Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        private readonly string m_Name;
        private readonly int m_Index;

        internal Scene(int index, string name) { m_Index = index; m_Name = name; }

        public string name { get { return m_Name ?? string.Empty; } }
        public int buildIndex { get { return m_Index; } }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, KeyValuePair<string, Action>> s_Scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        private static Scene s_Active = new Scene(-1, string.Empty);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Stand-in only: records the builder that makes scene `index` (named `name`).
        public static void RegisterScene(int index, string name, Action build) { s_Scenes[index] = new KeyValuePair<string, Action>(name, build); }

        public static Scene GetActiveScene() { return s_Active; }

        /// <summary>
        /// Loads at once, inside this call, whereas Unity's LoadScene completes the load in the
        /// next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Load(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Load(IndexOf(sceneName)); }

        // The load happens at the start of the next frame; the operation is done then.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadLater(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadLater(IndexOf(sceneName)); }

        private static AsyncOperation LoadLater(int index)
        {
            if (!s_Scenes.ContainsKey(index)) { Debug.LogError("Scene " + index + " couldn't be loaded: it is not registered."); return null; }
            var op = new AsyncOperation();
            Engine.s_NextFrame.Add(() => { Load(index); op.isDone = true; });
            return op;
        }

        private static int IndexOf(string name)
        {
            foreach (var s in s_Scenes)
                if (s.Value.Key == name) return s.Key;
            return -1;
        }

        private static void Load(int index)
        {
            KeyValuePair<string, Action> scene;
            if (!s_Scenes.TryGetValue(index, out scene)) { Debug.LogError("Scene " + index + " couldn't be loaded: it is not registered."); return; }
            foreach (var go in Engine.s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy) Engine.DestroyNow(go);
            s_Active = new Scene(index, scene.Key);
            Time.s_LevelLoadTime = Time.s_Time;
            Engine.s_BuildingScene = true;
            try { if (scene.Value != null) scene.Value(); }
            finally { Engine.s_BuildingScene = false; }
            foreach (var go in Engine.s_Objects.ToArray())
                if (go.m_Transform.m_Parent == null) go.RefreshActive();
            var handler = sceneLoaded;
            if (handler != null) handler(s_Active, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            s_Scenes.Clear();
            s_Active = new Scene(-1, string.Empty);
            sceneLoaded = null;
        }
    }
}
