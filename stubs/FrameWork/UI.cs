// Stand-in for the framework's UI: UIManager opens a window as the blank UI placeholder named
// after its class (carrying that class) under the UI root "DefaultUI" (a Canvas), runs OnOpen and
// EnterAnim, and closes it through ExitAnim and OnClose; UIWindowBase finds its children by name
// and wires their buttons.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public delegate void UICallBack(UIWindowBase UI, params object[] objs);
public delegate void UIAnimCallBack(UIWindowBase UIbase, UICallBack callBack, params object[] objs);

public class UIWindowBase : MonoBehaviour
{
    /// <summary>The child that holds the window's content; hiding it hides the window's view.</summary>
    public GameObject m_uiRoot;
    /// <summary>The window's background mask.</summary>
    public GameObject m_bgMask;
    readonly Dictionary<string, GameObject> m_objects = new Dictionary<string, GameObject>();
    readonly Dictionary<(string, System.Reflection.MethodInfo), UnityEngine.Events.UnityAction> m_clicks =
        new Dictionary<(string, System.Reflection.MethodInfo), UnityEngine.Events.UnityAction>();

    internal void Init()
    {
        if (m_uiRoot == null) m_uiRoot = transform.Find("m_uiRoot").gameObject;
    }

    public virtual void OnOpen() { }
    public virtual void OnClose() { }

    public virtual IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        animComplete(this, callBack, objs);
        yield break;
    }

    public virtual IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        animComplete(this, callBack, objs);
        yield break;
    }

    /// <summary>
    /// The window's own object of that name: the one found first (nearest the window's root) and
    /// kept, so copies made later from a template never stand in for it; on the placeholder view a
    /// missing one is made under the UI root.
    /// </summary>
    public GameObject GetGameObject(string name)
    {
        Init();
        if (m_objects.TryGetValue(name, out GameObject known) && known != null) return known;
        var level = new List<Transform> { transform };
        while (level.Count > 0)
        {
            foreach (Transform t in level)
                if (t.name == name) return m_objects[name] = t.gameObject;
            level = level.SelectMany(t => t.Cast<Transform>()).ToList();
        }
        Transform made = m_uiRoot.transform.Find(name);
        return made != null ? m_objects[name] = made.gameObject : null;
    }

    T Get<T>(string name) where T : Component
    {
        GameObject go = GetGameObject(name);
        return go != null ? go.GetComponent<T>() : null;
    }

    public RectTransform GetRectTransform(string name) => GetGameObject(name)?.transform as RectTransform;
    public Text GetText(string name) => Get<Text>(name);
    public Image GetImage(string name) => Get<Image>(name);
    public InputField GetInputField(string name) => Get<InputField>(name);
    public Slider GetSlider(string name) => Get<Slider>(name);
    public Toggle GetToggle(string name) => Get<Toggle>(name);
    public Button GetButton(string name) => Get<Button>(name);

    /// <summary>Wires the named child's Button to the handler; the same handler is wired once.</summary>
    public void AddOnClickListener(string buttonName, InputEventHandle<InputUIOnClickEvent> callback, string parm = null)
    {
        var key = (buttonName, callback.Method);
        if (m_clicks.ContainsKey(key)) return;
        UnityEngine.Events.UnityAction action = () => callback(new InputUIOnClickEvent(buttonName, parm));
        m_clicks[key] = action;
        GetButton(buttonName).onClick.AddListener(action);
    }

    public void RemoveOnClickListener(string buttonName, InputEventHandle<InputUIOnClickEvent> callback, string parm = null)
    {
        var key = (buttonName, callback.Method);
        if (!m_clicks.TryGetValue(key, out var action)) return;
        m_clicks.Remove(key);
        GetButton(buttonName).onClick.RemoveListener(action);
    }
}

public static class UIManager
{
    static GameObject s_Root;
    /// <summary>Windows DestroyUI was called on: gone at the end of the frame, never reopened.</summary>
    static readonly HashSet<UIWindowBase> s_Dying = new HashSet<UIWindowBase>();

    static Transform Root
    {
        get
        {
            if (s_Root == null)
            {
                s_Root = GameObject.Find("DefaultUI");
                if (s_Root == null)
                {
                    s_Root = new GameObject("DefaultUI", typeof(RectTransform));
                    s_Root.AddComponent<Canvas>();
                    UnityEngine.Object.DontDestroyOnLoad(s_Root);
                }
            }
            return s_Root.transform;
        }
    }

    static UIWindowBase Find(Type type, bool active)
    {
        foreach (Transform t in Root)
            foreach (UIWindowBase w in t.GetComponents<UIWindowBase>())
                if (t.gameObject.activeSelf == active && type.IsInstanceOfType(w) && !s_Dying.Contains(w)) return w;
        return null;
    }

    public static T OpenUIWindow<T>() where T : UIWindowBase => (T)OpenUIWindow(typeof(T), null);

    /// <summary>Opens the window of that class name; the callback runs when its enter animation is done.</summary>
    public static UIWindowBase OpenUIWindow(string windowName, UICallBack callback = null, params object[] objs)
    {
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type type = assembly.GetType(windowName);
            if (type != null) return OpenUIWindow(type, callback, objs);
        }
        throw new ArgumentException("no window " + windowName);
    }

    /// <summary>Opens the window of that class: the one open already, a closed one kept (shown again), or a
    /// new one (shown unless its Awake hid it).</summary>
    static UIWindowBase OpenUIWindow(Type type, UICallBack callback, params object[] objs)
    {
        UIWindowBase window = Find(type, true) ?? Find(type, false);
        if (window == null)
        {
            GameObject go = UnityEngine.Object.Instantiate(ResourceManager.Load<GameObject>(type.Name), Root);
            go.name = type.Name;
            window = (UIWindowBase)go.GetComponent(type);
        }
        else window.gameObject.SetActive(true);
        window.Init();
        window.transform.SetAsLastSibling();
        window.OnOpen();
        window.StartCoroutine(window.EnterAnim((ui, callBack, args) => callBack?.Invoke(ui, args), callback, objs));
        return window;
    }

    public static void CloseUIWindow(UIWindowBase window, bool isPlayAnim = true, UICallBack callback = null, params object[] objs)
    {
        if (window == null) return;
        UIAnimCallBack done = (ui, callBack, args) =>
        {
            ui.OnClose();
            ui.gameObject.SetActive(false);
            callBack?.Invoke(ui, args);
        };
        if (isPlayAnim && window.gameObject.activeInHierarchy) window.StartCoroutine(window.ExitAnim(done, callback, objs));
        else done(window, callback, objs);
    }

    public static void CloseUIWindow<T>() where T : UIWindowBase => CloseUIWindow(Find(typeof(T), true));

    public static void DestroyUI(UIWindowBase window)
    {
        if (window == null) return;
        s_Dying.RemoveWhere(w => w == null);
        s_Dying.Add(window);
        UnityEngine.Object.Destroy(window.gameObject);
    }
}
