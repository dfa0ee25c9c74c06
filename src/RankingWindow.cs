/*
 * Shows the leaderboard. On open it clones a row template under the scroll content for each entry
 * already in RankManager.RankItems, fills the pinned self row and sets localized texts. Scrolling
 * to the bottom requests the next page, and AddRankItems appends the batch that comes back.
 * Clicking a row opens a tip panel, whose add-friend button sends the uuid that row stored in
 * RankManager. The window closes and destroys itself on its close button or on the global
 * CloseWindow event.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RankingWindow : UIWindowBase
{
    public RankItem selfRankInfo;
    
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened window.
    /// </summary>
    public static RankingWindow Instance;

    /// <summary>
    /// Holds the rankOrder of the last row for which a page was requested. It starts at 0 and stops
    /// repeated requests while the scroll stays near the bottom.
    /// </summary>
    private int requestedStart;
    
    private void Awake()
    {
        Instance = this;
    }

    
    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true,
            delegate(UIWindowBase UI, object[] objs) { UIManager.DestroyUI(this); });
    }

    private void OnEnable()
    {
        // The handler is subscribed only while the window is enabled. OnDisable removes it, so a
        // disabled window does not react to the event.
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    private void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }
    
    public override void OnOpen()
    {
        AddOnClickListener("CloseBtn", OnClickCloseBtn);
        // BgBtn and CancelBtn both only hide the tip panel.
        AddOnClickListener("BgBtn", OnClickCloseRankTipsBtn);
        AddOnClickListener("AddFriendBtn", OnClickAddFriendBtn);
        AddOnClickListener("CancelBtn", OnClickCloseRankTipsBtn);
        // A vertical normalized position near 0 means the list has reached the bottom. The next
        // page is then requested starting from the rankOrder of the last loaded row, only once for
        // that row, as the position changes on several frames near the bottom. New rows come back
        // through AddRankItems.
        GetGameObject("ScrollView").GetComponent<ScrollRect>().onValueChanged.AddListener(delegate(Vector2 vector2)
        {
            List<RankItemData> items = RankManager.GetInstance().RankItems;
            if (vector2.y < 0.001f && items.Count > 0 && items[items.Count - 1].rankOrder != requestedStart)
            {
                requestedStart = items[items.Count - 1].rankOrder;
                NetworkManager.SendMessage(new Dictionary<string, object>
                {
                    {"actionId",10009},{"start",requestedStart}
                });
            }
        });
        // Rows are built from whatever RankManager already holds; nothing is requested from the
        // server here.
        InitRankItems();
        InitSelfRankInfo();
        GetText("Title").text = GameManager.GetLanguageByString("Ranking_0");
        GetText("AddFriendText").text = GameManager.GetLanguageByString("Ranking_1");
        GetText("CancelText").text = GameManager.GetLanguageByString("Ranking_2");
    }

    private void OnClickAddFriendBtn(InputUIOnClickEvent inputEvent)
    {
        // Sends the uuid stored by the most recently clicked RankItem, then hides the tip panel.
        NetworkManager.SendMessage(new Dictionary<string, object>
        {
            {"actionId",10015},{"playerId",RankManager.GetInstance().clickUUid}
        });
        GetGameObject("RankTips").SetActive(false);
    }
    
    private void OnClickCloseRankTipsBtn(InputUIOnClickEvent inputEvent)
    {
        GetGameObject("RankTips").SetActive(false);
    }

    public void ShowRankTips(Vector2 position)
    {
        GetGameObject("RankTips").gameObject.SetActive(true);
        // The Vector2 becomes a Vector3 with z set to 0 when it is assigned as a world position.
        GetGameObject("ImageObj").transform.position = position;
    }
    
    private void InitRankItems()
    {
        for (int i = 0; i < RankManager.GetInstance().RankItems.Count; i++)
        {
            // Each row is a clone of the RankItem template parented to Content. Its scale is
            // forced to one after cloning.
            GameObject rankItemGo =
                GameObjectManager.CreateGameObject(GetGameObject("RankItem"), GetGameObject("Content"));
            rankItemGo.GetComponent<RectTransform>().localScale = Vector3.one;
            rankItemGo.GetComponent<RankItem>().InitRankItem(RankManager.GetInstance().RankItems[i]);
        }
    }

    /// <summary>
    /// Only appends, and rows already built stay in place. AddRankItems must therefore hold just
    /// the new batch, or rows repeat. The paging listener in OnOpen reads RankItems, not this list,
    /// to choose the next start.
    /// </summary>
    public void AddRankItems()
    {
        for (int i = 0; i < RankManager.GetInstance().AddRankItems.Count; i++)
        {
            GameObject rankItemGo =
                GameObjectManager.CreateGameObject(GetGameObject("RankItem"), GetGameObject("Content"));
            rankItemGo.GetComponent<RectTransform>().localScale = Vector3.one;
            rankItemGo.GetComponent<RankItem>().InitRankItem(RankManager.GetInstance().AddRankItems[i]);
        }
    }

    public void InitSelfRankInfo()
    {
        // Delegates to the pinned row, which reads RankManager and PlayerManager itself.
        selfRankInfo.InitSelfRankItem();
    }

    private void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this, true,
            delegate(UIWindowBase UI, object[] objs) { UIManager.DestroyUI(this); });
    }
}
