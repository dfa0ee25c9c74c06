// Stand-in for Unity's assets: scenes and prefabs come from the manifest
// (Resources/Prefabs.txt beside the program), everything else is a blank placeholder named after
// what was asked (see DESIGN.md). Also Resources, SceneManager and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The blank-placeholder rule.</summary>
    internal static class Placeholders
    {
        const int MaxFillDepth = 3;

        internal static bool CanCreate(Type type) =>
            typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
            && !typeof(Collider).IsAssignableFrom(type) && !typeof(Transform).IsAssignableFrom(type)
            && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);

        internal static bool IsUI(Transform t)
        {
            for (; t != null; t = t.m_Parent)
                if (t is RectTransform || t.gameObject.GetExisting(typeof(Canvas)) != null) return true;
            return false;
        }

        internal static Transform CreateChild(Transform parent, string name)
        {
            GameObject go = new GameObject(name, IsUI(parent), true);
            go.IsPlaceholder = true;
            go.m_FillDepth = parent.gameObject.m_FillDepth;
            go.transform.SetParent(parent, false);
            if (!parent.gameObject.m_IsAsset) EngineLoop.Bring(go, null);
            return go.transform;
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
            && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static IEnumerable<FieldInfo> UserFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool IsSceneType(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || IsAsset(t);
        static bool IsAsset(Type t) => t == typeof(Sprite) || t == typeof(Texture) || t == typeof(Material) || t == typeof(AudioClip);

        /// <summary>Fills each null or empty serialized GameObject/Component field with the manifest's object named after it
        /// beside its owner or anywhere below, else a placeholder child named after it; a field the manifest
        /// leaves empty on the object stays so.</summary>
        internal static void FillFields(Component c) => FillFields(c, c.gameObject);

        /// <summary>A serializable class field is always there, as Unity deserializes it; its fields fill
        /// under a child named after it.</summary>
        static void FillFields(object c, GameObject go)
        {
            if (go.m_FillDepth >= MaxFillDepth) return;
            // Unity leaves a serialized reference null, or a collection empty, when nothing was
            // assigned in the inspector. This stub fills such fields instead, stopping once an
            // object's fill depth reaches three.
            foreach (FieldInfo f in UserFields(c.GetType()))
            {
                if (!IsSerialized(f) || f.IsDefined(typeof(HideInInspector)) || go.m_Unfilled.Contains(f.Name)) continue;
                Type ft = f.FieldType;
                object value = f.GetValue(c);
                if (IsSceneType(ft))
                {
                    if (value is Object o && o) continue;
                    object made = Make(go, ft, f.Name);
                    if (made != null) f.SetValue(c, made);
                }
                else if (ft.IsArray && IsSceneType(ft.GetElementType()))
                {
                    if (value is Array a && a.Length > 0) continue;
                    int n = Manifest.CollectionSize(c.GetType(), f.Name);
                    Array arr = Array.CreateInstance(ft.GetElementType(), n);
                    for (int i = 0; i < n; i++) arr.SetValue(Make(go, ft.GetElementType(), f.Name + i), i);
                    f.SetValue(c, arr);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsSceneType(ft.GetGenericArguments()[0]))
                {
                    if (value is IList l && l.Count > 0) continue;
                    IList list = (IList)Activator.CreateInstance(ft);
                    int n = Manifest.CollectionSize(c.GetType(), f.Name);
                    for (int i = 0; i < n; i++) list.Add(Make(go, ft.GetGenericArguments()[0], f.Name + i));
                    f.SetValue(c, list);
                }
                else if (ft.IsClass && !ft.IsGenericType && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(ft)
                    && ft.Assembly != typeof(Object).Assembly && !(ft.Namespace ?? "").StartsWith("System"))
                {
                    if (value == null) f.SetValue(c, value = Activator.CreateInstance(ft, true));
                    FillFields(value, (GameObject)Make(go, typeof(GameObject), f.Name));
                }
            }
        }

        static object Make(GameObject owner, Type type, string name)
        {
            if (IsAsset(type))
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            if (type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type) && !CanCreate(type)) return null;
            // A script that the object or one of its parents carries is the one the field refers to
            // (an item's reference to the window it sits in), not a new one.
            if (typeof(MonoBehaviour).IsAssignableFrom(type))
                for (Transform t = owner.transform; t != null; t = t.m_Parent)
                    if (t.gameObject.GetExisting(type) is Component found) return found;
            // The manifest's object of the field's name beside the owner (a scene's part outside the
            // root its script fills) or anywhere below it, else a placeholder child.
            Transform child = owner.transform.m_Parent?.m_Children.Find(t => t != owner.transform && t.gameObject.m_ManifestKey == name)
                ?? owner.transform.SelfAndDescendants().FirstOrDefault(t => t != owner.transform && t.gameObject.m_ManifestKey == name) ?? owner.transform.Find(name);
            if (child == null) child = CreateChild(owner.transform, name);
            child.gameObject.m_FillDepth = owner.m_FillDepth + 1;
            if (type == typeof(GameObject)) return child.gameObject;
            if (typeof(Transform).IsAssignableFrom(type)) return type.IsInstanceOfType(child) ? child : null;
            return child.gameObject.GetComponent(type);
        }
    }

    /// <summary>Instantiate: a deep copy of a GameObject tree with references inside it remapped.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            bool ui = srcGo.transform is RectTransform || (srcGo.IsPlaceholder && parent != null && Placeholders.IsUI(parent));
            GameObject root = CloneTree(srcGo, ui, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var kv in map.ToArray())
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map, false);
            if (parent != null) root.transform.SetParent(parent, worldStays);
            EngineLoop.Bring(root, null);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, bool ui, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, ui || src.transform is RectTransform, true)
            {
                m_ActiveSelf = src.m_ActiveSelf, m_Tag = src.m_Tag, IsPlaceholder = src.IsPlaceholder,
                m_FillDepth = src.m_FillDepth, layer = src.layer, m_ManifestKey = src.m_ManifestKey, m_Unfilled = src.m_Unfilled
            };
            Transform t = go.transform, s = src.transform;
            t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
            if (s is RectTransform rs && t is RectTransform rt)
            {
                rt.sizeDelta = rs.sizeDelta; rt.pivot = rs.pivot; rt.anchorMin = rs.anchorMin; rt.anchorMax = rs.anchorMax;
            }
            map[src] = go; map[s] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in s.m_Children)
            {
                GameObject cc = CloneTree(child.gameObject, ui, map);
                cc.transform.m_Parent = t;
                t.m_Children.Add(cc.transform);
            }
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>
        /// Copies what Unity serializes: every field of an engine component but its links and
        /// runtime state ([NonSerialized]), and the serialized fields of a script.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool all)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                bool engine = f.DeclaringType.Assembly == typeof(Object).Assembly;
                if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                if (!all && !engine && !Placeholders.IsSerialized(f)) continue;
                if (engine && (f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(MonoBehaviour))) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Events.UnityEventBase e:
                    var ne = (Events.UnityEventBase)Activator.CreateInstance(e.GetType());
                    foreach (var (owner, type, method, arg) in e.m_Persistent) ne.m_Persistent.Add(((GameObject)CopyValue(owner, map), type, method, arg));
                    return ne;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in l) nl.Add(CopyValue(x, map));
                    return nl;
                default:
                    Type t = v.GetType();
                    if (t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
                    {
                        object n = Activator.CreateInstance(t, true);
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                            f.SetValue(n, CopyValue(f.GetValue(v), map));
                        return n;
                    }
                    return v;
            }
        }
    }

    /// <summary>
    /// The manifest, Resources/Prefabs.txt: the contents of scenes and prefabs that the code
    /// cannot create itself. One line an object:
    ///   scene Main/Path: Comp, BoxCollider(x y z); tag T; position x y z; rotation x y z; inactive; text T
    ///   prefab Name/Path: Comp, CapsuleCollider(r h), SphereCollider(r), Slider(min max); tag T; calls Script.Method [Arg]
    ///   (RectTransform: a UI root; "calls": the object's Button click or Toggle change calls that script's method, as set in Unity's inspector,
    ///   with the argument set there if one is given)
    ///     ...; set Script.field V            (a serialized value of that script on the object)
    ///   size Type.field N                    (a serialized collection's size)
    ///   event ObjectName Param=Value|State T Method [Arg]   (an animation event at T seconds; the state
    ///                                        "enable" is entered when the object becomes active)
    ///   loop ObjectName Param=Value|State T  (that state repeats every T seconds)
    /// </summary>
    public static class Manifest
    {
        internal sealed class Entry
        {
            public string Kind, Path;
            public List<(string type, float[] args)> Components = new List<(string, float[])>();
            public string Tag;
            public Vector3? Position, Rotation, Scale;
            public bool Inactive;
            public string Text;
            public List<(string call, string arg)> Calls = new List<(string, string)>();
            public List<string> Sets = new List<string>();
            public List<string> Empty = new List<string>();
        }

        internal sealed class AnimEvent
        {
            public string Object, State, Method, Arg;
            public float Time;
        }

        static List<Entry> s_Entries;
        static readonly Dictionary<string, int> s_Sizes = new Dictionary<string, int>();
        internal static readonly List<AnimEvent> Events = new List<AnimEvent>();
        internal static readonly Dictionary<string, float> Loops = new Dictionary<string, float>();
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        /// <summary>The folder of Prefabs.txt and Data/: Resources beside the program.</summary>
        public static string ResourcesFolder => System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        static Vector3 V(string[] p) => new Vector3(F(p[1]), F(p[2]), F(p[3]));

        static List<Entry> Entries
        {
            get
            {
                if (s_Entries != null) return s_Entries;
                s_Entries = new List<Entry>();
                string file = System.IO.Path.Combine(ResourcesFolder, "Prefabs.txt");
                if (!File.Exists(file)) return s_Entries;
                foreach (string raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    switch (words[0])
                    {
                        case "size":
                            s_Sizes[words[1]] = int.Parse(words[2]);
                            continue;
                        case "event":
                            Events.Add(new AnimEvent { Object = words[1], State = words[2], Time = F(words[3]), Method = words[4], Arg = words.Length > 5 ? words[5] : null });
                            continue;
                        case "loop":
                            Loops[words[1] + " " + words[2]] = F(words[3]);
                            continue;
                    }
                    string[] segs = line.Split(';');
                    string head = segs[0].Substring(segs[0].IndexOf(' ') + 1);
                    int colon = head.IndexOf(':');
                    var e = new Entry { Kind = words[0], Path = (colon < 0 ? head : head.Substring(0, colon)).Trim() };
                    if (colon >= 0)
                        foreach (string comp in head.Substring(colon + 1).Split(','))
                        {
                            string c = comp.Trim();
                            if (c.Length == 0) continue;
                            int paren = c.IndexOf('(');
                            float[] args = paren < 0 ? new float[0]
                                : c.Substring(paren + 1, c.Length - paren - 2).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(F).ToArray();
                            e.Components.Add((paren < 0 ? c : c.Substring(0, paren), args));
                        }
                    foreach (string seg in segs.Skip(1))
                    {
                        string[] p = seg.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (p.Length == 0) continue;
                        switch (p[0])
                        {
                            case "tag": e.Tag = p[1]; break;
                            case "position": e.Position = V(p); break;
                            case "rotation": e.Rotation = V(p); break;
                            case "scale": e.Scale = V(p); break;
                            case "inactive": e.Inactive = true; break;
                            case "text": e.Text = seg.Trim().Substring(5); break;
                            case "calls": e.Calls.Add((p[1], p.Length > 2 ? p[2] : null)); break;
                            case "set": e.Sets.Add(p[1] + "." + p[2]); break;
                            case "empty": e.Empty.AddRange(p.Skip(1)); break;
                        }
                    }
                    s_Entries.Add(e);
                }
                return s_Entries;
            }
        }

        internal static int CollectionSize(Type type, string field)
        {
            _ = Entries;
            for (Type t = type; t != null; t = t.BaseType)
                if (s_Sizes.TryGetValue(t.Name + "." + field, out int n)) return n;
            return 0;
        }

        /// <summary>A script or engine component type by its name.</summary>
        public static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out Type t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                t = a.GetType(name) ?? types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) break;
            }
            return s_Types[name] = t;
        }

        /// <summary>Builds an asset tree (no lifecycle) from the entries of one prefab or scene root (its
        /// path, "Scene/Root" for a scene's), named after the root; a root listing RectTransform is a UI object.</summary>
        static GameObject Build(string rootPath, IEnumerable<Entry> entries)
        {
            bool ui = entries.Any(e => e.Path == rootPath && e.Components.Any(c => c.type == nameof(RectTransform)));
            string rootName = rootPath.Substring(rootPath.LastIndexOf('/') + 1);
            var root = new GameObject(rootName, ui, true) { IsPlaceholder = true, m_ManifestKey = rootName };
            // Every object first, then the components, whose fields may refer to any of them.
            var made = entries.Select(e => (e, go: e.Path == rootPath ? root : root.transform.Find(e.Path.Substring(rootPath.Length + 1)).gameObject)).ToList();
            foreach (var (e, go) in made)
            {
                go.m_ManifestKey = go.name;
                if (e.Tag != null) go.tag = e.Tag;
                if (e.Position.HasValue) go.transform.localPosition = e.Position.Value;
                if (e.Rotation.HasValue) go.transform.localEulerAngles = e.Rotation.Value;
                if (e.Scale.HasValue) go.transform.localScale = e.Scale.Value;
                if (e.Inactive) go.m_ActiveSelf = false;
                go.m_Unfilled = e.Empty;
                if (e.Text != null) go.GetComponent<UI.Text>().text = e.Text;
            }
            foreach (var (e, go) in made)
            {
                foreach (var (typeName, args) in e.Components)
                {
                    Type type = FindType(typeName);
                    if (type == null) { Debug.LogError("Manifest: no component type " + typeName); continue; }
                    Component c = go.GetExisting(type) ?? go.AddComponent(type);
                    if (c is Collider col) col.SetShape(args);
                    if (c is UI.Slider slider && args.Length == 2) { slider.minValue = args[0]; slider.maxValue = args[1]; }
                }
                foreach (var (call, arg) in e.Calls)
                {
                    var ev = go.GetExisting(typeof(UI.Button)) is UI.Button b ? b.onClick : (Events.UnityEventBase)(go.GetExisting(typeof(UI.Toggle)) as UI.Toggle)?.onValueChanged;
                    int dot = call.LastIndexOf('.');
                    ev?.m_Persistent.Add((go, call.Substring(0, dot), call.Substring(dot + 1), arg));
                }
                foreach (string set in e.Sets)
                {
                    string[] w = set.Split('.', 3);
                    Component c = go.GetComponent(FindType(w[0]));
                    FieldInfo f = c.GetType().GetField(w[1]);
                    f.SetValue(c, Convert.ChangeType(w[2], f.FieldType, CultureInfo.InvariantCulture));
                }
            }
            return root;
        }

        /// <summary>The prefab asset of that name: from the manifest, else a blank placeholder.</summary>
        internal static GameObject Prefab(string name)
        {
            if (s_Prefabs.TryGetValue(name, out GameObject go) && go) return go;
            var entries = Entries.Where(e => e.Kind == "prefab" && (e.Path == name || e.Path.StartsWith(name + "/"))).ToList();
            return s_Prefabs[name] = Build(name, entries);
        }

        /// <summary>Builds the roots of a scene and brings them to life.</summary>
        internal static void BuildScene(string scene)
        {
            var mine = Entries.Where(e => e.Kind == "scene" && e.Path.StartsWith(scene + "/")).ToList();
            var roots = new List<GameObject>();
            foreach (string rootPath in mine.Select(e => scene + "/" + e.Path.Split('/')[1]).Distinct())
                roots.Add(Build(rootPath, mine.Where(e => e.Path == rootPath || e.Path.StartsWith(rootPath + "/"))));
            foreach (GameObject root in roots) EngineLoop.Bring(root, scene);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(GameObject));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// Any path gives an object here: a GameObject or component request takes the manifest
        /// prefab named by the path's last segment, whatever folders come before it, or else a
        /// blank placeholder. Unity returns null for a path with no asset under a Resources folder.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || type == typeof(Object)) return Manifest.Prefab(name);
            if (typeof(Component).IsAssignableFrom(type)) return Manifest.Prefab(name).GetComponent(type);
            string key = type.FullName + ":" + path;
            if (!s_Assets.TryGetValue(key, out Object o))
            {
                // Other asset types come back as a new blank instance named after the path's last
                // segment. It is cached per type name and path, so a repeated load gives the same
                // object. Unity loads the real asset, or returns null when there is none.
                o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                s_Assets[key] = o;
            }
            return o;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoadName = "DontDestroyOnLoad";
        internal static string ActiveSceneName = "Main";

        /// <summary>Loads a scene from the manifest: additive loads complete at the start of the next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                // A single-mode load destroys every root outside DontDestroyOnLoad at once, before
                // this method returns, and only the new scene waits in the queue. In Unity, a
                // LoadScene call takes effect in the next frame, and the old scene's objects last
                // until then.
                foreach (GameObject root in EngineLoop.Roots.ToArray())
                    if (root.m_Scene != DontDestroyOnLoadName) EngineLoop.DestroyNow(root);
                ActiveSceneName = sceneName;
            }
            EngineLoop.QueueScene(sceneName);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // The scene is unloaded before this returns, and the operation already reports done.
            // Unity unloads the scene over later frames and sets isDone only when the unload has
            // finished.
            EngineLoop.UnloadScene(sceneName);
            return new AsyncOperation { isDone = true };
        }
    }
}
