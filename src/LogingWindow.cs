/*
 * A single loading window. Awake records the instance, ShowLoging opens a window only when none is
 * recorded, and HideLoging closes and destroys it and clears the instance. While enabled, a
 * CloseWindow global event also closes and destroys it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LogingWindow : UIWindowBase
{
    /// <summary>
    /// 单例
    /// </summary>
    public static LogingWindow Instance { get; private set; }

    private void Awake() { Instance = this;}
  
    //关闭窗口
    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, (UI, objs) => { UIManager.DestroyUI(this); });
    }
    
    private void OnEnable()
    {
        //添加关闭ui事件
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    private void OnDisable()
    {
        //移除关闭ui事件
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }

    public static void ShowLoging()
    {
        if (Instance == null)
        {
            UIManager.OpenUIWindow("LogingWindow", (a, b) => { });
        }
    }

    public static void HideLoging()
    {
        if (Instance)
        {
            UIManager.CloseUIWindow(Instance, true, (UI, objs) => { UIManager.DestroyUI(UI); });
            // The instance is cleared at once rather than in the close callback, so ShowLoging can
            // open a new window right away.
            Instance = null;
        }
    }
}
