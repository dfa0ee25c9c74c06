// Stand-in for the framework's application statuses: ApplicationStatusManager enters a status;
// a status opens its windows with OpenUI, and leaving it (when asked) closes them.
// ApplicationManager is the component in scene Main that enters the first status on start.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FrameWork
{
    public abstract class IApplicationStatus
    {
        readonly List<UIWindowBase> m_uiList = new List<UIWindowBase>();

        public virtual void OnEnterStatus() { }
        public virtual void OnExitStatus() { }

        public T OpenUI<T>() where T : UIWindowBase
        {
            T ui = UIManager.OpenUIWindow<T>();
            if (!m_uiList.Contains(ui)) m_uiList.Add(ui);
            return ui;
        }

        public void CloseAllUI()
        {
            foreach (UIWindowBase ui in m_uiList)
                if (ui != null) UIManager.CloseUIWindow(ui, false);
            m_uiList.Clear();
        }
    }
}

public static class ApplicationStatusManager
{
    static readonly Dictionary<Type, FrameWork.IApplicationStatus> s_Statuses = new Dictionary<Type, FrameWork.IApplicationStatus>();
    public static FrameWork.IApplicationStatus s_currentAppStatus;

    public static void EnterStatus<T>(bool isCloseUI = true) where T : FrameWork.IApplicationStatus, new() => EnterStatus(typeof(T), isCloseUI);

    public static void EnterStatus(Type type, bool isCloseUI = true)
    {
        if (s_currentAppStatus != null)
        {
            if (isCloseUI) s_currentAppStatus.CloseAllUI();
            s_currentAppStatus.OnExitStatus();
        }
        if (!s_Statuses.TryGetValue(type, out var status)) s_Statuses[type] = status = (FrameWork.IApplicationStatus)Activator.CreateInstance(type);
        s_currentAppStatus = status;
        status.OnEnterStatus();
    }
}

public class ApplicationManager : MonoBehaviour
{
    /// <summary>The first status, by class name.</summary>
    public string m_Status = "LoginStatus";

    void Start()
    {
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type type = assembly.GetType(m_Status);
            if (type == null) continue;
            ApplicationStatusManager.EnterStatus(type);
            return;
        }
        Debug.LogError("no status " + m_Status);
    }
}
