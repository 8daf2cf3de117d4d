// Stand-in for Unity's immediate-mode GUI (nothing is drawn: there is no renderer; a button is true
// on the frame that a host click lands in it), CanvasGroup, and the Android bridge (there is no
// Android here: a call is written to the log).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();

        public static void DrawTexture(Rect position, Texture image) { }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            if (Engine.click == null || !position.Contains(Engine.click[0], Engine.click[1])) return false;
            Engine.click = null;
            return true;
        }
    }

    public class GUISkin
    {
        private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

        public GUIStyle GetStyle(string styleName)
        {
            if (!styles.ContainsKey(styleName)) styles[styleName] = new GUIStyle();
            return styles[styleName];
        }
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class AndroidJavaObject
    {
        internal readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("Android: " + className + "." + fieldName);
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("Android: " + className + "." + methodName + "(" + string.Join(", ", args.Select(Describe)) + ")");
        }

        private static string Describe(object arg) { return arg is AndroidJavaObject o ? o.className : arg.ToString(); }
    }
}
