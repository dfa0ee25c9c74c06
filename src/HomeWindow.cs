/*
 * Drives the main lobby screen. OnOpen wires every button, re-registers the global refresh events,
 * then updates the mail badge and localized labels. upDanData finds the player's rank stage from
 * the "stage_stageLevel" key, finds the next stage by scanning the rank table, then draws the
 * trophy progress bar, a 3D rank icon and the season reward dot. Other code reaches the window
 * through the static Instance and calls into it to refresh boxes, achievements, experience, level,
 * daily task and sign-in indicators. Two delegates let other code defer rank and level refreshes
 * until the window is shown or the guide advances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeWindow : UIWindowBase
{
    /// <summary>
    /// Set in Awake, so the most recently awakened HomeWindow is the one that animation events and
    /// other windows refresh.
    /// </summary>
    public static HomeWindow Instance;

    public delegate void UpDanEvent();
    /// <summary>
    /// Set by upDanData during guide state one; when invoked, the delegate hides the placeholder
    /// icon, schedules the delayed rank-up effect and clears itself.
    /// </summary>
    public UpDanEvent upDanEvent;

    public delegate void UpLevelEvent();
    /// <summary>
    /// Invoked on every OnEnable while set; nothing in this class clears it.
    /// </summary>
    public UpLevelEvent upLevelEvent;

    public GameObject[] DanIconPrefab;
    /// <summary>
    /// Currently instantiated rank icon; upDanData destroys and replaces it on each call, and the
    /// guide and particle code expect it to exist.
    /// </summary>
    private GameObject DanIconFbx;

    void Awake()
    {
        Instance = this;

    }

    private void OnDisable()
    {

    }

    /// <summary>
    /// Runs each time the window object is re-activated, so pending level and unlock callbacks fire
    /// when the lobby becomes visible again.
    /// </summary>
    private void OnEnable()
    {
        if (upLevelEvent != null)
            upLevelEvent();
        if(UnlockWindow.unlockEvent != null)
            UnlockWindow.unlockEvent();
    }

    public override void OnOpen()
    {
       
        // Listeners and events are wired before the badge and text refreshes.
        InitEvent();
        ShowMailDian();
        Translation();
    }
    public void Translation()
    {
        GetText("SeasonParticularsText").text = GameManager.GetLanguageByString("Home_0");
        GetText("BoxName").text = GameManager.GetLanguageByString("Home_1");
        GetText("PVPText").text = GameManager.GetLanguageByString("Home_2");
        GetText("BoxItemNull1Text").text = GameManager.GetLanguageByString("Home_3");
        GetText("BoxItemNull2Text").text = GameManager.GetLanguageByString("Home_3");
        GetText("BoxItemNull3Text").text = GameManager.GetLanguageByString("Home_3");
        GetText("BoxItemNull4Text").text = GameManager.GetLanguageByString("Home_3");
        GetText("winning_Text").text = string.Format(GameManager.GetLanguageByString("Home_4"), PlayerManager.GetInstance().winNum);
    }
    public void TranslateBoxesAndDan()
    {
        UpdateItemBox();
        upDanData();
    }

    private void InitEvent()
    {
        AddOnClickListener("PVPBtn", EntryGameStatus);
        AddOnClickListener("UserInfoBtn", OnClickUserInfoBtn);
        AddOnClickListener("RankBtn", OnClickRankBtn);
        AddOnClickListener("DailyTaskBtn", OnClickDailyTaskBtn);
        AddOnClickListener("CheckBtn", OnClickCheckBtn);
        AddOnClickListener("ActivityBtn", OnClickActivityBtn);
        AddOnClickListener("MailBtn", OnClickMailBtn);
        AddOnClickListener("danParticularsBtn", OnClickdanParticularsBtn);
        AddOnClickListener("danParticularsBtn1", OnClickdanParticularsBtn);
        AddOnClickListener("SeasonParticularsBtn", OnClickSeasonParticularsBtn);
        AddOnClickListener("box_Btn", OnClickbox_Btn);

        AddOnClickListener("LogOutBtn", OnClickLogOutBtn);
        AddOnClickListener("SetBtn", OnClickSetBtn);

        AddOnClickListener("MyStandingsBtn", OnClickMyStandingsBtn);

        // Each handler is removed before it is added so that opening the window again does not
        // stack duplicate registrations.
        GlobalEvent.RemoveEvent(UIEventType.RefreshSignInDot, RefreshSignInDot);
        GlobalEvent.RemoveEvent(UIEventType.RefreshDailyTaskLevel, RefreshDailyTaskLevel);
        GlobalEvent.RemoveEvent(UIEventType.RefreshDailyTaskBox, RefreshDailyTaskBox);
        GlobalEvent.AddEvent(UIEventType.RefreshSignInDot, RefreshSignInDot);
        GlobalEvent.AddEvent(UIEventType.RefreshDailyTaskLevel, RefreshDailyTaskLevel);
        GlobalEvent.AddEvent(UIEventType.RefreshDailyTaskBox, RefreshDailyTaskBox);
        GlobalEvent.RemoveEvent(UIEventType.RefreshExp, RefreshExp);
        GlobalEvent.RemoveEvent(UIEventType.RefreshLevel, RefreshLevel);
        GlobalEvent.AddEvent(UIEventType.RefreshExp, RefreshExp);
         GlobalEvent.AddEvent(UIEventType.RefreshLevel, RefreshLevel);
    }

    private void OnClickLogOutBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        UIManager.OpenUIWindow<LogOutWindow>();
        Debug.Log("退出登录");
    }
    private void OnClickdanParticularsBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        UIManager.OpenUIWindow<RadderWindow>();
        Debug.Log("打开段位详情");
    }
    
    private void OnClickSeasonParticularsBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        UIManager.OpenUIWindow<SeasonRewardsWindow>();
        Debug.Log("打开赛季详情");
    }
    private void OnClickSetBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        UIManager.OpenUIWindow<SetWindow>();
        Debug.Log("打开设置");
    }

    private void OnClickMyStandingsBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        Dictionary<string, object> send = new Dictionary<string, object>();
        send.Add("actionId", "10185");
        NetworkManager.SendMessage(send);
        Debug.Log("打开战绩");
    }

    /// <summary>
    /// Shows the name of the stage after the player's current one. If the current stage is the last
    /// entry in the table, the loop ends without a following entry and the message names the
    /// current stage instead.
    /// </summary>
    private void OnClickbox_Btn(InputUIOnClickEvent e)
    {
        bool isOpen = false;
        RankStageGenerate rankStage = DataGenerateManager<RankStageGenerate>.GetData(PlayerManager.GetInstance().stage + "_" + PlayerManager.GetInstance().stageLevel);
        Dictionary<string, RankStageGenerate> rs = DataGenerateManager<RankStageGenerate>.GetAllData();
        foreach (var item in rs)
        {
            if (isOpen)
            {
                rankStage = item.Value;
                break;
            }
            // Matching is by score, not by key, so the first entry sharing the current stage's
            // m_Integral decides where "next" begins; the scan relies on GetAllData enumerating
            // stages in rank order.
            if(item.Value.m_Integral.Equals(rankStage.m_Integral))
            {
                isOpen = true;
            }
        }
        MessageBoxWindow.ShowMessagePage(string.Format(GameManager.GetLanguageByString("MessageBox_12"),GameManager.GetLanguageByString(rankStage.m_NameID)), delegate (object[] a) 
        {
            return;
        }, null, null, null);
    }

    /// <summary>
    /// Gates matchmaking. Without a connection, the player is offered a reconnect. With the group
    /// id "0" or no soldiers, the player is sent to the formation screen and the guide jumps to its
    /// formation step. Only when both checks pass does it adjust the camera and send the match
    /// request.
    /// </summary>
    private void EntryGameStatus(InputUIOnClickEvent e)
    {
        SoundManager.BtnClickSFX();
        if (NetworkManager.IsConnect == false)
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_16"), delegate (object[] a) {
                NetworkManager.Connect();
            }, null, null, null);
            return;
        }
        else if (GroupDataManager.GetInstance().CurUseGroupId.Equals("0") || GroupDataManager.GetInstance().SoldierDic.Count == 0)
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_13"), delegate (object[] a) {
                LoginWindow.Instance.OnFormationToggleClick();
            }, null, null, null);
            if (GuideWindow.Instance != null)
            {
                GuideWindow.Instance.HideTalk();
                GuideWindow.Instance.Next(2, GuideState.one, 1);
            }
            return;
        }
        // The camera size is set before the match request is sent.
        GameManager.SetOrthographicSize();
        Dictionary<string, object> send = new Dictionary<string, object>();
        send.Add("actionId", "10051");
        send.Add("state", 1);//匹配状态：1-匹配，2-不匹配
        NetworkManager.SendMessage(send);

        // The guide is told to advance to states two, four and then three in that order, each
        // after hiding its talk bubble.
        if (GuideWindow.Instance != null)
        {
            GuideWindow.Instance.HideTalk();
            GuideWindow.Instance.Next(2, GuideState.two);
            GuideWindow.Instance.Next(2, GuideState.four);
        }
       
        if (GuideWindow.Instance != null)
        {
            GuideWindow.Instance.HideTalk();
            GuideWindow.Instance.Next(2, GuideState.three);
        }
    }

    /// <summary>
    /// Rebuilds the rank display. It uses the same next-stage scan as OnClickbox_Btn, so at the top
    /// stage rankStageNext stays null and the bar is drawn full against the current stage's score.
    /// </summary>
    public void upDanData()
    {
        Dictionary<string, RankStageGenerate> rsd = DataGenerateManager<RankStageGenerate>.GetAllData();
        RankStageGenerate rankStage = DataGenerateManager<RankStageGenerate>.GetData(PlayerManager.GetInstance().stage + "_" + PlayerManager.GetInstance().stageLevel);
        bool isOpen = false;
        RankStageGenerate rankStageNext = null;
        foreach (var item in rsd)
        {
            if (isOpen)
            {
                rankStageNext = item.Value;
                break;
            }
            if (item.Value.m_Integral.Equals(rankStage.m_Integral))
            {
                isOpen = true;
            }
        }

        GetText("danText").text = GameManager.GetLanguageByString(rankStage.m_NameID);

        float trophy = PlayerManager.GetInstance().trophy;
        // Span in trophies between the current and next stage thresholds; 0 at the top stage,
        // which forces a full bar below.
        float NextRankScore = rankStageNext != null ? rankStageNext.m_Integral - rankStage.m_Integral : 0f;
        float nowLevelStageScore;
        if (rankStageNext == null)
        {
            GetText("danNumText").text = PlayerManager.GetInstance().trophy.ToString();
            GetText("MaxDanNumText").text = rankStage.m_Integral.ToString();
            nowLevelStageScore = rankStage.m_Integral;
        }
        else
        {
            GetText("danNumText").text = PlayerManager.GetInstance().trophy.ToString();
            GetText("MaxDanNumText").text = rankStageNext.m_Integral.ToString();
            nowLevelStageScore = rankStageNext.m_Integral;
        }

        RectTransform jindu = GetRectTransform("progressImage");
        // This reduces to (trophy - current threshold) / span. Example: thresholds 100 and 200
        // with 150 trophies give (100 - 50) / 100 = 0.5, a 176-unit bar out of 352.
        float progress = NextRankScore > 0f ? (NextRankScore - (nowLevelStageScore - trophy)) / NextRankScore : 1f;
        jindu.sizeDelta = new Vector2(352f * progress, jindu.rect.height);

        // Trophies beyond the next threshold give a progress above 1, so the width is capped at
        // the full 352.
        if (jindu.rect.width > 352)
        {
            jindu.sizeDelta = new Vector2(352, jindu.rect.height);
        }

        GetText("winning_Text").text = string.Format(GameManager.GetLanguageByString("Home_4"), PlayerManager.GetInstance().winNum);
       
        // Icon index mapping: stage 1 uses prefab 0, and any other stage uses stage / 2. For
        // example, stages 2 and 3 both use prefab 1, and stages 4 and 5 both use prefab 2. The
        // icon is only built when that index fits the array.
        if (PlayerManager.GetInstance().stage / 2 + 1 <= DanIconPrefab.Length)
        {
            GetGameObject("DanIconObj").SetActive(true);
        
            // The old icon is destroyed first so repeated refreshes do not leave several icons
            // under DanIconObj.
            if (DanIconFbx != null) { Destroy(DanIconFbx); DanIconFbx = null; }
            if(PlayerManager.GetInstance().stage == 1)
            {
                DanIconFbx = Instantiate(DanIconPrefab[PlayerManager.GetInstance().stage - 1]);
            }
            else
            {
                DanIconFbx = Instantiate(DanIconPrefab[PlayerManager.GetInstance().stage / 2]);
            }
            // Assigning transform.parent keeps the world position, so the local position is reset
            // next to centre the icon in its holder.
            DanIconFbx.transform.parent = GetRectTransform("DanIconObj");
            DanIconFbx.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            GetGameObject("DanIconObj").SetActive(false);
        }

        // Stage 1 has no star markers to set. Otherwise even stages show xingjie1 and xingjie4,
        // and odd stages show xingjie2 and xingjie3.
        if (PlayerManager.GetInstance().stage != 1 && DanIconFbx != null)
        {
            Transform parentObj = DanIconFbx.transform.Find("duanwei1").Find("xingjie");
            if (PlayerManager.GetInstance().stage % 2 == 0)
            {
                parentObj.Find("xingjie1").gameObject.SetActive(true);
                parentObj.Find("xingjie2").gameObject.SetActive(false);
                parentObj.Find("xingjie3").gameObject.SetActive(false);
                parentObj.Find("xingjie4").gameObject.SetActive(true);
            }
            else
            {
                parentObj.Find("xingjie1").gameObject.SetActive(false);
                parentObj.Find("xingjie2").gameObject.SetActive(true);
                parentObj.Find("xingjie3").gameObject.SetActive(true);
                parentObj.Find("xingjie4").gameObject.SetActive(false);
            }
        }


        // During guide state one the rank is shown as a placeholder with zero trophies and the
        // icon hidden; this branch needs DanIconFbx to have been built above.
        if (PlayerManager.GetInstance().GuiState == GuideState.one)
        {
            GetGameObject("icon_Image").SetActive(true);
            GetText("danText").text = "新手";
            DanIconFbx.SetActive(false);
            GetText("danNumText").text = "0";
            upDanEvent = delegate ()
            {
                GetGameObject("icon_Image").SetActive(false);
                DelayInvokeUpDanData();
                upDanEvent = null;
            };
        }
        else if(upDanEvent != null)
        {
            // While a rank-up is pending the icon stays hidden; the delegate clears itself before
            // the delayed upDanData runs, so that later call leaves the icon visible.
            DanIconFbx.SetActive(false);
        }
        upReceiveState();
    }

    /// <summary>
    /// Stops the icon's background glow and plays the rank-up particle burst on the window.
    /// </summary>
    public void UpDanParticle()
    {
        AudioPlayManager.PlaySFX2D("段位升级时特效音");
        isShowDanParticle(false);
        GetGameObject("UpDanParticle").GetComponent<ParticleSystem>().Play();
    }
    public void DelayInvokeUpDanData()
    {
        // Invoke calls by method name: the burst plays at 0.3 s, and at 0.8 s upDanData rebuilds
        // the icon, replacing the one whose glow was stopped.
        Invoke("UpDanParticle", 0.3f);
        Invoke("upDanData", 0.8f);
    }
    /// <summary>
    /// Finds the glow by child name on the current icon; true restarts it from the beginning with
    /// Stop then Play, and false only stops it.
    /// </summary>
    private void isShowDanParticle(bool isShow)
    {
        ParticleSystem particleObj = DanIconFbx.transform.Find("fx-beijingguang (1)").gameObject.GetComponent<ParticleSystem>();
        if (isShow)
        {
            particleObj.Stop();
            particleObj.Play();
        }
        else
        {
            particleObj.Stop();
        }
    }
    /// <summary>
    /// Shows the reward dot when receive is 0 and the season win count has reached the threshold
    /// for the current stage. m_NumberWins is indexed by stage - 1, so the stage must be at least 1
    /// and within the array.
    /// </summary>
    public void upReceiveState()
    {
        SpecialRewardGenerate special = DataGenerateManager<SpecialRewardGenerate>.GetData(PlayerManager.GetInstance().seasonID.ToString());
        if (GameManager.receive == 0 && GameManager.seasonWin >= special.m_NumberWins[PlayerManager.GetInstance().stage - 1])
        {
            GetGameObject("DotImg1").SetActive(true);
        }
        else
        {
            GetGameObject("DotImg1").SetActive(false);
        }
    }


    private void OnClickDailyTaskBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        Dictionary<string, object> send = new Dictionary<string, object>();
        send.Add("actionId", 10111);
        NetworkManager.SendMessage(send);
    }

    private void OnClickRankBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        Dictionary<string, object> send = new Dictionary<string, object>();
        send.Add("actionId", 10009);
        send.Add("start", 1);
        NetworkManager.SendMessage(send);
    }

    private void OnClickCheckBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
       
        UIManager.OpenUIWindow<SignInWindow>();
    }

    /// <summary>
    /// Instantiates a copy of the BoxItem template under BoxContent, initialises it with the item
    /// id and the open time truncated to int, and tracks it in ItemBoxList.
    /// </summary>
    public void AddItemBox(Good good)
    {
        BoxItem boxItem = Instantiate(GetGameObject("BoxItem"), GetGameObject("BoxContent").transform).GetComponent<BoxItem>();
        boxItem.InitBox(good.itemUUID, (int)good.openTime);
        ItemBoxList.Add(boxItem);
        // Moves the four empty placeholders to the end of BoxContent in the order Null4, Null3,
        // Null2, Null1, so real boxes occupy the front slots. Example: with 6 children, Null1 goes
        // to index 5, then Null2 to 4, Null3 to 3 and Null4 to 2; each move leaves the ones
        // already placed at the end untouched.
        GetGameObject("BoxItemNull1").transform.SetSiblingIndex(GetGameObject("BoxContent").transform.childCount-1);
        GetGameObject("BoxItemNull2").transform.SetSiblingIndex(GetGameObject("BoxContent").transform.childCount - 2);
        GetGameObject("BoxItemNull3").transform.SetSiblingIndex(GetGameObject("BoxContent").transform.childCount - 3);
        GetGameObject("BoxItemNull4").transform.SetSiblingIndex(GetGameObject("BoxContent").transform.childCount - 4);
    }

    /// <summary>
    /// Walks the list backwards so RemoveAt does not skip entries, and removes every box with a
    /// matching id, not just the first.
    /// </summary>
    public void removeItemBox(string itemUid)
    {
        for (int i = ItemBoxList.Count - 1; i >= 0; i--)
        {
            if (ItemBoxList[i].m_itemUid == itemUid)
            {
                ItemBoxList[i].AniSca();
                ItemBoxList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Refresh is delegated to each box in list order.
    /// </summary>
    private void UpdateItemBox()
    {
        for (int i = 0; i < ItemBoxList.Count; i++)
        {
            ItemBoxList[i].UpdateItemBox();
        }
    }

    /// <summary>
    /// The dot's visibility follows TodaySignIn passed through Convert.ToBoolean; event arguments
    /// are ignored.
    /// </summary>
    public void RefreshSignInDot(params object[] args)
    {
        GetGameObject("DotImg").SetActive(Convert.ToBoolean(SignInManager.GetInstance().TodaySignIn));
    }

    public void RefreshDailyTaskLevel(params object[] args)
    {
        // Progress is shown out of 4; dividing by 4.0f keeps the fill fractional, e.g. level 3
        // fills 0.75.
        GetText("DailyTaskTrophyNumText").text = $"{DailyTaskManager.GetInstance().DailyTaskLevel}/4";
        GetImage("DailyTaskSlider").fillAmount = DailyTaskManager.GetInstance().DailyTaskLevel / 4.0f;
    }

    private void OnClickActivityBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_18"),
        delegate (object[] a) {
        },
        null, null);
    }

    private void OnClickUserInfoBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        HeadWindow.ShowHead();
    }

    private void OnClickMailBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        Dictionary<string, object> send = new Dictionary<string, object>();
        send.Add("actionId", 10091);
        NetworkManager.SendMessage(send);
        // The window opens right after the request is sent, without waiting for a reply.
        UIManager.OpenUIWindow<MailWindow>();
    }
    public void ShowMailDian()
    {
        // The badge shows the unread count and is hidden when the count is 0 or less.
        int unReadNumber = MailDataManager.GetInstance().UnReadNumber();
        if (unReadNumber > 0)
        {
            GetRectTransform("MailBtn").Find("DianBG/MailNum").GetComponent<Text>().text = $"{unReadNumber}";
            GetRectTransform("MailBtn").Find("DianBG").gameObject.SetActive(true);
        }
        else
        {
            GetRectTransform("MailBtn").Find("DianBG").gameObject.SetActive(false);
        }
    }

    public void RefreshDailyTaskBox(params object[] args)
    {
        if (DailyTaskManager.GetInstance().IsOpenBox)
        {
            GetImage("BoxImg").sprite = ResManager.GetItemAtlas().GetSprite("LIHE022");
        }
        else
        {
            GetImage("BoxImg").sprite = ResManager.GetItemAtlas().GetSprite("LIHE02");
        }
    }

    /// <summary>
    /// Fills the name, head icon and head frame from the player's ids; both table lookups must find
    /// a row.
    /// </summary>
    public void LoginData()
    {
        GetText("UserName").text = PlayerManager.GetInstance().Name;

        HeadTableGenerate headTable = DataGenerateManager<HeadTableGenerate>.GetData(PlayerManager.GetInstance().HeadId);
        GetImage("HeadIcon").sprite = ResManager.GetHeadIconAtlas().GetSprite(headTable.m_Icon);

        ItemTableGenerate headKuangTable = DataGenerateManager<ItemTableGenerate>.GetData(PlayerManager.GetInstance().HeadKuangId);
        GetImage("HeadKuang").sprite = ResManager.GetSpecAtlas().GetSprite(headKuangTable.m_Icon);
    }

    [SerializeField]
    private List<Achievement> achievements= new List<Achievement>() ;

    /// <summary>
    /// A slot whose manager item is null is left as it was, because Init ignores null data.
    /// </summary>
    public void AchievementData()
    {
        foreach (Achievement item in achievements)
        {
            item.Init(AchievementDataManager.GetInstance().GetItem(item.id));
        }
    }
    /// <summary>
    /// Filled by AddItemBox and pruned by removeItemBox.
    /// </summary>
    public List<BoxItem> ItemBoxList = new List<BoxItem>();//以获取的箱子列表
    public void onPlayExpAni()
    {
        AudioPlayManager.PlaySFX2D("玩家升级界面");
        // Playing on layer 0 from normalized time 0 restarts both animations even if they are
        // already running.
        GetGameObject("EXP").GetComponent<Animator>().Play("LvUP_Exp_Anim",0,0);
        GetGameObject("LV_ICON").GetComponent<Animator>().Play("LvUP_Icon_Anim",0,0);
    }

    public void RefreshExp(params object[] args)
    {
        RectTransform tf = GetRectTransform("ExpJinduImg");
        LevelUpTableGenerate lt = DataGenerateManager<LevelUpTableGenerate>.GetData(PlayerManager.GetInstance().Level.ToString());
        GetText("ExpNumText").text = PlayerManager.GetInstance().Exp.ToString() + "/" + lt.m_Exp.ToString();
        // Bar width is 256 times the exp fraction; the float cast avoids integer division, e.g. 30
        // of 120 exp gives 64.
        tf.sizeDelta = new Vector2(256 * (PlayerManager.GetInstance().Exp / (float)lt.m_Exp), tf.rect.height);
    }
    /// <summary>
    /// Draws the bar full with the requirement shown on both sides of the slash, whatever the
    /// current exp is.
    /// </summary>
    public void RefreshExpFull(params object[] args)
    {
        RectTransform tf = GetRectTransform("ExpJinduImg");
        LevelUpTableGenerate lt = DataGenerateManager<LevelUpTableGenerate>.GetData(PlayerManager.GetInstance().Level.ToString());
        GetText("ExpNumText").text = lt.m_Exp.ToString() + "/" + lt.m_Exp.ToString();
        tf.sizeDelta = new Vector2(256, tf.rect.height);

    }

    public void RefreshLevel(params object[] args)
    {
        GetText("LevelNumText").text = PlayerManager.GetInstance().Level.ToString();
    }
    /// <summary>
    /// Shrinks a button to 90% while pressed; BtnUp restores scale 1.
    /// </summary>
    public void BtnDown(RectTransform tf)
    {
        tf.localScale = Vector3.one * 0.9f;
    }

    public void BtnUp(RectTransform tf)
    {
        tf.localScale = Vector3.one;
    }
}
