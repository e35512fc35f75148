// Stand-in for Unity (the engine) — plain, for this project: the immediate-mode GUI. Nothing is
// drawn; GUI.Button records its text and reports a press the host asked for.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum EventType { Repaint = 7 }
    public sealed class Event
    {
        /// <summary>
        /// This is always Repaint, unlike Unity, where OnGUI also runs for layout and input events.
        /// </summary>
        public EventType type => EventType.Repaint;
        public static Event current { get; } = new Event();
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }
    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState focused { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();
        public GUIStyleState onFocused { get; set; } = new GUIStyleState();
        public RectOffset border { get; set; }
        public RectOffset padding { get; set; }
        public RectOffset margin { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public GUIStyle() { }
    }
    public sealed class GUISkin : Object
    {
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle horizontalSlider { get; set; } = new GUIStyle();
        public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle();
    }
    public sealed class GUILayoutOption { }

    public static class GUI
    {
        static GUISkin s_Skin;
        public static GUISkin skin { get => s_Skin ??= new GUISkin { name = "GameSkin" }; set => s_Skin = value; }
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static int depth { get; set; }

        internal static bool Press(string text)
        {
            PlayerLoopHost.s_ButtonsDrawing.Add(text);
            if (text == null || text != PlayerLoopHost.s_ButtonToPress) return false;
            PlayerLoopHost.s_ButtonToPress = null;
            return true;
        }
        /// <summary>
        /// The rectangle is ignored. Unity returns true for a click inside it; here the press is
        /// matched by text, and only the first button drawn with the requested text returns true,
        /// because the request is cleared after that.
        /// </summary>
        public static bool Button(Rect position, string text) => Press(text);
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Press(text);
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
    }
}
