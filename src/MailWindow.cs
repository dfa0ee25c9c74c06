/*
 * Runs the mail window. It lists every mail from MailDataManager as a MailItem row, and a clicked
 * row fills the detail panel through ShowMailInfo. That call also stores the current mail and row
 * for ReceiveAward and ReadMail. Claim, get-all and delete-all buttons only send server requests.
 * The follow-up methods reload data from MailDataManager and remove rows from both the manager and
 * the list, so the view and the data stay in step.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MailWindow : UIWindowBase
{
    public static bool InitMailBool = true; 

    public static MailWindow Instance
    {
        get { return m_Instance; }
    }
    void Awake()
    {
        // Instance points to the most recently awakened window, and ShowMailWindow's callback
        // relies on it.
        m_Instance = this;
    }

    private static MailWindow m_Instance;
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // The base animation runs as its own coroutine, so this one ends after a single
        // end-of-frame wait without waiting for the animation.
        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }
    MailItemData CurMailItemData;

    MailItem CurMailItem;
    /// <summary>
    /// 监听窗口关闭事件想要关闭窗口
    /// </summary>
    /// <param name="args"></param>
    void Close2Window(params System.Object[] args)
    {
        UIManager.CloseUIWindow(this, true, (UI, objs) =>
        {
            UIManager.DestroyUI(this);
        });
    }
    /// <summary>
    /// The handler is added on enable and removed on disable, so only an enabled window reacts to
    /// CloseWindow, and re-enabling does not register it twice.
    /// </summary>
    private void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    private void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }


    public static void ShowMailWindow()
    {
        // Init runs again in the open callback; because Init clears the list before building it, a
        // second run only rebuilds the same rows.
        UIManager.OpenUIWindow("MailWindow", (a, b) =>
        {
            m_Instance.Init();
        });
    }

    public override void OnOpen()
    {
        InitEvent();

        // The list is built before the labels are filled with localized text.
        Init();

        #region Local
        GetText("MTitle").text = GameManager.GetLanguageByString("Mail_0");
        GetText("GetAllText").text = GameManager.GetLanguageByString("Mail_1");
        GetText("CloseAllText").text = GameManager.GetLanguageByString("Mail_2");
        GetText("MInfoText").text = GameManager.GetLanguageByString("Mail_3");
        GetText("GetMailText").text = GameManager.GetLanguageByString("Mail_4");
        #endregion


    }
    private void InitEvent()
    {
        AddOnClickListener("GetMailBtn", OnClickGetMailBtn);

        AddOnClickListener("CloseMailInfoBodyBtn", OnClickCloseMailInfoBodyBtn);

        AddOnClickListener("GetAllBtn", OnClickGetAllBtn);

        AddOnClickListener("CloseAllBtn", OnClickCloseAllBtn);

        AddOnClickListener("CloseBtn", (InputUIOnClickEvent e) =>
        {
            UIManager.CloseUIWindow(this, true, (UI, objs) =>
            {
                UIManager.DestroyUI(this);
            });
        });
    }
    #region PublicFun
    public void Init()
    {
        // Old rows are destroyed first so that repeated calls do not duplicate mails.
        foreach (Transform item in GetRectTransform("Content"))
        {
            Object.Destroy(item.gameObject);
        }
       
        foreach (var item in MailDataManager.GetInstance().GetAll())
        {
            // Each entry clones the MailItemOriginal template under Content, named by its key,
            // with its scale reset to one.
            GameObject go = GameObject.Instantiate(GetGameObject("MailItemOriginal"), GetRectTransform("Content"));
            go.name = item.Key;
            go.GetComponent<RectTransform>().localScale = Vector3.one;
            go.GetComponent<MailItem>().Init(item.Value);
        }
    }
    DateTime GetDateTime(string time)
    {
         // This is the same conversion MailItem uses: the first ten characters are read as seconds
         // since 1970 and then shown in local time.
         time = time.Substring(0, 10);
        double timestamp = Convert.ToInt64(time);
        DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        dtStart = dtStart.AddSeconds(timestamp).ToLocalTime();
        return dtStart;
    }

    public void ShowMailInfo(MailItemData data,MailItem mailItem)
    {
        // These are kept for ReadMail, ReceiveAward and the claim button, which all act on the
        // mail last shown.
        CurMailItemData = data;
        CurMailItem = mailItem;
        GetText("Title").text = data.emailName;
        GetText("MailContent").text = data.emailContent;
        DateTime time = GetDateTime(data.time.ToString());
        GetText("Time").text = time.Year+"-"+time.Month+"-"+time.Day;
        // Attachment rows from the previously shown mail are cleared before this mail's items are
        // added as id and count pairs.
        foreach (Transform item in GetRectTransform("ItemContent"))
        {
            Object.Destroy(item.gameObject);
        }
        foreach (var item in data.items)
        {
            GameObject go = GameObject.Instantiate(GetGameObject("ItemOriginal"), GetRectTransform("ItemContent"));
            go.name = item.Key;
            go.GetComponent<RectTransform>().localScale = Vector3.one;
            go.GetComponent<MailItemInfo>().Init(item.Key,item.Value);
        }
        // status tracks the attachment claim, while readStatus tracks reading; the button label
        // says claim attachment while status is UnRead and claimed otherwise.
        if (data.status.Equals(MailStatus.UnRead))
        {
            GetRectTransform("GetMailBtn").Find("GetMailText").GetComponent<Text>().text = "领取附件";
        }
        else
        {
            GetRectTransform("GetMailBtn").Find("GetMailText").GetComponent<Text>().text = "已领取";
        }
        // Mail with no attachments hides the claim button entirely.
        if (data.items.Count==0)
        {
            GetRectTransform("GetMailBtn").gameObject.SetActive(false);
        }
        else
        {
            GetRectTransform("GetMailBtn").gameObject.SetActive(true);
        }
        GetGameObject("MailInfoBody").SetActive(true);
    }
    public void ReadMail()
    {
        // The stored data is replaced with the manager's current copy for the same emailId.
        CurMailItemData = MailDataManager.GetInstance().GetItem(CurMailItemData.emailId);
    }

    public void ReceiveAward()
    {
        CurMailItemData = MailDataManager.GetInstance().GetItem(CurMailItemData.emailId);
        // Unity's check is false once the row has been destroyed, so the manager entry and the row
        // are removed only while the row still exists.
        if (CurMailItem)
        {
            MailDataManager.GetInstance().RemoveItem(CurMailItemData.emailId);
            Object.Destroy(CurMailItem.gameObject);
        }
        GetGameObject("MailInfoBody").SetActive(false);
        // The panel is hidden, but the label is still set so it reads claimed if the panel is
        // opened again.
        GetRectTransform("GetMailBtn").Find("GetMailText").GetComponent<Text>().text = "已领取";
    }

    /// <summary>
    /// This removes mails that are read and carry no attachments, from both MailDataManager and the
    /// list.
    /// </summary>
    public void RemoveAlreadyReadMailItem()
    {
        foreach (RectTransform item in GetRectTransform("Content"))
        {
            MailItem mailItem = item.GetComponent<MailItem>();
            if (mailItem.mailItemData.readStatus.Equals(MailStatus.Read) && mailItem.mailItemData.items.Count==0)
            {
                MailDataManager.GetInstance().RemoveItem(mailItem.mailItemData.emailId);
                Object.Destroy(item.gameObject);
            }

        }
    }
    /// <summary>
    /// This removes mails that are read and whose attachments are claimed, in the same two places.
    /// </summary>
    public void RemoveAlreadyGetMailItem()
    {
        foreach (RectTransform item in GetRectTransform("Content"))
        {
            MailItem mailItem = item.GetComponent<MailItem>();
            if (mailItem.mailItemData.readStatus.Equals(MailStatus.Read) && mailItem.mailItemData.status.Equals(MailStatus.Read))
            {
                MailDataManager.GetInstance().RemoveItem(mailItem.mailItemData.emailId);
                Object.Destroy(item.gameObject);
            }

        }
    }
    #endregion

    #region 提示：编写OnClick方法
    #region
    /// <summary>
    /// 领取邮件按钮
    /// </summary>
    /// <param name="inputEvent"></param>
    private void OnClickGetMailBtn(InputUIOnClickEvent inputEvent)
    {
        // The claim request 10095 is sent only while the attachment is unclaimed; otherwise the
        // click does nothing.
        if (CurMailItemData.status.Equals(MailStatus.UnRead))
        {
            NetworkManager.SendMessage(new Dictionary<string, object>()
            {
                { "actionId", 10095 },
                { "emailId", CurMailItemData.emailId}
            });
        }
    }

    private void OnClickCloseMailInfoBodyBtn(InputUIOnClickEvent inputEvent)
    {
        GetGameObject("MailInfoBody").SetActive(false);
    }

    private void OnClickCloseAllBtn(InputUIOnClickEvent inputEvent)
    {
        Debug.Log("一键删除");
        // Request 10103 carries no mail id, and no rows are removed here.
        NetworkManager.SendMessage(new Dictionary<string, object>()
            {
                { "actionId",10103},              
            });
    }

    private void OnClickGetAllBtn(InputUIOnClickEvent inputEvent)
    {
        // Request 10099 carries no mail id and changes nothing locally.
        NetworkManager.SendMessage(new Dictionary<string, object>()
        {
              { "actionId", 10099 },
        });
    }
    #endregion
    #endregion
}
