/*
 * Runs the sign-in window. On open it wires the close and cumulative buttons, builds one item per
 * sign-in table row under Content, and draws the cumulative reward box. The box can be claimed
 * only when signDay is 30 and TodaySignIn is 0; clicking it then sends action 10121.
 * RefreshOneSignInItem re-initialises the item for the current signDay and redraws the box. While
 * enabled, the window also closes and destroys itself on the global CloseWindow event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SignInWindow : UIWindowBase
{
    public static SignInWindow Instance;
    void Awake()
    {
        Instance = this;
    }

    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs)
        {
            UIManager.DestroyUI(this);
        });
    }

    private void OnEnable()
    {
        // The listener is subscribed only while the window is enabled, so a disabled window
        // ignores CloseWindow.
        GlobalEvent.AddEvent((UIEventType.CloseWindow), Close2Window);
    }

    private void OnDisable()
    {
        GlobalEvent.RemoveEvent((UIEventType.CloseWindow), Close2Window);
    }

    /// <summary>
    /// Filled in table order by InitSignInItems, and RefreshOneSignInItem indexes it by that same
    /// order.
    /// </summary>
    List<SignInItem> SignInList = new List<SignInItem>();

    public override void OnOpen()
    {
        AddOnClickListener("CloseBtn", OnCloseBtnClick);
        AddOnClickListener("CumulativeSignIn", OnCumulativeSignInClick);
        InitSignInItems();
        RefreshBox();
        GetText("Title").text = GameManager.GetLanguageByString("SignIn_0");
        GetText("CumulativeSignInText").text = GameManager.GetLanguageByString("SignIn_1");
    }
    void RefreshBox()
    {
        // When the reward can be claimed, the icon is lit, the gray material is removed and the
        // highlight is shown. Otherwise the gray material marks the box unavailable.
        if (SignInManager.GetInstance().signDay == 30 && SignInManager.GetInstance().TodaySignIn == 0)//领取奖励
        {
            GetImage("Icon").sprite = ResManager.GetItemAtlas().GetSprite("LIHE022");
            GetImage("CumulativeSignIn").material = null;
            GetGameObject("Shan").SetActive(true);
        }
        else
        {
            GetImage("Icon").sprite = ResManager.GetItemAtlas().GetSprite("LIHE02");
            GetImage("CumulativeSignIn").material = ResManager.GetUIGray();
            GetGameObject("Shan").SetActive(false);
        }
        GetText("SignInDayText").text = string.Format(GameManager.GetLanguageByString("SignIn_2"), SignInManager.GetInstance().signDay);
    }

    void OnCloseBtnClick(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs)
        {
            UIManager.DestroyUI(this);
        });
    }

    void OnCumulativeSignInClick(InputUIOnClickEvent inputEvent)
    {
        if (SignInManager.GetInstance().signDay == 30 && SignInManager.GetInstance().TodaySignIn == 0)//领取奖励
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary["actionId"] = 10121;
            NetworkManager.SendMessage(dictionary);
        }
    }

    void InitSignInItems()
    {
        foreach (KeyValuePair<string, SignInTableGenerate> value in DataGenerateManager<SignInTableGenerate>.GetAllData())
        {
            var go = GameObjectManager.CreateGameObject(GetGameObject("SigninItem"), GetGameObject("Content"));
            go.GetComponent<RectTransform>().localScale = Vector3.one;
            go.GetComponent<SignInItem>().InitSignInItem(value.Value);
            SignInList.Add(go.GetComponent<SignInItem>());
        }
    }
    public void RefreshOneSignInItem()
    {
        int count = 0;
        foreach (KeyValuePair<string, SignInTableGenerate> value in DataGenerateManager<SignInTableGenerate>.GetAllData())
        {
            // Walks the table in the same order as InitSignInItems, so count equals the item's
            // list index. For example, if key "5" is the fifth row and signDay is 5, the item at
            // index 4 is refreshed. Every key must parse as an int.
            if (int.Parse(value.Value.m_key) == SignInManager.GetInstance().signDay)
            {
                SignInList[count].InitSignInItem(value.Value);
                break;
            }
            count++;
        }
        RefreshBox();
    }
    public void BtnDown(RectTransform tf)
    {
        tf.localScale = Vector3.one * 0.9f;
    }
    public void BtnUp(RectTransform tf)
    {
        tf.localScale = Vector3.one;
    }
}
