/*
 * Shows a two-button dialog with a title. The static ShowMessagePage opens it and, once open, sets
 * the title and message and stores optional confirm and cancel callbacks on the instance. Either
 * button runs its callback with the stored parameters, then clears both callbacks and closes and
 * destroys the window. Unlike MessageBoxWindow, the confirm label is set once in Start to a fixed
 * localized string.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageHintWindow : UIWindowBase
{

    private static MessageHintWindow m_Instance;
    public delegate void ButtonDelegate(object[] param);
    private ButtonDelegate onClickSureBtn;
    private object[] sureMethodParam;
    private ButtonDelegate onClickCancelBtn;
    private object[] CancelMethodParam;
    public GameObject closeBtn;

    public static MessageHintWindow Instance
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

    private void Start()
    {
        AddOnClickListener("SureBtn", OnClickSureBtn);
        AddOnClickListener("CancelBtn", OnClickCancelBtn);
        // Set here rather than per call, so every dialog of this type shows the same confirm text.
        GetText("SureText").text = GameManager.GetLanguageByString("DanShow_0");
    }

    private void OnClickCancelBtn(InputUIOnClickEvent inputEvent)
    {
        if (onClickCancelBtn != null)
        {
            onClickCancelBtn(CancelMethodParam);
        }
        // Runs after the callback, so the window closes whether or not a callback was stored.
        OnClickCloseBtn(new InputUIOnClickEvent());
    }

    private void OnClickSureBtn(InputUIOnClickEvent inputEvent)
    {
        if (onClickSureBtn != null)
        {
            onClickSureBtn(sureMethodParam);
        }
        OnClickCloseBtn(new InputUIOnClickEvent());
    }


    private void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        onClickSureBtn = null;
        onClickCancelBtn = null;
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs)
        {
            UIManager.DestroyUI(this);
        });
    }

    /// <summary>
    /// A null callback leaves its stored field untouched, and parameters are stored only together
    /// with a non-null callback.
    /// </summary>
    public static void ShowMessagePage(string messageTitle, string messageInfo, ButtonDelegate sureMethod, ButtonDelegate cancelMethod = null, object[] sureParam = null, object[] cancelParam = null)
    {
        UIManager.OpenUIWindow("MessageHintWindow", new UICallBack((UIWindowBase a, object[] b) =>
        {
            Instance.GetText("Title").text = messageTitle;
            Instance.GetText("ContentText").text = messageInfo;
            if (sureMethod != null)
            {

                Instance.onClickSureBtn = sureMethod;
                Instance.sureMethodParam = sureParam;
            }
            if (cancelMethod != null)
            {
                Instance.onClickCancelBtn = cancelMethod;
                Instance.CancelMethodParam = cancelParam;
            }
        }));
    }
}
