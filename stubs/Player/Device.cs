// Stand-in for the device's screen and touches: the typed commands of DESIGN.md.
//   show [PATH] | click PATH | press PATH | release | type PATH TEXT | drag PATH TO | tap PATH | scroll PATH Y | wait SECONDS | quit
// (press: a finger held on a UI object until release lifts it.)
// (scroll: a swipe on the scroll view at or above PATH that leaves it at vertical position Y, 1 the
// top, 0 the bottom.)
// A PATH is names joined by '/', each step any descendant of that name, "#N" picking the Nth
// match (from 1). Every line the screen prints starts with its own word: "screen" for what show
// prints, "ok" when a command is done, "error" when it cannot be done, "url" and "quit".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public sealed class Device
    {
        readonly TextWriter m_Out;
        string m_PendingAck;
        /// <summary>The press held since `press`, until `release`.</summary>
        PointerEventData m_Held;

        public Device(TextWriter output) { m_Out = output; }

        /// <summary>Frames still to run for the current command before it is acknowledged.</summary>
        public int FramesToRun { get; set; }
        /// <summary>What the next frame delivers as the device's input.</summary>
        public Action NextInput { get; private set; }

        public Action TakeInput()
        {
            Action a = NextInput;
            NextInput = null;
            return a;
        }

        /// <summary>A touch command: done inside the next frame, where Unity's event system takes input.</summary>
        void Touch(string line, int frames, Action act)
        {
            m_PendingAck = "ok " + line;
            FramesToRun = frames;
            NextInput = () =>
            {
                try { act(); }
                catch (DeviceException e)
                {
                    m_PendingAck = null;
                    m_Out.WriteLine("error " + e.Message);
                }
                catch (Exception e) { Debug.LogException(e); }
            };
        }
        public bool QuitRequested { get; private set; }

        public void FinishWait()
        {
            if (m_PendingAck != null) m_Out.WriteLine(m_PendingAck);
            m_PendingAck = null;
        }

        void Ack(string command, int frames)
        {
            m_PendingAck = "ok " + command;
            FramesToRun = frames;
            if (frames == 0) FinishWait();
        }

        public void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0) return;
            string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (w[0])
                {
                    case "show":
                        Show(w.Length > 1 ? line.Substring(5).Trim() : null);
                        Ack(line, 0);
                        break;
                    case "click":
                        Touch(line, 1, () => Click(Resolve(Arg(w, 1))));
                        break;
                    case "press":
                        Touch(line, 1, () => Press(Resolve(Arg(w, 1))));
                        break;
                    case "release":
                        Touch(line, 1, Release);
                        break;
                    case "type":
                        Touch(line, 1, () => Type(Resolve(Arg(w, 1)), w.Length > 2 ? w[2] : ""));
                        break;
                    case "drag":
                        Touch(line, 2, () => Drag(Resolve(Arg(w, 1)), Resolve(Arg(w, 2))));
                        break;
                    case "scroll":
                        float y = float.Parse(Arg(w, 2), CultureInfo.InvariantCulture);
                        Touch(line, 1, () => Scroll(Resolve(Arg(w, 1)), y));
                        break;
                    case "tap":
                        Tap(Resolve(Arg(w, 1)));
                        Ack(line, 2);
                        break;
                    case "wait":
                        float s = float.Parse(Arg(w, 1), CultureInfo.InvariantCulture);
                        Ack(line, Math.Max(1, (int)Math.Round(s / EngineLoop.FrameStep)));
                        break;
                    case "quit":
                        QuitRequested = true;
                        break;
                    default:
                        m_Out.WriteLine("error unknown command: " + w[0]);
                        break;
                }
            }
            catch (DeviceException e)
            {
                m_Out.WriteLine("error " + e.Message);
            }
        }

        sealed class DeviceException : Exception { public DeviceException(string m) : base(m) { } }

        static string Arg(string[] w, int i)
        {
            if (w.Length <= i) throw new DeviceException("missing argument");
            return i == 2 && w[0] == "drag" ? w[2].Split(' ')[0] : w[i];
        }

        static IEnumerable<GameObject> Tree(GameObject go) => go.transform.SelfAndDescendants().Select(t => t.gameObject);

        /// <summary>The active object a PATH names.</summary>
        public static GameObject Resolve(string path)
        {
            IEnumerable<GameObject> scope = EngineLoop.AllObjects();
            List<GameObject> matches = null;
            foreach (string step in path.Split('/'))
            {
                string name = step;
                int pick = 0;
                int hash = step.LastIndexOf('#');
                if (hash > 0 && int.TryParse(step.Substring(hash + 1), out pick)) name = step.Substring(0, hash);
                matches = scope.Where(g => g.activeInHierarchy && g.name == name).Distinct().ToList();
                if (pick > 0) matches = matches.Count >= pick ? new List<GameObject> { matches[pick - 1] } : new List<GameObject>();
                if (matches.Count == 0) throw new DeviceException("no active object at " + path);
                scope = matches.SelectMany(m => Tree(m).Skip(1));
            }
            return matches[0];
        }

        /// <summary>One line per active object that shows something: UI, a text drawn in the world, a
        /// renderer's texture.</summary>
        void Show(string path)
        {
            IEnumerable<GameObject> objects = path == null
                ? EngineLoop.AllObjects()
                : Tree(Resolve(path));
            int n = 0;
            foreach (GameObject go in objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                // An object scaled to zero is drawn nowhere.
                Vector3 scale = go.transform.lossyScale;
                if (scale.x == 0 || scale.y == 0) continue;
                string what = Shows(go);
                if (what == null) continue;
                m_Out.WriteLine("screen " + go.transform.Path + ": " + what);
                n++;
            }
            m_Out.WriteLine("screen end " + n);
        }

        static T Get<T>(GameObject go) where T : Component => go.GetComponents<T>().FirstOrDefault();

        static string Shows(GameObject go)
        {
            var parts = new List<string>();
            Text text = Get<Text>(go);
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) parts.Add("text " + text.text.Replace("\n", "\\n"));
            TextMesh mesh = Get<TextMesh>(go);
            if (mesh != null && !string.IsNullOrEmpty(mesh.text)) parts.Add("text " + mesh.text);
            Renderer renderer = Get<Renderer>(go);
            if (renderer != null && renderer.enabled && renderer.sharedMaterial?.mainTexture != null) parts.Add("texture " + renderer.sharedMaterial.mainTexture.name);
            InputField input = Get<InputField>(go);
            if (input != null) parts.Add("input " + input.text);
            Toggle toggle = Get<Toggle>(go);
            if (toggle != null) parts.Add("toggle " + (toggle.isOn ? "on" : "off"));
            Slider slider = Get<Slider>(go);
            if (slider != null) parts.Add("slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            Image image = Get<Image>(go);
            if (image != null && image.enabled && image.sprite != null) parts.Add("image " + image.sprite.name);
            return parts.Count == 0 ? null : string.Join("; ", parts);
        }

        static PointerEventData Pointer(Vector2 position) => new PointerEventData(EventSystem.current) { position = position, pressPosition = position };

        static Vector2 ScreenPoint(GameObject go)
        {
            if (go.transform is RectTransform) return new Vector2(Screen.width / 2f, Screen.height / 2f) + (Vector2)go.transform.position;
            Camera cam = Camera.main;
            if (cam == null) throw new DeviceException("no main camera");
            return cam.WorldToScreenPoint(go.transform.position);
        }

        static bool Handles(GameObject go) =>
            go.GetComponents<Component>().Any(c => (c is Button b && b.enabled) || (c is Toggle t && t.enabled) || c is IPointerClickHandler || c is IPointerDownHandler || c is IPointerUpHandler);

        /// <summary>The nearest object from a UI object upwards that takes a touch.</summary>
        static Transform Taker(GameObject go)
        {
            Transform t = go.transform;
            while (t != null && !Handles(t.gameObject)) t = t.parent;
            if (t == null) throw new DeviceException("nothing takes a tap at " + go.name);
            return t;
        }

        /// <summary>A tap on a UI object: the nearest object from it upwards that takes a tap.</summary>
        static void Click(GameObject go)
        {
            Transform t = Taker(go);
            var data = Pointer(ScreenPoint(t.gameObject));
            data.pointerEnter = go;
            go = t.gameObject;
            data.pointerPress = go;
            EventSystem.s_PointerOverUI = true;
            try
            {
                foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
                foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
                foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
                Button button = Get<Button>(go);
                if (button != null && button.enabled && button.interactable) button.onClick.Invoke();
                Toggle toggle = Get<Toggle>(go);
                if (toggle != null && toggle.enabled && toggle.interactable && !(toggle.isOn && toggle.group != null && !toggle.group.allowSwitchOff))
                    toggle.isOn = !toggle.isOn;
            }
            finally { EventSystem.s_PointerOverUI = false; }
        }

        /// <summary>A finger put on a UI object and held there: the pointer rests at it, its pointer-down handlers.</summary>
        void Press(GameObject go)
        {
            GameObject taker = Taker(go).gameObject;
            m_Held = Pointer(ScreenPoint(taker));
            m_Held.pointerPress = taker;
            Input.Point(m_Held.position);
            foreach (IPointerDownHandler h in taker.GetComponents<IPointerDownHandler>()) h.OnPointerDown(m_Held);
        }

        /// <summary>The held finger lifts: the pressed object's pointer-up handlers.</summary>
        void Release()
        {
            if (m_Held == null) throw new DeviceException("nothing is pressed");
            foreach (IPointerUpHandler h in m_Held.pointerPress.GetComponents<IPointerUpHandler>()) h.OnPointerUp(m_Held);
            m_Held = null;
        }

        static void Type(GameObject go, string text)
        {
            InputField input = Get<InputField>(go);
            if (input == null) throw new DeviceException("no input field at " + go.name);
            input.text = text;
            input.onEndEdit.Invoke(input.text);
        }

        void Drag(GameObject from, GameObject to)
        {
            Vector2 start = ScreenPoint(from), end = ScreenPoint(to);
            var data = Pointer(start);
            data.pointerDrag = from;
            EventSystem.s_PointerOverUI = true;
            foreach (IBeginDragHandler h in from.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
            EventSystem.s_PointerOverUI = false;
            data.delta = end - start;
            data.position = end;
            Input.Point(end);
            foreach (IDragHandler h in from.GetComponents<IDragHandler>()) h.OnDrag(data);
            NextInput = () => { foreach (IEndDragHandler h in from.GetComponents<IEndDragHandler>()) h.OnEndDrag(data); };
        }

        static void Scroll(GameObject go, float y)
        {
            ScrollRect view = go.GetComponentInParent<ScrollRect>();
            if (view == null || !view.enabled) throw new DeviceException("no scroll view at " + go.name);
            view.verticalNormalizedPosition = y;
        }

        static void Tap(GameObject go)
        {
            if (go.transform is RectTransform) throw new DeviceException(go.name + " is on the UI: use click");
            Input.Tap(ScreenPoint(go));
        }
    }
}
