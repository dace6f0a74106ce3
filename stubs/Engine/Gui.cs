// Stand-in for Unity's immediate GUI and display components (UnityEngine): GUI, GUIStyle, GUISkin, textures, GUIText,
// GUITexture, Renderer, Material, Camera and audio. Each frame's GUI calls are recorded in screen coordinates, a host
// tap is the click that the first Button under it takes, and each AudioSource.Play is recorded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor { UpperRight, MiddleLeft, MiddleCenter, MiddleRight }

    public class Font : Object { }
    public class AudioClip : Object { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Size from a PNG's header; what cannot be decoded is 8 x 8, as Unity shows it.
        public static Texture2D FromBytes(string name, byte[] b)
        {
            var t = new Texture2D(8, 8) { name = name };
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                t.width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                t.height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
            }
            return t;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class RectOffset
    {
        public int top;
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset padding = new RectOffset();
        public float fixedWidth, fixedHeight;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            font = other.font; fontSize = other.fontSize; alignment = other.alignment;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            padding = new RectOffset { top = other.padding.top };
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
        }

        public static GUIStyle none { get { return new GUIStyle(); } }
        public static implicit operator GUIStyle(string styleName) { return GUI.skin.GetStyle(styleName); }
    }

    public class GUISkin : Object
    {
        public Font font;
        public GUIStyle button = new GUIStyle(), horizontalSliderThumb = new GUIStyle(), verticalScrollbar = new GUIStyle();

        /// <summary>
        /// Only "button" is found here; any other name gives a new empty style, unlike Unity, which
        /// also finds the skin's other built-in and custom styles.
        /// </summary>
        public GUIStyle GetStyle(string styleName) { return styleName == "button" ? button : GUIStyle.none; }
    }

    public static class GUI
    {
        private static readonly GUISkin defaultSkin = new GUISkin { name = "default" };
        private static readonly Stack<KeyValuePair<Vector2, Rect>> clips = new Stack<KeyValuePair<Vector2, Rect>>();
        internal static Vector2? click;

        private static GUISkin currentSkin;
        public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }
        public static Matrix4x4 matrix { get; set; }
        public static Color color { get; set; }
        public static int depth { get; set; }

        internal static void BeginOnGUI()
        {
            skin = defaultSkin; matrix = Matrix4x4.identity; color = Color.white; depth = 0;
            clips.Clear();
        }

        private static Vector2 Offset { get { return clips.Count == 0 ? Vector2.zero : clips.Peek().Key; } }
        private static Rect Clip { get { return clips.Count == 0 ? new Rect(-1e6f, -1e6f, 2e6f, 2e6f) : clips.Peek().Value; } }

        private static Rect ToScreen(Rect r) { return matrix.Apply(new Rect(r.x + Offset.x, r.y + Offset.y, r.width, r.height)); }

        private static Rect Intersect(Rect a, Rect b)
        {
            float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
            return new Rect(x, y, Math.Max(0, Math.Min(a.xMax, b.xMax) - x), Math.Max(0, Math.Min(a.yMax, b.yMax) - y));
        }

        private static Rect Record(string kind, Rect rect, string text, Texture texture, GUIStyle style)
        {
            Rect screen = ToScreen(rect);
            Rect clip = matrix.Apply(Clip);
            Rect visible = Intersect(screen, clip);
            if (visible.width <= 0 || visible.height <= 0) return visible;
            Texture shown = texture ?? (style != null ? style.normal.background : null);
            Host.Gui.Add(new Host.GuiEntry { Kind = kind, Rect = screen, Text = text, Texture = shown != null ? shown.name : null });
            return visible;
        }

        private static bool Clicked(Rect visible)
        {
            if (click == null || !visible.Contains(click.Value)) return false;
            click = null;
            return true;
        }

        public static bool Button(Rect rect, string text) { return Clicked(Record("Button", rect, text, null, skin.button)); }
        public static bool Button(Rect rect, string text, GUIStyle style) { return Clicked(Record("Button", rect, text, null, style)); }
        public static bool Button(Rect rect, Texture image) { return Clicked(Record("Button", rect, null, image, null)); }
        public static bool Button(Rect rect, Texture image, GUIStyle style) { return Clicked(Record("Button", rect, null, image, style)); }

        public static void Label(Rect rect, string text) { Record("Label", rect, text, null, null); }
        public static void Label(Rect rect, string text, GUIStyle style) { Record("Label", rect, text, null, style); }
        public static void DrawTexture(Rect rect, Texture image) { Record("Texture", rect, null, image, null); }

        /// <summary>
        /// A tap sets the value at once from its x position across the slider, with no thumb or
        /// dragging, unlike Unity's slider, which tracks drags of its thumb.
        /// </summary>
        public static float HorizontalSlider(Rect rect, float value, float left, float right)
        {
            Rect visible = Record("Slider", rect, value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), null, null);
            if (click != null && visible.Contains(click.Value))
            {
                value = left + Mathf.Clamp01((click.Value.x - visible.x) / visible.width) * (right - left);
                click = null;
            }
            return value;
        }

        public static void BeginGroup(Rect position)
        {
            var origin = new Vector2(Offset.x + position.x, Offset.y + position.y);
            clips.Push(new KeyValuePair<Vector2, Rect>(origin, Intersect(Clip, new Rect(origin.x, origin.y, position.width, position.height))));
        }

        public static void EndGroup() { if (clips.Count > 0) clips.Pop(); }

        /// <summary>
        /// Only clamps the position and moves and clips the contents; no scrollbars are drawn and
        /// nothing scrolls by drag or wheel, unlike Unity.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal = false, bool alwaysShowVertical = false)
        {
            scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - position.width));
            scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - position.height));
            var visible = new Rect(Offset.x + position.x, Offset.y + position.y, position.width, position.height);
            clips.Push(new KeyValuePair<Vector2, Rect>(new Vector2(visible.x - scrollPosition.x, visible.y - scrollPosition.y), Intersect(Clip, visible)));
            return scrollPosition;
        }

        public static void EndScrollView() { EndGroup(); }
    }

    public class GUIText : Behaviour
    {
        public string text;
        public Font font;
        public int fontSize;
        public TextAnchor anchor;
        public Material material = new Material();
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;

        internal bool Visible { get { return texture != null && enabled; } }

        // Screen rect from the bottom left: position and scale are fractions of the screen, the inset in pixels.
        public Rect GetScreenRect()
        {
            Vector3 p = transform.position, s = transform.localScale;
            return new Rect(p.x * Screen.width - s.x * Screen.width / 2 + pixelInset.x, p.y * Screen.height - s.y * Screen.height / 2 + pixelInset.y,
                s.x * Screen.width + pixelInset.width, s.y * Screen.height + pixelInset.height);
        }

        public bool HitTest(Vector3 screenPosition) { return enabled && GetScreenRect().Contains(screenPosition); }
    }

    public class Renderer : Behaviour
    {
        public Material material = new Material();
        /// <summary>
        /// Holds only what is assigned, zero size by default, unlike Unity, where bounds come from
        /// the mesh and transform.
        /// </summary>
        public Bounds bounds;
    }

    public class Camera : Behaviour { }
    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500;
        public bool loop, playOnAwake = true;

        public void Play()
        {
            if (clip == null) return;
            Host.Sounds.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} volume {1:0.##} pitch {2:0.##}",
                clip.name, volume, pitch));
        }

        /// <summary>
        /// Does nothing in this stub, while Unity's Stop halts playback.
        /// </summary>
        public void Stop() { }
    }
}
