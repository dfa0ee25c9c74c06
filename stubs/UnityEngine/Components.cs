// Stand-in for Unity's built-in components and assets: Camera (perspective projection on the
// fixed screen), colliders and Physics queries, Animator (parameters kept; the manifest's animation
// events fired), renderers, materials, textures, sprites and atlases (empty objects carrying their
// names), audio (plays nothing), particles, GUI and Ping (nothing to draw or send).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.AllObjects())
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy && go.GetExisting(typeof(Camera)) is Camera c && c.enabled) return c;
                return null;
            }
        }

        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        static float Aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Always projects as a perspective camera: orthographic and orthographicSize are ignored,
        /// whereas Unity projects orthographic cameras in parallel.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = l.z == 0 ? 1e-5f : l.z;
            float nx = l.x / (z * TanHalf * Aspect), ny = l.y / (z * TanHalf);
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, l.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            float nx = s.x / Screen.width * 2 - 1, ny = s.y / Screen.height * 2 - 1;
            Vector3 dir = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * dir);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => ScreenPointToRay(s).GetPoint(s.z);
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
        public Vector3 size => extents * 2;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual void SetShape(float[] args) { }
        /// <summary>The world-space box the collider fills (rotation ignored).</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal bool Live => enabled && !m_Destroyed && gameObject.activeInHierarchy;
        internal virtual bool Overlaps(Vector3 p, float r)
        {
            Bounds b = bounds;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
            return (q - p).sqrMagnitude <= r * r;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override void SetShape(float[] a) { if (a.Length >= 3) size = new Vector3(a[0], a[1], a[2]); if (a.Length >= 6) center = new Vector3(a[3], a[4], a[5]); }
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, Abs(transform.lossyScale)));
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        internal override void SetShape(float[] a) { if (a.Length >= 1) radius = a[0]; }
        float WorldRadius { get { Vector3 s = BoxCollider.Abs(transform.lossyScale); return radius * Math.Max(s.x, Math.Max(s.y, s.z)); } }
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * 2 * WorldRadius);
        internal override bool Overlaps(Vector3 p, float r) => (transform.TransformPoint(center) - p).magnitude <= r + WorldRadius;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2;
        internal override void SetShape(float[] a)
        {
            if (a.Length >= 1) radius = a[0];
            if (a.Length >= 2) height = a[1];
            if (a.Length >= 5) center = new Vector3(a[2], a[3], a[4]);
        }
        public override Bounds bounds
        {
            get
            {
                Vector3 s = BoxCollider.Abs(transform.lossyScale);
                float r = radius * Math.Max(s.x, s.z);
                return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, Math.Max(height * s.y, 2 * r), 2 * r));
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders() =>
            EngineLoop.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components.OfType<Collider>()).Where(c => c.Live).ToList();

        /// <summary>
        /// The slab test starts at tmin 0, so a ray that begins inside a box hits it at distance 0;
        /// Unity's raycasts do not report colliders that contain the ray origin.
        /// </summary>
        static bool Hit(Collider c, Ray ray, float max, out float dist)
        {
            Bounds b = c.bounds;
            float tmin = 0, tmax = max;
            dist = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray.origin, ray.direction, float.PositiveInfinity);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
                if (Hit(c, ray, maxDistance, out float d))
                    hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            RaycastHit[] all = RaycastAll(ray);
            hit = all.Length > 0 ? all[0] : default;
            return all.Length > 0;
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => c.Overlaps(position, radius)).ToArray();

        static bool Overlap(Collider a, Collider b)
        {
            Bounds x = a.bounds, y = b.bounds;
            for (int i = 0; i < 3; i++)
                if (x.max[i] < y.min[i] || y.max[i] < x.min[i]) return false;
            return true;
        }

        /// <summary>Calls OnTriggerEnter on both sides of each pair of colliders that began to overlap.</summary>
        internal static void Contacts()
        {
            List<Collider> all = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (s_Touching.Contains((a, b))) continue;
                    Notify(a, b);
                    Notify(b, a);
                }
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        static void Notify(Collider self, Collider other)
        {
            if (!self.Live || !other.Live) return;
            foreach (Component c in self.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled) EngineLoop.CallMessage(mb, "OnTriggerEnter", other);
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
        /// <summary>
        /// Only _Color is kept and other names are dropped, as SetFloat drops every value; Unity
        /// stores each named property on the material.
        /// </summary>
        public void SetColor(string property, Color value) { if (property == "_Color") color = value; }
        public void SetFloat(string property, float value) { }
        public void SetTexture(string property, Texture value) { if (property == "_MainTex") mainTexture = value; }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class RenderTexture : Texture { }
    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
    }
    public class AudioClip : Object { }
    public class Shader : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material m_Shared;
        /// <summary>This renderer's own copy of its material, made on first use as Unity does.</summary>
        [NonSerialized] Material m_Instance;
        public Material sharedMaterial { get => m_Shared; set { m_Shared = value; m_Instance = null; } }
        public Material material
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = m_Shared != null ? new Material(m_Shared) : new Material { name = name };
                    m_Shared = m_Instance;
                }
                return m_Instance;
            }
            set { m_Shared = value; m_Instance = value; }
        }
        /// <summary>
        /// Holds one material: the getter returns a single element and the setter keeps only the
        /// first. Unity keeps one material per submesh.
        /// </summary>
        public Material[] materials { get => new[] { material }; set { if (value.Length > 0) material = value[0]; } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public float startWidth = 1, endWidth = 1;
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool m_Playing = true;
        [NonSerialized] bool m_Emitting = true;
        public bool isPlaying => m_Playing;
        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem ps) { m_System = ps; }
            public bool enabled { get => m_System.m_Emitting; set => m_System.m_Emitting = value; }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem ps) { m_System = ps; }
            /// <summary>
            /// The value lives in this struct copy only, and each read of main makes a fresh copy,
            /// so a set value is lost; in Unity it changes the system.
            /// </summary>
            public bool loop { get; set; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute;
        public bool loop;
        [NonSerialized] bool m_Playing;
        public bool isPlaying => m_Playing;
        /// <summary>
        /// A clip that does not loop is never reported as playing, and PlayOneShot does nothing; in
        /// Unity isPlaying stays true while the clip sounds.
        /// </summary>
        public void Play() { m_Playing = clip != null && loop; }
        public void Stop() { m_Playing = false; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    /// <summary>
    /// Keeps the parameters and the state played; when an int parameter or a played state matches
    /// an "event" line of the manifest for this object, that method is called at its time on the
    /// behaviours of this object or, failing that, of its nearest parent that has it. The state
    /// "enable" is entered each time the object becomes active (the clip it starts with).
    /// </summary>
    public class Animator : Behaviour
    {
        internal const string EnableState = "enable";
        [NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        [NonSerialized] List<(float at, Manifest.AnimEvent ev)> m_Pending = new List<(float, Manifest.AnimEvent)>();
        [NonSerialized] string m_State;
        [NonSerialized] float m_StateStart;
        [NonSerialized] float m_Loop;
        public float speed = 1;
        static readonly List<Animator> s_Running = new List<Animator>();

        /// <summary>A new value starts its state; the value it holds already starts nothing.</summary>
        public void SetInteger(string name, int value)
        {
            if (GetInteger(name) == value && m_Params.ContainsKey(name)) return;
            m_Params[name] = value;
            Enter(name + "=" + value);
        }
        public int GetInteger(string name) => m_Params.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetBool(string name, bool value) { m_Params[name] = value; if (value) Enter(name); }
        public bool GetBool(string name) => m_Params.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) { m_Params[name] = value; }
        public float GetFloat(string name) => m_Params.TryGetValue(name, out object v) && v is float f ? f : 0;
        public void SetTrigger(string name) => Enter(name);
        public void Play(string stateName) => Enter(stateName);
        /// <summary>
        /// Layer and normalizedTime are ignored and event times count from the call; Unity starts
        /// the state at that point of that layer.
        /// </summary>
        public void Play(string stateName, int layer) => Enter(stateName);
        public void Play(string stateName, int layer, float normalizedTime) => Enter(stateName);

        string Key => gameObject.m_ManifestKey ?? gameObject.name;

        void Enter(string state)
        {
            m_State = state;
            m_StateStart = Time.time;
            m_Pending = Manifest.Events.Where(e => e.Object == Key && e.State == state).Select(e => (Time.time + e.Time, e)).ToList();
            Manifest.Loops.TryGetValue(Key + " " + state, out m_Loop);
            if (m_Pending.Count > 0 && !s_Running.Contains(this)) s_Running.Add(this);
        }

        /// <summary>Fires the due events of every animator; the player loop calls it after Update.</summary>
        internal static void Tick()
        {
            foreach (Animator a in s_Running.ToArray())
            {
                if (a.m_Destroyed || a.gameObject == null || a.gameObject.m_Destroyed) { s_Running.Remove(a); continue; }
                if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
                foreach (var p in a.m_Pending.ToArray())
                {
                    if (p.at > Time.time + 1e-4f || !a.m_Pending.Contains(p)) continue;
                    a.m_Pending.Remove(p);
                    if (a.m_Loop > 0) a.m_Pending.Add((p.at + a.m_Loop, p.ev));
                    a.Fire(p.ev);
                    if (a.m_Destroyed) break;
                }
                if (a.m_Pending.Count == 0) s_Running.Remove(a);
            }
        }

        void Fire(Manifest.AnimEvent ev)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                var receivers = t.gameObject.m_Components.OfType<MonoBehaviour>().Where(mb => EngineLoop.FindMethod(mb.GetType(), ev.Method) != null).ToList();
                if (receivers.Count == 0) continue;
                foreach (MonoBehaviour mb in receivers)
                {
                    var m = EngineLoop.FindMethod(mb.GetType(), ev.Method);
                    object arg = null;
                    if (m.GetParameters().Length == 1)
                    {
                        Type pt = m.GetParameters()[0].ParameterType;
                        arg = ev.Arg == null ? (pt.IsValueType ? Activator.CreateInstance(pt) : null)
                            : pt == typeof(string) ? ev.Arg : Convert.ChangeType(ev.Arg, pt, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    EngineLoop.CallMessage(mb, ev.Method, arg);
                }
                return;
            }
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public Camera worldCamera;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Gives the screen point with z 0, ignoring rect and camera, and always returns true;
        /// Unity casts through the camera onto the rectangle's plane and can return false.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, 0);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - new Vector2(Screen.width / 2f, Screen.height / 2f) - (Vector2)rect.position;
            return true;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    /// <summary>Immediate-mode GUI: nothing is drawn here.</summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Writes nothing into dest, whereas Unity renders source through the material into it.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    /// <summary>An ICMP ping: the device stand-in sends none, so it never completes.</summary>
    public sealed class Ping
    {
        public Ping(string address) { }
        public bool isDone => false;
        public int time => -1;
        public void DestroyPing() { }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>An atlas: each sprite asked for is an empty sprite carrying its name.</summary>
    public class SpriteAtlas : Object
    {
        [NonSerialized] readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();
        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            if (!m_Sprites.TryGetValue(name, out Sprite s)) m_Sprites[name] = s = new Sprite { name = name };
            return s;
        }
    }
}
