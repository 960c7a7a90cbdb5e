// Stand-in for Unity (UnityEngine.SceneManagement): not the real engine. Scenes are not written: loading one only records it as the active scene; the one world stays.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene("");

        /// <summary>Host side: the scene names by build index (what LoadScene(int) and Application.LoadLevel use).</summary>
        public static readonly List<string> buildScenes = new List<string>();
        /// <summary>Host side: every scene the game asked to load, in order.</summary>
        public static readonly List<string> loads = new List<string>();

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName)
        {
            active = new Scene(sceneName);
            loads.Add(sceneName);
            Debug.Log("SceneManager: load scene " + sceneName);
        }
        public static void LoadScene(int buildIndex) =>
            LoadScene(buildIndex >= 0 && buildIndex < buildScenes.Count ? buildScenes[buildIndex] : "Scene" + buildIndex);

        /// <summary>Host side: names the scene the world stands for, without counting it as a load.</summary>
        public static void SetActiveScene(string sceneName) { active = new Scene(sceneName); }

        internal static void Reset() { active = new Scene(""); buildScenes.Clear(); loads.Clear(); }
    }
}
