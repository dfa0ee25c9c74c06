// Stand-in for the Unity player loop. The Player calls Frame() 30 times a game second; each frame
// runs, in Unity's order: pending scene loads, input, Start, FixedUpdate and trigger contacts,
// Update, coroutines and invokes, LateUpdate, end-of-frame coroutines, then due Destroy calls.
// Invokes, as in Unity, run on inactive objects too; only CancelInvoke and Destroy stop them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameStep = 1f / 30f;

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
        static readonly List<string> s_PendingScenes = new List<string>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal sealed class InvokeEntry
        {
            public readonly string Method;
            public float Time;
            public readonly float Repeat;
            public bool Cancelled;
            public InvokeEntry(string method, float time, float repeat) { Method = method; Time = time; Repeat = repeat; }
        }

        internal static void Register(GameObject go) { s_Roots.Add(go); }
        internal static void AddRoot(GameObject go) { if (!go.m_IsAsset && !s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

        /// <summary>Every live scene object, roots in order, each followed by its descendants.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in s_Roots.ToArray())
                foreach (Transform t in root.transform.SelfAndDescendants())
                    if (!t.gameObject.m_Destroyed) yield return t.gameObject;
        }

        /// <summary>The live root objects of the loaded scenes.</summary>
        public static IReadOnlyList<GameObject> Roots => s_Roots;

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.m_IsAsset) return;
            if (!s_Behaviours.Contains(mb)) s_Behaviours.Add(mb);
            if (!c.gameObject.activeInHierarchy) return;
            Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake", null);
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                CallMessage(mb, "OnEnable", null);
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                CallMessage(mb, "OnDisable", null);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (enabled) Activate(mb); else Deactivate(mb);
        }

        /// <summary>Makes an asset-built tree (a clone or a scene root) live: registers it and runs its Awake and OnEnable.</summary>
        internal static void Bring(GameObject root, string scene)
        {
            foreach (Transform t in root.transform.SelfAndDescendants()) t.gameObject.m_IsAsset = false;
            if (root.transform.parent == null)
            {
                root.m_Scene = scene ?? SceneManagement.SceneManager.ActiveSceneName;
                AddRoot(root);
            }
            foreach (Transform t in root.transform.SelfAndDescendants())
                foreach (Component c in t.gameObject.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !s_Behaviours.Contains(mb)) s_Behaviours.Add(mb);
            if (root.activeInHierarchy) ActivationChanged(root, true);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                GameObject g = t.gameObject;
                if (g.m_Destroyed || g.m_IsAsset || g.activeInHierarchy != active) continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (active && c is Animator an && an.enabled) an.Play(Animator.EnableState);
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    if (!s_Behaviours.Contains(mb)) s_Behaviours.Add(mb);
                    if (active) Activate(mb);
                    else
                    {
                        Deactivate(mb);
                        foreach (Coroutine co in mb.m_Coroutines) co.m_Done = true;
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null) return;
            s_Destroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
                {
                    foreach (Component c in t.gameObject.m_Components.ToArray())
                        if (c is MonoBehaviour mb) EndBehaviour(mb);
                }
                foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
                {
                    t.gameObject.m_Destroyed = true;
                    foreach (Component c in t.gameObject.m_Components) c.m_Destroyed = true;
                }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                else s_Roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) EndBehaviour(mb);
                c.m_Destroyed = true;
                c.gameObject?.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            Deactivate(mb);
            if (mb.m_Awoken) CallMessage(mb, "OnDestroy", null);
            foreach (Coroutine co in mb.m_Coroutines) co.m_Done = true;
            foreach (InvokeEntry e in mb.m_Invokes) e.Cancelled = true;
            mb.m_Destroyed = true;
        }

        internal static void QueueScene(string name) { s_PendingScenes.Add(name); }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return s_Methods[(type, name)] = m;
        }

        /// <summary>Calls a message method by name if the behaviour has it, as Unity does; an exception is logged.</summary>
        internal static void CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator routine && (name == "Start")) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
        }

        static bool Live(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Enabled && mb.gameObject.activeInHierarchy;

        /// <summary>One frame of the player loop; the device's input, if any, is delivered after Start and before Update.</summary>
        public static void Frame(Action input = null)
        {
            Time.Advance(FrameStep);
            foreach (string scene in s_PendingScenes.ToArray())
            {
                s_PendingScenes.Remove(scene);
                Manifest.BuildScene(scene);
            }
            Input.BeginFrame();

            MonoBehaviour[] all = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (Live(mb) && !mb.m_Started)
                {
                    mb.m_Started = true;
                    CallMessage(mb, "Start", null);
                }
            }
            // FixedUpdate runs exactly once per frame here, whatever fixedDeltaTime holds, whereas
            // Unity runs it zero or more times per frame to keep pace with fixedDeltaTime.
            foreach (MonoBehaviour mb in all) if (Live(mb) && mb.m_Started) CallMessage(mb, "FixedUpdate", null);
            Physics.Contacts();
            input?.Invoke();
            foreach (MonoBehaviour mb in all) if (Live(mb) && mb.m_Started) CallMessage(mb, "Update", null);
            RunCoroutinesAndInvokes(all);
            Animator.Tick();
            foreach (MonoBehaviour mb in all) if (Live(mb) && mb.m_Started) CallMessage(mb, "LateUpdate", null);
            foreach (MonoBehaviour mb in all)
                foreach (Coroutine co in mb.m_Coroutines.ToArray())
                    if (co.Ready(true)) co.Step();

            foreach (var d in s_Destroys.ToArray())
            {
                if (d.time > Time.time + 1e-4f) continue;
                s_Destroys.Remove(d);
                DestroyNow(d.obj);
            }
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            foreach (MonoBehaviour mb in s_Behaviours) mb.m_Coroutines.RemoveAll(c => c.m_Done);
            Input.EndFrame();
        }

        static void RunCoroutinesAndInvokes(MonoBehaviour[] all)
        {
            foreach (MonoBehaviour mb in all)
            {
                if (mb.m_Destroyed) continue;
                foreach (Coroutine co in mb.m_Coroutines.ToArray())
                    if (co.Ready(false)) co.Step();
                foreach (InvokeEntry e in mb.m_Invokes.ToArray())
                {
                    if (e.Cancelled || mb.m_Destroyed || e.Time > Time.time + 1e-4f) continue;
                    if (e.Repeat > 0) e.Time += e.Repeat; else e.Cancelled = true;
                    CallMessage(mb, e.Method, null);
                }
                mb.m_Invokes.RemoveAll(e => e.Cancelled);
            }
        }

        /// <summary>Tells every live behaviour that the application gained or lost focus.</summary>
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (Live(mb)) CallMessage(mb, "OnApplicationFocus", focus);
        }

        internal static void UnloadScene(string name)
        {
            foreach (GameObject root in s_Roots.ToArray())
                if (root.m_Scene == name) DestroyNow(root);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        /// <summary>
        /// The default is FrameStep (1/30 s) here, where Unity's default is 0.02 s, and setting it
        /// changes no loop timing in this stub.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = EngineLoop.FrameStep;
        /// <summary>
        /// This is scaled by timeScale here, whereas Unity's unscaled delta ignores timeScale; with
        /// timeScale 0.5 this gives FrameStep/2 rather than FrameStep.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;
        public static float time { get; private set; }
        public static float realtimeSinceStartup => (float)(DateTime.Now - s_Start).TotalSeconds;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        static readonly DateTime s_Start = DateTime.Now;
        internal static void Advance(float dt)
        {
            // Each frame adds FrameStep times timeScale, however long the frame really took,
            // whereas Unity measures the real frame duration.
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }
}
