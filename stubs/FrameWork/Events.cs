// Stand-in for the framework's events: GlobalEvent (keyed by enum or string) and InputManager,
// which hands each input event (a UI click, a network message, a connect status) to the listeners
// of its class.
using System;
using System.Collections.Generic;

public delegate void EventHandle(params object[] args);
public delegate void InputEventHandle<T>(T inputEvent);
public delegate void InputAllEventHandle(string eventKey, IInputEventBase inputEvent);

public static class GlobalEvent
{
    static readonly Dictionary<object, List<EventHandle>> s_Events = new Dictionary<object, List<EventHandle>>();

    static void Add(object key, EventHandle handle)
    {
        if (!s_Events.TryGetValue(key, out List<EventHandle> list)) s_Events[key] = list = new List<EventHandle>();
        list.Add(handle);
    }
    static void Remove(object key, EventHandle handle)
    {
        if (s_Events.TryGetValue(key, out List<EventHandle> list)) list.Remove(handle);
    }
    static void Dispatch(object key, object[] args)
    {
        if (!s_Events.TryGetValue(key, out List<EventHandle> list)) return;
        foreach (EventHandle h in list.ToArray()) h(args);
    }

    public static void AddEvent(Enum type, EventHandle handle) => Add(type, handle);
    public static void AddEvent(string type, EventHandle handle) => Add(type, handle);
    public static void RemoveEvent(Enum type, EventHandle handle) => Remove(type, handle);
    public static void RemoveEvent(string type, EventHandle handle) => Remove(type, handle);
    public static void DispatchEvent(Enum type, params object[] args) => Dispatch(type, args);
    public static void DispatchEvent(string type, params object[] args) => Dispatch(type, args);
}

public interface IInputEventBase
{
    string EventKey { get; }
}

public class InputUIOnClickEvent : IInputEventBase
{
    public string m_name;
    public string m_pram;
    public InputUIOnClickEvent() { }
    public InputUIOnClickEvent(string name, string pram) { m_name = name; m_pram = pram; }
    public string EventKey => m_name + "." + m_pram;
}

public class InputNetworkMessageEvent : IInputEventBase
{
    /// <summary>The message's actionId.</summary>
    public string m_MessgaeType;
    /// <summary>The whole message as it came.</summary>
    public Dictionary<string, object> Data;
    public string EventKey => m_MessgaeType;
}

public enum NetworkState
{
    Connecting,
    Connected,
    ConnectBreak,
    FaildToConnect,
}

public class InputNetworkConnectStatusEvent : IInputEventBase
{
    public NetworkState m_status;
    public string EventKey => m_status.ToString();
}

public static class InputManager
{
    static readonly Dictionary<string, List<InputAllEventHandle>> s_All = new Dictionary<string, List<InputAllEventHandle>>();

    /// <summary>Listens to every event of the class of that name, whatever its key.</summary>
    public static void AddAllEventListener(string eventName, InputAllEventHandle handle)
    {
        if (!s_All.TryGetValue(eventName, out var list)) s_All[eventName] = list = new List<InputAllEventHandle>();
        list.Add(handle);
    }

    public static void Dispatch(IInputEventBase e)
    {
        if (!s_All.TryGetValue(e.GetType().Name, out var list)) return;
        foreach (InputAllEventHandle h in list.ToArray()) h(e.EventKey, e);
    }
}
