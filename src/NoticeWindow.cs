/*
 * Displays one notice. ShowNoticeWindow opens the window and, once it is open, stores the notice
 * id and fills its name and content. On close, if DontTipToggle is on, the id is written to
 * PlayerPrefs with the value 1. The window is then closed and destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoticeWindow : UIWindowBase
{
    private static NoticeWindow m_Instance;
    /// <summary>
    /// Filled by ShowNoticeWindow's callback and used as the PlayerPrefs key when the window
    /// closes.
    /// </summary>
    private string NoticeId = "";
    
    public static NoticeWindow Instance
    {
        get
        {
            return m_Instance;
        }
    }

    private void Awake()
    {
        m_Instance = this;
    }

    void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs) 
        {
            UIManager.DestroyUI(this);
        });
    }

    private void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    private void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }

    public static void ShowNoticeWindow(string id, string name, string content)
    {
        UIManager.OpenUIWindow("NoticeWindow", new UICallBack((UIWindowBase a, object[] b) =>
        {
            m_Instance.NoticeId = id;
            m_Instance.GetText("NameText").text = name;
            m_Instance.GetText("ContentText").text = content;
        }));       
    }

    public override void OnOpen()
    {
        InitEvent();
        GetText("Label").text = GameManager.GetLanguageByString("Notice_0");
    }

    private void InitEvent()
    {
        AddOnClickListener("CloseBtn", OnClickCloseBtn);
    }

    private void OnClickCloseBtn(InputUIOnClickEvent e)
    {
        bool flag = GetToggle("DontTipToggle").isOn;
        if (flag)
        {
            // Saving at once writes the flag to disk now instead of waiting for the application to
            // quit normally.
            PlayerPrefs.SetInt(NoticeId, 1);
            PlayerPrefs.Save();
        }
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs)
        {
            UIManager.DestroyUI(this);
        });
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // Starts the base animation as a separate coroutine and returns after one frame, so the
        // caller does not wait for the animation to finish.
        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }
}
