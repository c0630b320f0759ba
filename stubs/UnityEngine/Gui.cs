// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUIStyle, GUIContent, GUISkin, Event), fonts and textures.
// Text is measured in a fixed-width font; labels drawn at Repaint are recorded for the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Only UpperLeft is defined here, and nothing in this stub positions text by the alignment.
    /// Unity's TextAnchor has nine anchors.
    /// </summary>
    public enum TextAnchor { UpperLeft }
    /// <summary>
    /// This stub defines StretchToFill alone. Unity's ScaleMode also has ScaleAndCrop and
    /// ScaleToFit.
    /// </summary>
    public enum ScaleMode { StretchToFill }
    /// <summary>
    /// Only Layout and Repaint exist here. Unity's EventType also covers mouse, key, scroll-wheel
    /// and other events.
    /// </summary>
    public enum EventType
    {
        Repaint = 7, Layout = 8,
    }

    public sealed class Event
    {
        public static Event current { get; set; }
        public EventType type { get; set; }
        public Event() { }
        public Event(EventType t) { type = t; }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public class GUIContent
    {
        public string text { get; set; } = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        // Width of a character and height of a line, as fractions of the font size.
        internal const float CharW = 0.6f, LineH = 1.2f;
        static readonly Regex s_tags = new Regex(@"</?(b|i|color|size|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        public string name { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public bool richText { get; set; }
        public bool wordWrap { get; set; }
        public TextAnchor alignment { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; font = other.font; fontSize = other.fontSize; richText = other.richText;
            wordWrap = other.wordWrap; alignment = other.alignment;
            padding = Copy(other.padding);
            normal = new GUIStyleState { textColor = other.normal.textColor };
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
        }
        static RectOffset Copy(RectOffset o) => new RectOffset(o.left, o.right, o.top, o.bottom);

        internal float EffectiveSize => fontSize > 0 ? fontSize : font != null && font.fontSize > 0 ? font.fontSize : 13;
        public float lineHeight => EffectiveSize * LineH;
        internal string Visible(string text) => richText ? s_tags.Replace(text ?? "", "") : text ?? "";
        internal static string[] Lines(string s) => s.Replace("\r", "").Split('\n');

        public Vector2 CalcSize(GUIContent content)
        {
            var lines = Lines(Visible(content?.text));
            int max = 0;
            foreach (var l in lines) max = Math.Max(max, l.Length);
            float w = fixedWidth > 0 ? fixedWidth : max * EffectiveSize * CharW + padding.horizontal;
            float h = fixedHeight > 0 ? fixedHeight : lines.Length * lineHeight + padding.vertical;
            return new Vector2(w, h);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            if (fixedHeight > 0) return fixedHeight;
            return WrapCount(Visible(content?.text), width - padding.horizontal) * lineHeight + padding.vertical;
        }

        // Lines after word wrapping at the given width (no wrapping when wordWrap is off).
        internal int WrapCount(string text, float width)
        {
            int total = 0;
            int cols = wordWrap ? Math.Max(1, (int)Math.Floor(width / (EffectiveSize * CharW) + 1e-3)) : int.MaxValue;
            foreach (var line in Lines(text))
            {
                int n = 1, col = 0;
                foreach (var word in line.Split(' '))
                {
                    int len = word.Length;
                    if (col > 0 && col + 1 + len > cols) { n++; col = 0; }
                    else if (col > 0) col++;
                    while (len > cols) { n++; len -= cols; }
                    col += len;
                }
                total += n;
            }
            return total;
        }
        public override string ToString() => name;
    }

    public sealed class GUISkin : ScriptableObject
    {
        /// <summary>
        /// This skin has only the label style. Unity's GUISkin also carries box, button, textField
        /// and many other styles.
        /// </summary>
        public GUIStyle label { get; set; } = new GUIStyle { name = "label", richText = true, wordWrap = true, padding = new RectOffset(3, 3, 1, 2), normal = new GUIStyleState { textColor = new Color(0.9f, 0.9f, 0.9f) } };
    }

    public static class GUI
    {
        static GUISkin s_skin;
        public static GUISkin skin { get => s_skin ??= new GUISkin { name = "GameSkin" }; set => s_skin = value; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color color { get; set; } = Color.white;
        public static bool changed { get; set; }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
            if (Event.current == null || Event.current.type != EventType.Repaint) return;
            style ??= skin.label;
            string text = content?.text ?? "";
            int glyphs = 0;
            foreach (char ch in style.Visible(text)) if (!char.IsWhiteSpace(ch)) glyphs++;
            // One draw call for the text mesh: two triangles and four vertices per visible glyph.
            RenderStats.Draw(2, 2 * glyphs, 4 * glyphs);
            Engine.RecordLabel(Transform(position), text);
        }

        public static void DrawTexture(Rect position, Texture image) => DrawTexture(position, image, ScaleMode.StretchToFill, true);
        /// <summary>
        /// scaleMode and alphaBlend are ignored here, because the texture is only counted and
        /// listed. Unity uses them to fit the image into the rect and to blend it.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            if (Event.current == null || Event.current.type != EventType.Repaint) return;
            RenderStats.Draw(3 + image.GetInstanceID(), 2, 4);
            // Listed with the labels, so the host's `gui` shows where a texture (a graph, a background) was drawn.
            Engine.RecordLabel(Transform(position), "[texture " + image.width + "x" + image.height + "]");
        }

        internal static Rect Transform(Rect r)
        {
            var m = matrix;
            Vector3 a = m.MultiplyPoint3x4(new Vector3(r.x, r.y, 0)), b = m.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
            return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
        }
        internal static void ResetState()
        {
            matrix = Matrix4x4.identity; color = Color.white; changed = false;
        }
    }

    public sealed class Font : Object
    {
        public int fontSize { get; private set; }
        public Font() { }
        public Font(string name) { this.name = name; }

        // The first requested family found among the installed font files; otherwise the first requested name
        // (the engine falls back to its built-in font). Measurement is fixed-width either way.
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size)
        {
            var installed = new HashSet<string>(Array.ConvertAll(GetOSInstalledFontNames(), Key));
            string pick = null;
            foreach (var n in fontnames) if (n != null && installed.Contains(Key(n))) { pick = n; break; }
            return new Font(pick ?? (fontnames.Length > 0 ? fontnames[0] : "Arial")) { fontSize = size };
        }
        static string Key(string n) => n.Replace(" ", "").Replace("-", "").ToLowerInvariant();

        /// <summary>
        /// Names here are font file names cut at the first dash. Unity instead reports the family
        /// names the operating system gives for its installed fonts.
        /// </summary>
        public static string[] GetOSInstalledFontNames()
        {
            var names = new SortedSet<string>();
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            foreach (var dir in new[] { "/usr/share/fonts", "/usr/local/share/fonts", Path.Combine(home, ".fonts"), Path.Combine(home, ".local/share/fonts"),
                                        Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/System/Library/Fonts", "/Library/Fonts" })
            {
                try
                {
                    if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) continue;
                    foreach (var f in Directory.EnumerateFiles(dir, "*.*", SearchOption.AllDirectories))
                    {
                        string ext = Path.GetExtension(f).ToLowerInvariant();
                        if (ext != ".ttf" && ext != ".otf" && ext != ".ttc") continue;
                        string n = Path.GetFileNameWithoutExtension(f);
                        int dash = n.IndexOf('-');
                        names.Add(dash > 0 ? n.Substring(0, dash) : n);
                    }
                }
                catch { }
            }
            return new List<string>(names).ToArray();
        }
    }

    public enum TextureFormat { RGBA32 = 4 }
    public enum FilterMode { Point, Bilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    // Pixels live in memory; Apply queues an upload that Initialization.AsyncUploadTimeSlicedUpdate carries out
    // (a copy to the buffer the draws would sample).
    public sealed class Texture2D : Texture
    {
        Color32[] m_px, m_uploaded;
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// textureFormat, mipChain and linear are ignored here, and pixels are always kept as
        /// Color32. Unity allocates the texture in the requested format, with or without a mip
        /// chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            base.width = width; base.height = height;
            m_px = new Color32[Math.Max(0, width * height)];
            for (int i = 0; i < m_px.Length; i++) m_px[i] = new Color32(205, 205, 205, 205);
        }
        /// <summary>
        /// Out-of-range coordinates are always clamped here, whatever wrapMode holds. Unity clamps
        /// or repeats them according to the texture's wrap mode.
        /// </summary>
        public void SetPixel(int x, int y, Color c) { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); m_px[y * width + x] = c; }
        public void SetPixels32(Color32[] colors) => SetPixels32(colors, 0);
        public void SetPixels32(Color32[] colors, int miplevel)
        {
            if (colors == null || colors.Length != m_px.Length) throw new ArgumentException("Texture2D.SetPixels32: size of data to be filled was larger than the size of data in the texture");
            Array.Copy(colors, m_px, colors.Length);
        }
        public void Apply() => Apply(true, false);
        public void Apply(bool updateMipmaps) => Apply(updateMipmaps, false);
        /// <summary>
        /// Both flags are ignored here, so no mipmaps are built and the texture stays readable.
        /// Unity honours both.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { if (!s_uploads.Contains(this)) s_uploads.Add(this); }
        internal static readonly List<Texture2D> s_uploads = new List<Texture2D>();
        internal void Upload()
        {
            if (m_destroyed) return;
            if (m_uploaded == null || m_uploaded.Length != m_px.Length) m_uploaded = new Color32[m_px.Length];
            Array.Copy(m_px, m_uploaded, m_px.Length);
        }
    }
}

namespace UnityEngine.StandIn
{
    // Draws of the current frame; the profiler's render counters read the totals at frame end.
    internal static class RenderStats
    {
        internal static long Draws, Batches, SetPass, Triangles, Vertices;
        static int s_lastMaterial = -1;
        internal static void Draw(int material, long tris, long verts, bool newBatch = true)
        {
            Draws++; Triangles += tris; Vertices += verts;
            if (newBatch) Batches++;
            if (material != s_lastMaterial) { SetPass++; s_lastMaterial = material; }
        }
        internal static void Reset() { Draws = Batches = SetPass = Triangles = Vertices = 0; s_lastMaterial = -1; }
    }
}
