/*
 * Shows a friend's profile card (name, trophies, level, head icon and frame, rank icon and name,
 * online status) and offers to compare with that friend or remove them. ShowFriendInfo opens the
 * window and, once it is open, fills it through the instance stored in Awake. InitUI keeps the
 * friend's uuid for the remove button, while compare reads the current friend from FriendManager.
 * Each action closes and destroys the window, and the global CloseWindow event does the same.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 这个类用于好友信息界面ui逻辑
/// </summary>
public class FriendInfoWindow : UIWindowBase
{
    public Image headIcon;
    public Image headFrame;
    public Text nameText;
    public Text Num;
    public Image TitleIcon;
    public Text TitleName;
    public Text OnLineTimeText;
    public Text Lv_Text;
    /// <summary>
    /// Saved by InitUI and passed to RemoveFriendWindow when the remove button is clicked.
    /// </summary>
    private long uuid;
    private static FriendInfoWindow m_Instance;
    public static FriendInfoWindow Instance
    {
        get
        {
            return m_Instance;
        }
    }

    #region 对象初始化
    /// <summary>
    /// 建造时候初始化给实例
    /// </summary>
	private void Awake()
    {
        m_Instance = this;
    }
    #endregion
    #region UI界面事件管理
    /// <summary>
    /// 关闭当前整个UI的事件
    /// </summary>
    /// <param name="args"></param>
    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, (UIWindowBase uiWindowBase, object[] args2) =>
        {
            UIManager.DestroyUI(this);
        });
    }
    /// <summary>
    /// 事件开始监听
    /// </summary>
    private void OnEnable()
    {
        // Listens for CloseWindow only while the window is enabled; OnDisable removes the
        // listener.
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }
    /// <summary>
    /// 事件监听结束
    /// </summary>
    private void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }
    #endregion
    #region UI界面初始化监听
    /// <summary>
    /// 开启UI界面調用
    /// </summary>
    public override void OnOpen()
    {
        InitEvent();

        GetText("CompareText").text = GameManager.GetLanguageByString("FriendInfo_0");
        GetText("RemoveText").text = GameManager.GetLanguageByString("FriendInfo_1");
        GetText("Title").text = GameManager.GetLanguageByString("FriendInfo_2");
    }
    #endregion
    #region 事件点击
    private void InitEvent()
    {
        AddOnClickListener("CompareBtn", OnCompareBtnClick);
        AddOnClickListener("RemoveFriendBtn", OnRemoveFriendBtnClick);
        AddOnClickListener("BackFriendInfoBtn", (evt) =>
        {
            UIManager.CloseUIWindow(this, true, (UIWindowBase uiWindowBase, object[] args2) =>
            {
                UIManager.DestroyUI(this);
            });
        });
    }

    /// <summary>
    /// 对比按钮
    /// </summary>
    /// <param name="e"></param>
    private void OnCompareBtnClick(InputUIOnClickEvent e)
    {
        // The compare request is sent only when FriendManager has a current friend, and it uses
        // that entry's uuid rather than the uuid field. The window closes in either case.
        if (FriendManager.GetInstance().curFriendItemData != null)
        {
            NetworkManager.SendMessage(new Dictionary<string, object>
            {
                {"actionId", "10051" },
                {"state", 7 },
                {"targetId",FriendManager.GetInstance().curFriendItemData.uuid }
            });
        }
        UIManager.CloseUIWindow(this, true, (UIWindowBase uiWindowBase, object[] args2) =>
        {
            UIManager.DestroyUI(this);
        });
    }

    /// <summary>
    /// 删除好友按钮
    /// </summary>
    /// <param name="e"></param>
    private void OnRemoveFriendBtnClick(InputUIOnClickEvent e)
    {
        // Opens the removal confirmation for the uuid stored by InitUI, then closes this card.
        RemoveFriendWindow.ShowRemoveFriend(uuid);
        UIManager.CloseUIWindow(this, true, (UIWindowBase uiWindowBase, object[] args2) =>
        {
            UIManager.DestroyUI(this);
        });
    }
    #endregion

    /// <summary>
    /// UI数据展示
    /// </summary>
    /// <param name="data"></param>
    public void InitUI(FriendItemData data)
    {
        uuid = data.uuid;
        nameText.text = data.name;
        Num.text = data.trophyCount.ToString();
        // Overwritten further down by the localized rank-stage name.
        TitleName.text = data.titleName;
        Lv_Text.text = "Lv." + data.level;
        // headURL and headKuangID are table keys: each looks up a table row whose m_Icon names the
        // sprite.
        HeadTableGenerate headTableGenerate = DataGenerateManager<HeadTableGenerate>.GetData(data.headURL);
        headIcon.sprite = ResManager.GetHeadIconAtlas().GetSprite(headTableGenerate.m_Icon);
        ItemTableGenerate itemTableGenerate = DataGenerateManager<ItemTableGenerate>.GetData(data.headKuangID);
        headFrame.sprite = ResManager.GetSpecAtlas().GetSprite(itemTableGenerate.m_Icon);

        // Every stage except 1 is folded onto icon numbers by integer halving plus one: 2 and 3
        // give 2, and 4 and 5 give 3. Stage 1 stays 1.
        int danStage = int.Parse(data.stage);
        if (danStage != 1)
        {
            danStage = danStage / 2 + 1;
        }
        TitleIcon.sprite = ResManager.GetDanIconAtlas().GetSprite("Login_DanIcon_" + danStage);
        // The rank name table is keyed by stage and stage level joined with an underscore, for
        // example "3_2".
        RankStageGenerate rankStageGenerate = DataGenerateManager<RankStageGenerate>.GetData(data.stage + "_" + data.stageLevel);
        TitleName.text = GameManager.GetLanguageByString(rankStageGenerate.m_NameID);

        // Zero or a negative online time shows a fixed language string; any positive value is
        // formatted by Utils as minutes.
        if (data.onLineTime <= 0 )
        {
            OnLineTimeText.text = GameManager.GetLanguageByString("AddFriend_2");
        }
        else
        {
            OnLineTimeText.text = Utils.GetStringByMinutes(data.onLineTime);
        }
    }

    #region 打开界面

    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="data"></param>
    public static void ShowFriendInfo(FriendItemData data)
    {
        UIManager.OpenUIWindow("FriendInfoWindow", (a, b) => {
            // Runs after the window opens, when Awake has set Instance, so InitUI fills the new
            // window.
            Instance.InitUI(data);
        });
    }
    #endregion

    #region 播放动画
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }


    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }
    #endregion
}
