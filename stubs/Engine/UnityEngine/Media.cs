// Stand-in for the Unity engine's media part: Animator, audio, renderers, materials, Camera, the IMGUI
// GUI class, Handheld, WebCamTexture and the Android Java bridge. Nothing is drawn or heard: each keeps
// its state on the game's simulated clock (Animator on Time.time, audio on Time.unscaledTime); GUI keeps
// the texts of the last frame's labels for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---------------- Animator ----------------
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;

        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(m_Name) || name == null) return false;
            return name == m_Name || name.EndsWith("." + m_Name, StringComparison.Ordinal) || name == "Base Layer." + m_Name;
        }
        public bool IsTag(string tag) { return false; }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return false; } }
        public int shortNameHash { get { return Animator.StringToHash(m_Name ?? string.Empty); } }
        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + (m_Name ?? string.Empty)); } }
        public int nameHash { get { return fullPathHash; } }
        public int tagHash { get { return 0; } }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        // Every state is taken to last this long (no animation clips here).
        public const float StateLength = 1f;

        // Runtime state lives outside the component's fields, so a clone (Instantiate) starts fresh like Unity's.
        private sealed class Runtime
        {
            public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
            public string state;
            public float start;
            public float startNormalized;
        }
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Animator, Runtime> s_Runtime =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Animator, Runtime>();
        private Runtime R { get { return s_Runtime.GetValue(this, a => new Runtime()); } }

        public float speed = 1f;
        public bool applyRootMotion;
        public RuntimeAnimatorController runtimeAnimatorController;

        // The last state played (Play/CrossFade), null before any.
        public string currentStateName { get { return R.state; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? string.Empty) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Runtime r = R;
            if (float.IsNegativeInfinity(normalizedTime) && stateName == r.state) return; // Unity: the current state keeps playing
            r.state = stateName;
            r.start = Time.time;
            r.startNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, float.IsNegativeInfinity(fixedTime) ? float.NegativeInfinity : fixedTime / StateLength);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateName, layer, normalizedTimeOffset); }

        // normalizedTime counts state lengths since the state was played, at this animator's speed.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Runtime r = R;
            var s = new AnimatorStateInfo { m_Name = r.state, m_Length = StateLength, m_Speed = speed };
            if (r.state != null) s.m_NormalizedTime = r.startNormalized + (Time.time - r.start) * speed / StateLength;
            return s;
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Length = StateLength, m_Speed = speed }; }
        public bool IsInTransition(int layerIndex) { return false; }
        public int layerCount { get { return 1; } }

        public void SetTrigger(string name) { R.parameters[name] = true; }
        public void ResetTrigger(string name) { R.parameters[name] = false; }
        public void SetBool(string name, bool value) { R.parameters[name] = value; }
        public bool GetBool(string name) { object v; return R.parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetInteger(string name, int value) { R.parameters[name] = value; }
        public int GetInteger(string name) { object v; return R.parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
        public void SetFloat(string name, float value) { R.parameters[name] = value; }
        public float GetFloat(string name) { object v; return R.parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void Rebind() { s_Runtime.Remove(this); }
    }

    // ---------------- Audio ----------------
    public class AudioClip : Object
    {
        private int m_Samples;
        private int m_Channels = 1;
        private int m_Frequency = 44100;

        private AudioClip() { }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
        public int samples { get { return m_Samples; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = Math.Max(0, lengthSamples), m_Channels = channels, m_Frequency = frequency };
        }

        // A silent clip of length 0 for missing sound (used by Resources.Load and placeholder AudioSources).
        internal static AudioClip CreateSilent() { return Create("silent", 0, 1, 44100, false); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Playing;      // Play was called and Stop was not
        private bool m_Paused;
        private float m_StartTime;   // Time.unscaledTime at which the clip position was 0
        private float m_PausedAt;    // clip position when paused
        private float m_OneShotEnd = float.NegativeInfinity;

        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public int priority = 128;
        public float spatialBlend;
        public bool ignoreListenerPause;

        // On a placeholder object (missing prefab) the clip is the silent one, like missing sound elsewhere.
        public AudioClip clip
        {
            get
            {
                if (m_Clip == null && gameObject != null && gameObject.isPlaceholder) m_Clip = AudioClip.CreateSilent();
                return m_Clip;
            }
            set { m_Clip = value; }
        }

        private float Rate { get { return Math.Abs(pitch) > 0f ? Math.Abs(pitch) : 1f; } }

        public float time
        {
            get
            {
                if (!m_Playing) return 0f;
                if (m_Paused) return m_PausedAt;
                float len = clip != null ? clip.length : 0f;
                float t = (Time.unscaledTime - m_StartTime) * Rate;
                if (len <= 0f) return 0f;
                return loop ? t % len : Math.Min(t, len);
            }
            set { if (m_Paused) m_PausedAt = value; else m_StartTime = Time.unscaledTime - value / Rate; }
        }

        public bool isPlaying
        {
            get
            {
                if (Time.unscaledTime < m_OneShotEnd) return true;
                if (!m_Playing || m_Paused) return false;
                AudioClip c = clip;
                if (c == null || c.length <= 0f) return false;
                if (loop) return true;
                return (Time.unscaledTime - m_StartTime) * Rate < c.length;
            }
        }

        public void Play() { m_Playing = true; m_Paused = false; m_StartTime = Time.unscaledTime; }
        public void Play(ulong delay) { Play(); m_StartTime += delay / 44100f; }
        public void PlayDelayed(float delay) { Play(); m_StartTime += delay; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            m_OneShotEnd = Math.Max(m_OneShotEnd, Time.unscaledTime + clip.length / Rate);
        }

        public void Stop() { m_Playing = false; m_Paused = false; m_OneShotEnd = float.NegativeInfinity; }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_PausedAt = time;
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartTime = Time.unscaledTime - m_PausedAt / Rate;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    // ---------------- Rendering ----------------
    public class Shader : Object
    {
        private Shader() { }
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return Animator.StringToHash(name); }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = -1;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : string.Empty; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader; renderQueue = source.renderQueue; name = source.name;
            foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { object v; return m_Props.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public float GetFloat(string name) { object v; return m_Props.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetInt(string name, int value) { m_Props[name] = (float)value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public Texture GetTexture(string name) { object v; return m_Props.TryGetValue(name, out v) ? v as Texture : null; }
    }

    public class Renderer : Component
    {
        private Material m_Material;
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public int sortingOrder;

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
        // Unity gives each renderer its own copy of the material on first access.
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material(Shader.Find("Sprites/Default"))); }
            set { m_Material = value; }
        }
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
        public SpriteDrawMode drawMode = SpriteDrawMode.Simple;
        public Vector2 size = Vector2.one;
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The first enabled camera tagged MainCamera, else any enabled camera, else null.
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c == null || !c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (any == null) any = c;
                }
                return any;
            }
        }

        public static Camera current { get { return null; } }
        public static Camera[] allCameras
        {
            get { var l = new List<Camera>(); foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c != null && c.isActiveAndEnabled) l.Add(c); return l.ToArray(); }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        private Vector3 CamPos { get { return transform != null ? transform.position : Vector3.zero; } }
        // World units per screen pixel of the orthographic view (its height is 2 * orthographicSize).
        private float UnitsPerPixel { get { return pixelHeight > 0 ? 2f * orthographicSize / pixelHeight : 0f; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = CamPos;
            float k = UnitsPerPixel;
            return new Vector3(c.x + (position.x - pixelWidth * 0.5f) * k, c.y + (position.y - pixelHeight * 0.5f) * k, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = CamPos;
            float k = UnitsPerPixel;
            if (k == 0f) return new Vector3(0f, 0f, position.z - c.z);
            return new Vector3((position.x - c.x) / k + pixelWidth * 0.5f, (position.y - c.y) / k + pixelHeight * 0.5f, position.z - c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z); }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(ViewportToScreenPoint(position)); }
        public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }

        // A ray from the near plane straight along the view (+z), through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(p, new Vector3(0f, 0f, 1f));
        }

        public Ray ViewportPointToRay(Vector3 position) { return ScreenPointToRay(ViewportToScreenPoint(position)); }

        // Nothing is drawn.
        public void Render() { }
    }

    // ---------------- IMGUI ----------------
    public class GUIContent
    {
        public string text = string.Empty;
        public Texture image;
        public string tooltip = string.Empty;
        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? string.Empty; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text ?? string.Empty; this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text ?? string.Empty; this.tooltip = tooltip ?? string.Empty; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
        public static GUIContent none { get { return new GUIContent(); } }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText = true;
        public float fixedWidth, fixedHeight;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
        }
        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public class GUISkin : Object
    {
        public Font font;
        public GUIStyle box = new GUIStyle { name = "box" };
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle button = new GUIStyle { name = "button" };
        public GUIStyle textField = new GUIStyle { name = "textfield" };
        public GUIStyle window = new GUIStyle { name = "window" };
    }

    // IMGUI with no drawing. GUI.Button returns true when the host has queued a click (GUI.QueueClick)
    // inside its rect; a queued click is taken by the first button that contains it and expires after the next frame.
    // GUI.TextField returns the text the host has typed (GUI.QueueText) at a point inside its rect, the same way.
    public class GUI
    {
        public delegate void WindowFunction(int id);

        private struct Click { public Vector2 pos; public int frame; }
        private static readonly List<Click> s_Clicks = new List<Click>();
        private static readonly List<(Click at, string text)> s_Typed = new List<(Click, string)>();
        private static readonly Stack<Vector2> s_Offsets = new Stack<Vector2>();
        private static GUISkin s_Skin;

        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static Color contentColor = Color.white;
        public static bool enabled = true;
        public static bool changed;
        public static int depth;
        public static GUISkin skin { get { return s_Skin ?? (s_Skin = new GUISkin { name = "default" }); } set { s_Skin = value; } }

        // position in GUI coordinates: pixels from the screen's top-left corner, y down.
        public static void QueueClick(Vector2 position) { lock (s_Clicks) s_Clicks.Add(new Click { pos = position, frame = Time.frameCount }); }
        public static void QueueText(Vector2 position, string text) { lock (s_Typed) s_Typed.Add((new Click { pos = position, frame = Time.frameCount }, text)); }

        private static string TakeText(Rect r, string text, int maxLength)
        {
            Vector2 o = Offset;
            var abs = new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
            lock (s_Typed)
            {
                s_Typed.RemoveAll(t => Time.frameCount > t.at.frame + 1);
                int i = enabled ? s_Typed.FindIndex(t => abs.Contains(t.at.pos)) : -1;
                if (i < 0) return text ?? string.Empty;
                string typed = s_Typed[i].text ?? string.Empty;
                s_Typed.RemoveAt(i);
                changed = true;
                return maxLength > 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
            }
        }

        private static Vector2 Offset { get { return s_Offsets.Count > 0 ? s_Offsets.Peek() : Vector2.zero; } }

        private static bool TakeClick(Rect r)
        {
            if (!enabled) return false;
            Vector2 o = Offset;
            var abs = new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
            lock (s_Clicks)
            {
                s_Clicks.RemoveAll(c => Time.frameCount > c.frame + 1);
                for (int i = 0; i < s_Clicks.Count; i++)
                {
                    if (abs.Contains(s_Clicks[i].pos)) { s_Clicks.RemoveAt(i); changed = true; return true; }
                }
            }
            return false;
        }

        // The texts of the labels drawn in the last frame, for the host to show.
        private static readonly List<string> s_Labels = new List<string>();
        private static int s_LabelFrame;
        public static List<string> Labels { get { if (s_LabelFrame != Time.frameCount) s_Labels.Clear(); return s_Labels; } }

        public static void Label(Rect position, string text) { Labels.Add(text); s_LabelFrame = Time.frameCount; }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Label(Rect position, GUIContent content) { }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { }
        public static void Label(Rect position, Texture image) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, GUIContent content) { }
        public static void Box(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }

        public static bool Button(Rect position, string text) { return TakeClick(position); }
        public static bool Button(Rect position, string text, GUIStyle style) { return TakeClick(position); }
        public static bool Button(Rect position, GUIContent content) { return TakeClick(position); }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { return TakeClick(position); }
        public static bool Button(Rect position, Texture image) { return TakeClick(position); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return TakeClick(position); }

        public static bool Toggle(Rect position, bool value, string text) { return TakeClick(position) ? !value : value; }

        public static string TextField(Rect position, string text) { return TakeText(position, text, -1); }
        public static string TextField(Rect position, string text, int maxLength) { return TakeText(position, text, maxLength); }
        public static string TextField(Rect position, string text, GUIStyle style) { return TakeText(position, text, -1); }
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return TakeText(position, text, maxLength); }
        public static string PasswordField(Rect position, string password, char maskChar) { return password ?? string.Empty; }
        public static string TextArea(Rect position, string text) { return text ?? string.Empty; }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return BeginScrollView(position, scrollPosition, viewRect, false, false); }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            Vector2 o = Offset;
            s_Offsets.Push(new Vector2(o.x + position.x - scrollPosition.x, o.y + position.y - scrollPosition.y));
            return scrollPosition;
        }

        public static void EndScrollView() { if (s_Offsets.Count > 0) s_Offsets.Pop(); }
        public static void EndScrollView(bool handleScrollWheel) { EndScrollView(); }

        public static void BeginGroup(Rect position) { Vector2 o = Offset; s_Offsets.Push(new Vector2(o.x + position.x, o.y + position.y)); }
        public static void EndGroup() { if (s_Offsets.Count > 0) s_Offsets.Pop(); }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            BeginGroup(clientRect);
            try { if (func != null) func(id); }
            finally { EndGroup(); }
            return clientRect;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) { return Window(id, clientRect, func, text); }
        public static void DragWindow() { }
        public static void DragWindow(Rect position) { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    // ---------------- Handheld ----------------
    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public class Handheld
    {
        public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
        public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit); }

        // No video player here: the movie is logged and counts as played to its end at once.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path);
            return true;
        }

        public static void Vibrate() { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }

    // ---------------- WebCam ----------------
    public struct WebCamDevice
    {
        internal string m_Name;
        internal bool m_FrontFacing;
        public string name { get { return m_Name; } }
        public bool isFrontFacing { get { return m_FrontFacing; } }
    }

    // There is no camera on this machine: no devices, and Play does not start anything.
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices { get { return new WebCamDevice[0]; } }

        public string deviceName;
        public float requestedFPS;
        public int requestedWidth;
        public int requestedHeight;

        public WebCamTexture() : this(string.Empty, 0, 0, 0) { }
        public WebCamTexture(string deviceName) : this(deviceName, 0, 0, 0) { }
        public WebCamTexture(int requestedWidth, int requestedHeight) : this(string.Empty, requestedWidth, requestedHeight, 0) { }
        public WebCamTexture(int requestedWidth, int requestedHeight, int requestedFPS) : this(string.Empty, requestedWidth, requestedHeight, requestedFPS) { }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) : this(deviceName, requestedWidth, requestedHeight, 0) { }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
            this.requestedFPS = requestedFPS;
            // Unity reports 16x16 until a camera delivers frames.
            width = 16;
            height = 16;
        }

        public bool isPlaying { get { return false; } }
        public int videoRotationAngle { get { return 0; } }
        public bool videoVerticallyMirrored { get { return false; } }
        public bool didUpdateThisFrame { get { return false; } }

        public void Play() { Debug.LogWarning("WebCamTexture.Play: no camera device"); }
        public void Pause() { }
        public void Stop() { }

        public Color[] GetPixels() { var r = new Color[width * height]; for (int i = 0; i < r.Length; i++) r[i] = Color.black; return r; }
        public Color32[] GetPixels32() { var r = new Color32[width * height]; for (int i = 0; i < r.Length; i++) r[i] = new Color32(0, 0, 0, 255); return r; }
        public Color GetPixel(int x, int y) { return Color.black; }
    }

    // ---------------- Android Java bridge ----------------
    // Never used on this desktop platform: constructing works, calls do nothing and return defaults.
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_ClassName;
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }
        public void Set<FieldType>(string fieldName, FieldType val) { }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
