// Stand-in for Unity's UI components (UnityEngine.UI) and scene management
// (UnityEngine.SceneManagement): labels and images only hold their values; a scene is built by the
// host when sceneLoaded is raised.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int buildIndex) { this.buildIndex = buildIndex; }

        public int buildIndex { get; private set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        /// <summary>Raised after a load, for the host to build that scene.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(Engine.sceneIndex); }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, then raises sceneLoaded.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }

        internal static void RaiseSceneLoaded(Scene scene)
        {
            if (sceneLoaded != null) sceneLoaded(scene, LoadSceneMode.Single);
        }
    }
}
