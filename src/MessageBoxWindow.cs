/*
 * Shows a confirm/cancel dialog. Either static ShowMessagePage overload opens the window and, once
 * it is open, fills the message, the confirm label, the background and the optional callbacks on
 * the registered instance. Pressing a button runs its stored callback with its stored parameters,
 * then clears both callbacks and closes and destroys the window. The background sprite depends on
 * whether the login window is active, and one exact message text also reveals an extra object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxWindow : UIWindowBase
{
    [SerializeField]
    private GameObject TouXiang;

    private static MessageBoxWindow m_Instance;

    public Sprite[] BgArray;

    /// <summary>
    /// Shared shape of both button callbacks; the object array given at show time is passed back to
    /// it unchanged.
    /// </summary>
    public delegate void ButtonDelegate(object[] param);
    private ButtonDelegate onClickSureBtn;
    private object[] sureMethodParam;

    private ButtonDelegate onClickCancelBtn;
    private object[] CancelMethodParam;

    public static MessageBoxWindow Instance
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
    }

    private void OnClickCancelBtn(InputUIOnClickEvent inputEvent)
    {
        if (onClickCancelBtn != null)
        {
            onClickCancelBtn(CancelMethodParam);
        }
        // The callback runs before the close begins, so it still sees the window alive, and the
        // close happens even when no callback was stored.
        OnClickCloseBtn(new InputUIOnClickEvent());
    }

    private void OnClickSureBtn(InputUIOnClickEvent inputEvent)
    {
        if(onClickSureBtn != null)
        {
            onClickSureBtn(sureMethodParam);
        }
        OnClickCloseBtn(new InputUIOnClickEvent());
    }


    private void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        // Only the delegates are cleared here; the stored parameter arrays are left as they are.
        onClickSureBtn = null;
        onClickCancelBtn = null;
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs)
        {
            UIManager.DestroyUI(this);
        });
    }

    /// <summary>
    /// Needs LoginWindow.Instance to be set and BgArray to hold at least two sprites: index 0 is
    /// used while the login window is active, index 1 otherwise. A null sureMethod or cancelMethod
    /// leaves that field untouched, so if nothing was stored the button only closes the dialog.
    /// </summary>
    public static void ShowMessagePage(string messageInfo, ButtonDelegate sureMethod, ButtonDelegate cancelMethod = null, object[] sureParam = null, object[] cancelParam = null)
    {
        UIManager.OpenUIWindow("MessageBoxWindow", new UICallBack((UIWindowBase a, object[] b) =>
        {
            Instance.GetText("ContentText").text = messageInfo;
            //把确认按钮的文本改为“确认”，重置
            Instance.GetText("SureText").text = GameManager.GetLanguageByString("DanShow_0");
            // This is an exact string comparison, so any other wording, including a translated
            // one, leaves TouXiang as it is.
            if (messageInfo.Equals("确定要投降?"))
            {
                Instance.TouXiang.SetActive(true);
            }
            if (LoginWindow.Instance.gameObject.activeSelf)
            {
                Instance.GetImage("bgImage").sprite = Instance.BgArray[0];
            }
            else
            {
                Instance.GetImage("bgImage").sprite = Instance.BgArray[1];
            }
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

    //另外传入确认按钮文字
    public static void ShowMessagePage(string messageInfo, string sureText, ButtonDelegate sureMethod, ButtonDelegate cancelMethod = null, object[] sureParam = null, object[] cancelParam = null)
    {
        // Same flow as the first overload, except that the confirm label takes sureText as given
        // instead of the localized default.
        UIManager.OpenUIWindow("MessageBoxWindow", new UICallBack((UIWindowBase a, object[] b) =>
        {
            Instance.GetText("ContentText").text = messageInfo;
            //确认按钮文字赋值
            Instance.GetText("SureText").text = sureText;
            if (messageInfo.Equals("确定要投降?"))
            {
                Instance.TouXiang.SetActive(true);
            }
            if (LoginWindow.Instance.gameObject.activeSelf)
            {
                Instance.GetImage("bgImage").sprite = Instance.BgArray[0];
            }
            else
            {
                Instance.GetImage("bgImage").sprite = Instance.BgArray[1];
            }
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
