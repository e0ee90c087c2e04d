// Stand-in for Unity's UI package (UnityEngine.UI) and scene loading (UnityEngine.SceneManagement).
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class InputField : Component
    {
        public string text = "";
    }

    public class Toggle : Component
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Host.loading = sceneName;
        }
    }
}
