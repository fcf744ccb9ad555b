// Stands in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle): it records what is drawn and reports the host's clicks.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class GUI
    {
        private static GUISkin _skin = new GUISkin();

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        /// <summary>
        /// GUI.skin is read-only here, whereas Unity's GUI.skin can also be assigned.
        /// </summary>
        public static GUISkin skin { get { return _skin; } }

        public static bool Button(Rect position, string text) { return Host.GuiDraw(text, true); }

        public static void Label(Rect position, string text) { Host.GuiDraw(text, false); }

        public static bool Toggle(Rect position, bool value, string text) { return Host.GuiDraw(text, true) ? !value : value; }
    }

    // Nothing is laid out on a screen here: the groups and spaces place nothing, the controls are recorded as with GUI.
    public class GUILayout
    {
        public static void Space(float pixels) { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }

        public static void EndHorizontal() { }

        public static void BeginVertical(params GUILayoutOption[] options) { }

        public static void EndVertical() { }

        public static bool Button(string text, params GUILayoutOption[] options) { return Host.GuiDraw(text, true); }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Host.GuiDraw(text, true); }

        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Host.GuiDraw(text, false); }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }

        public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
    }

    public sealed class GUILayoutOption
    {
        internal readonly string _type;
        internal readonly float _value;

        internal GUILayoutOption(string type, float value) { _type = type; _value = value; }
    }

    public sealed class GUISkin
    {
        private readonly GUIStyle _box = new GUIStyle(), _button = new GUIStyle { alignment = TextAnchor.MiddleCenter };

        public GUIStyle box { get { return _box; } }

        public GUIStyle button { get { return _button; } }
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }

        /// <summary>
        /// Only alignment, wordWrap and fontSize are copied, since they are the only properties
        /// here; Unity's copy constructor copies the whole style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            fontSize = other.fontSize;
        }

        public TextAnchor alignment { get; set; }

        public bool wordWrap { get; set; }

        public int fontSize { get; set; }
    }
}
