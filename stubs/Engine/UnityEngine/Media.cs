// Stand-in for the Unity engine's media part: Animator, audio, renderers, materials, Camera, the IMGUI
// GUI class, Handheld, WebCamTexture and the Android Java bridge. Nothing is drawn or heard: the Animator
// remembers the state played, audio keeps its state on the game's simulated clock (Time.unscaledTime);
// GUI keeps the texts of the last frame's labels for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---------------- Animator ----------------
    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(m_Name) || name == null) return false;
            return name == m_Name || name.EndsWith("." + m_Name, StringComparison.Ordinal) || name == "Base Layer." + m_Name;
        }
    }

    public class Animator : Behaviour
    {
        // Runtime state lives outside the component's fields, so a clone (Instantiate) starts fresh like Unity's.
        private sealed class Runtime
        {
            public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
            public string state;
        }
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Animator, Runtime> s_Runtime =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Animator, Runtime>();
        private Runtime R { get { return s_Runtime.GetValue(this, a => new Runtime()); } }

        // The last state played, null before any.
        public string currentStateName { get { return R.state; } }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Runtime r = R;
            if (float.IsNegativeInfinity(normalizedTime) && stateName == r.state) return; // Unity: the current state keeps playing
            r.state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = R.state }; }

        public void SetTrigger(string name) { R.parameters[name] = true; }
        public void ResetTrigger(string name) { R.parameters[name] = false; }
        public void SetBool(string name, bool value) { R.parameters[name] = value; }
        public bool GetBool(string name) { object v; return R.parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
    }

    // ---------------- Audio ----------------
    public class AudioClip : Object
    {
        private int m_Samples;
        private int m_Frequency = 44100;

        private AudioClip() { }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = Math.Max(0, lengthSamples), m_Frequency = frequency };
        }

        // A silent clip of length 0 for missing sound (used by Resources.Load and placeholder AudioSources).
        internal static AudioClip CreateSilent() { return Create("silent", 0, 1, 44100, false); }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Playing;      // Play was called
        private float m_StartTime;   // Time.unscaledTime at which the clip position was 0

        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;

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

        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                AudioClip c = clip;
                if (c == null || c.length <= 0f) return false;
                if (loop) return true;
                return (Time.unscaledTime - m_StartTime) * Rate < c.length;
            }
        }

        public void Play() { m_Playing = true; m_StartTime = Time.unscaledTime; }
    }

    // ---------------- Rendering ----------------
    public class Shader : Object
    {
        private Shader() { }
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material(Shader shader) { name = shader != null ? shader.name : string.Empty; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public Texture GetTexture(string name) { object v; return m_Props.TryGetValue(name, out v) ? v as Texture : null; }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;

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

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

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

        // A ray from the near plane straight along the view (+z), through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(p, new Vector3(0f, 0f, 1f));
        }

        // Nothing is drawn.
        public void Render() { }
    }

    // IMGUI with no drawing. GUI.Button returns true when the host has queued a click (GUI.QueueClick)
    // inside its rect; a queued click is taken by the first button that contains it and expires after the next frame.
    // GUI.TextField returns the text the host has typed (GUI.QueueText) at a point inside its rect, the same way.
    public class GUI
    {
        private struct Click { public Vector2 pos; public int frame; }
        private static readonly List<Click> s_Clicks = new List<Click>();
        private static readonly List<(Click at, string text)> s_Typed = new List<(Click, string)>();
        private static readonly Stack<Vector2> s_Offsets = new Stack<Vector2>();

        public static bool enabled = true;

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
                    if (abs.Contains(s_Clicks[i].pos)) { s_Clicks.RemoveAt(i); return true; }
                }
            }
            return false;
        }

        // The texts of the labels drawn in the last frame, for the host to show.
        private static readonly List<string> s_Labels = new List<string>();
        private static int s_LabelFrame;
        public static List<string> Labels { get { if (s_LabelFrame != Time.frameCount) s_Labels.Clear(); return s_Labels; } }

        public static void Label(Rect position, string text) { Labels.Add(text); s_LabelFrame = Time.frameCount; }
        public static void Box(Rect position, string text) { }

        public static bool Button(Rect position, string text) { return TakeClick(position); }

        public static string TextField(Rect position, string text, int maxLength) { return TakeText(position, text, maxLength); }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return BeginScrollView(position, scrollPosition, viewRect, false, false); }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            Vector2 o = Offset;
            s_Offsets.Push(new Vector2(o.x + position.x - scrollPosition.x, o.y + position.y - scrollPosition.y));
            return scrollPosition;
        }

        public static void EndScrollView() { if (s_Offsets.Count > 0) s_Offsets.Pop(); }
    }

    // ---------------- Handheld ----------------
    public enum FullScreenMovieControlMode { Hidden = 3 }
    public enum FullScreenMovieScalingMode { AspectFit = 1 }

    public class Handheld
    {
        // No video player here: the movie is logged and counts as played to its end at once.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path);
            return true;
        }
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

        public WebCamTexture() : this(string.Empty, 0, 0, 0) { }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            // Unity reports 16x16 until a camera delivers frames.
            width = 16;
            height = 16;
        }

        public bool isPlaying { get { return false; } }
        public int videoRotationAngle { get { return 0; } }

        public void Play() { Debug.LogWarning("WebCamTexture.Play: no camera device"); }
        public void Pause() { }
        public void Stop() { }

        public Color[] GetPixels() { var r = new Color[width * height]; for (int i = 0; i < r.Length; i++) r[i] = Color.black; return r; }
    }

    // ---------------- Android Java bridge ----------------
    // Never used on this desktop platform: constructing works, calls do nothing and return defaults.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
