/*
 * Runs the battle screen's head-up display: the soldier buttons, the fixed and random skill slots,
 * the opponent's portrait, the match countdown, the animated resource bar, emotes, tips and the
 * guide-tutorial highlights. OnOpen resets the display and, when soldier levels are loaded, InitUI
 * builds the soldier and skill slots and either plays the VS intro or resumes a reconnected match.
 * Player actions and the AI timer become network messages keyed by an actionId, and callers report
 * results back through EnergyBar, SetStartTime, RandomSkill and
 * CreateSoldierData/CreateSoldierError. The countdown and AI run on Unity Invoke timers, while
 * Update animates the resource bar each frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class MainUiWindow : UIWindowBase
{
    /// <summary>
    /// Set in Awake, so it refers to whichever window woke last; SoldierItem reaches the window
    /// through it.
    /// </summary>
    private static MainUiWindow m_Instance;
    public static MainUiWindow Instance
    {
        get { return m_Instance; }
    }

    /// <summary>
    /// Rebuilt by InitUI in SoldierLvDic order, so the indices that GuideSoldier receives follow
    /// that order.
    /// </summary>
    List<SoldierItem> SoldierItems = new List<SoldierItem>();
    /// <summary>
    /// Seconds left in the match; SetStartTime replaces it and StartTimeCountdown lowers it by one
    /// each second.
    /// </summary>
    int startTime = 100;
    private bool isOpenEmotion;
    [HideInInspector]
    public bool isRandomSkill;

    /// <summary>
    /// Filled in the inspector; there must be at least as many slots as FixedSkillLvDic entries,
    /// because InitUI indexes them by position.
    /// </summary>
    public List<MainSkillItem> FixedSkillItems = new List<MainSkillItem>();
    /// <summary>
    /// Indexed by the integer keys of RandomSkillLvDic, so every key must be a valid slot index.
    /// </summary>
    public List<MainSkillItem> RandomSkillItems = new List<MainSkillItem>();
    [SerializeField]
    private RectTransform pos;
    /// <summary>
    /// Slid along x to reveal the filled part of the resource bar: -990 shows it empty and 6 shows
    /// it full.
    /// </summary>
    [SerializeField]
    private RectTransform mask;
    [HideInInspector]
    public MainSkillItem CurSkillItem;
    public BuffItem buffItem;

    [SerializeField]
    private GameObject TipsObj;

    /// <summary>
    /// Added at runtime by SetStartTime when a guide stage starts and destroyed again in OnDisable.
    /// </summary>
    public PVPGuideManager pVPGuideManager;

    private void Awake()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Stops both repeating timers and puts every counter, bar and indicator back to its opening
    /// state, so a reopened window never shows the last match.
    /// </summary>
    private void OnDisable()
    {
        CancelInvoke("StartTimeCountdown");
        CancelInvoke("CreateAI");
        isRunProgress = false;
        isRandomSkill = false;
        isGuide = true;
        GetGameObject("CountDown_Fight").SetActive(false);
        GetGameObject("CountDown_Over").SetActive(false);
        GetGameObject("VSanim").SetActive(false);
        GetGameObject("CountdownBody").SetActive(true);
        GetText("GradeText").text = "LV: 1";
        GetText("NeedNumText").text = "100";
        GetText("SourceNumText").text = string.Format("<color=#FFFFFF>{0}</color>/{1}", 0, 100);
        // Same empty-bar values as InitEnergyBar produces for a ratio of 0: the mask at -990 and
        // the highlight at 39.
        mask.anchoredPosition3D = Vector3.right * -990;
        GetRectTransform("SourceGaoGuang").anchoredPosition3D = Vector3.right * 39;
        GetRectTransform("SourceCursor").position = pos.position;
        GetGameObject("Blink").SetActive(false);
        GetGameObject("MoveSlider").SetActive(false);
        GetText("RemainingTime").text = "";
        buffItem.gameObject.SetActive(false);
        GetGameObject("Enemy_Head_Kuang").SetActive(false);

        // Removes the guide component that SetStartTime attached, so the next match starts without
        // a leftover tutorial step.
        if (transform.GetComponent<PVPGuideManager>() != null)
            Destroy(transform.GetComponent<PVPGuideManager>());
        pVPGuideManager = null;
    }

    /// <summary>
    /// Registers listeners and rebuilds the emote list on every open, then repeats the bar and
    /// grade reset so the first open matches a reopen.
    /// </summary>
    public override void OnOpen()
    {
        // With no soldier data yet, soldier, skill and player setup are skipped and only the
        // listeners and emotes are prepared.
        if (PlayerManager.GetInstance().SoldierLvDic.Count > 0)
        {
            InitUI();
        }
        InitEvent();
        InitEmotion();
        GetText("GradeText").text = "LV: 1";
        GetText("NeedNumText").text = "100";
        GetText("SourceNumText").text = string.Format("<color=#FFFFFF>{0}</color>/{1}", 0, 100);
        mask.anchoredPosition3D = Vector3.right * -990;
        GetRectTransform("SourceGaoGuang").anchoredPosition3D = Vector3.right * 39;
        GetRectTransform("SourceCursor").position = pos.position;
        AudioPlayManager.StopMusic2D(1, 0.5f);
    }

    #region Event
    /// <summary>
    /// RemoveEvent detaches these three with the same handler references.
    /// </summary>
    private void InitEvent()
    {
        AddOnClickListener("UpGradeBtn", OnClickUpGradeBtn);//升级点击
        AddOnClickListener("ExpressionBtn", OnClickExpressionBtn);//表情点击
        AddOnClickListener("SurrenderBtn", OnClickSurrenderBtn);//投降
    }

    /// <summary>
    /// Sends the request only; nothing on screen changes here.
    /// </summary>
    private void OnClickUpGradeBtn(InputUIOnClickEvent inputEvent)
    {
        Dictionary<string, object> UpGradeMessage = new Dictionary<string, object>();
        UpGradeMessage.Add("actionId", "10075");
        NetworkManager.SendMessage(UpGradeMessage);
    }

    /// <summary>
    /// A single flag keeps the emote panel's visibility in step with the button, toggling it on
    /// each press.
    /// </summary>
    private void OnClickExpressionBtn(InputUIOnClickEvent inputEvent)
    {
        isOpenEmotion = !isOpenEmotion;
        GetGameObject("Emotion").SetActive(isOpenEmotion);
    }

    /// <summary>
    /// 初始化表情UI
    /// </summary>
    private void InitEmotion()
    {
        // The emote set comes from the player's PhizGroupId; each string in m_Phizs becomes one
        // button.
        PhizGroupTableGenerate phizGroupTableGenerate = DataGenerateManager<PhizGroupTableGenerate>.GetData(PlayerManager.GetInstance().PhizGroupId);
        string[] phizs = phizGroupTableGenerate.m_Phizs;

        // Destroy is deferred until the end of the frame, so walking the children while removing
        // them is fine; the old buttons stay in the hierarchy until then.
        foreach (Transform child in GetRectTransform("EmotionContent"))
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < phizs.Length; i++)
        {
            // Each button is a clone of the EmotionIcon template placed under EmotionContent, with
            // its scale reset to 1.
            GameObject obj = GameObjectManager.CreateGameObject(GetGameObject("EmotionIcon"), GetGameObject("EmotionContent"));
            obj.GetComponent<RectTransform>().localScale = Vector3.one;
            obj.GetComponent<EmotionItem>().InitEmotion(phizs[i]);
        }
    }

    /// <summary>
    /// 展示自己的表情
    /// </summary>
    public void ShowSelfEmotion(string phizId)
    {
        // The animation replays from the start on each call, so a new emote interrupts the one
        // already showing; ShowEnemyEmotion does the same for the opponent.
        GetGameObject("SelfEmotion").SetActive(true);
        GetGameObject("SelfEmotion").GetComponent<Animator>().Play("SelfEmotion");
        PhizTableGenerate phizTable = DataGenerateManager<PhizTableGenerate>.GetData(phizId);
        GetImage("SelfExpression").sprite = ResManager.GetEmotionAtlas().GetSprite(phizTable.m_Icon);
    }

    /// <summary>
    /// 展示敌人的表情
    /// </summary>
    public void ShowEnemyEmotion(string phizId)
    {
        GetGameObject("EnemyEmotion").SetActive(true);
        GetGameObject("EnemyEmotion").GetComponent<Animator>().Play("Emotion");
        PhizTableGenerate phizTable = DataGenerateManager<PhizTableGenerate>.GetData(phizId);
        GetImage("EnemyExpression").sprite = ResManager.GetEmotionAtlas().GetSprite(phizTable.m_Icon);
    }

    private void OnClickSurrenderBtn(InputUIOnClickEvent inputEvent)
    {
        // During guide stages two and four, with the guide window open, surrendering is ignored.
        if (GuideWindow.Instance != null)
        {
            if (PlayerManager.GetInstance().GuiState == GuideState.two || PlayerManager.GetInstance().GuiState == GuideState.four)
            {
                return;
            }
        }
        // The surrender request is sent only from the confirm callback, so cancelling the box
        // sends nothing.
        MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_11"), (objs) =>
        {
            Dictionary<string, object> SurrenderMessage = new Dictionary<string, object>();
            SurrenderMessage.Add("actionId", "10085");
            NetworkManager.SendMessage(SurrenderMessage);

        }, null, null, null);
    }

    /// <summary>
    /// Removes the three button handlers that InitEvent adds.
    /// </summary>
    private void RemoveEvent()
    {
        RemoveOnClickListener("UpGradeBtn", OnClickUpGradeBtn);
        RemoveOnClickListener("ExpressionBtn", OnClickExpressionBtn);
        RemoveOnClickListener("SurrenderBtn", OnClickSurrenderBtn);
    }
    #endregion

    /// <summary>
    /// Builds the in-match layout from PlayerManager: soldier buttons, fixed skills and the
    /// opponent's head, then either resumes a reconnected match or starts the VS intro.
    /// </summary>
    public void InitUI()
    {
        // Automatic enemy spawning runs only in AI matches and only after guide stage four, so
        // tutorial matches get no AI soldiers.
        if (GameManager.Instance.IsAI && PlayerManager.GetInstance().GuiState > GuideState.four)
        {
            RepeatingCreateAI();
        }

        #region 士兵信息
        // Clears both the list and the old child objects before cloning, so calling InitUI again
        // does not leave duplicate buttons.
        SoldierItems.Clear();
        foreach (Transform child in GetRectTransform("Content"))
        {
            Destroy(child.gameObject);
        }
        foreach (var soldier in PlayerManager.GetInstance().SoldierLvDic)
        {
            // Each button is named after its soldier id and takes the id and level from the
            // dictionary entry.
            GameObject itemObj = Instantiate(GetGameObject("SoldierItem"), GetRectTransform("Content"));
            itemObj.name = soldier.Key;
            itemObj.GetComponent<RectTransform>().localScale = Vector3.one;
            itemObj.GetComponent<SoldierItem>().Init(soldier.Key, soldier.Value);
            SoldierItems.Add(itemObj.GetComponent<SoldierItem>());
        }
        #endregion

        #region 技能信息
        // All skill slots are hidden first; only fixed slots that have data are shown again below,
        // and random slots wait for RandomSkill.
        foreach (var item in RandomSkillItems)
        {
            item.gameObject.SetActive(false);
        }

        foreach (var item in FixedSkillItems)
        {
            item.gameObject.SetActive(false);
        }

        // ElementAt walks the dictionary on each access, and slot i takes the i-th entry in its
        // enumeration order.
        for (int i = 0; i < PlayerManager.GetInstance().FixedSkillLvDic.Count; i++)
        {
            string id = PlayerManager.GetInstance().FixedSkillLvDic.ElementAt(i).Key;
            int level = PlayerManager.GetInstance().FixedSkillLvDic.ElementAt(i).Value;
            FixedSkillItems[i].Init(id, level, i, false);
            FixedSkillItems[i].gameObject.SetActive(true);
        }
        #endregion

        #region 玩家信息
        HeadTableGenerate headTable = DataGenerateManager<HeadTableGenerate>.GetData(PlayerManager.GetInstance().EnemyHeadId);
        GetImage("Enemy_Head").sprite = ResManager.GetHeadIconAtlas().GetSprite(headTable.m_Icon);
        ItemTableGenerate itemTable = DataGenerateManager<ItemTableGenerate>.GetData(PlayerManager.GetInstance().EnemyHeadKuangId);
        GetImage("Enemy_Head_Kuang").sprite = ResManager.GetSpecAtlas().GetSprite(itemTable.m_Icon);
        GetText("EnemyHeadName").text = PlayerManager.GetInstance().EnemyName;
        GetGameObject("Enemy_Head_Kuang").SetActive(true);

        // A reconnect skips the VS intro, turns on random skills at once and clears the flag so
        // the next InitUI starts normally.
        if (GameManager.Instance.IsReconnection)
        {
            GameManager.Instance.IsReconnection = false;
            isRandomSkill = true;
            RandomSkill();
            // Time left until 360 seconds after the recorded start, with both timestamps divided
            // by 1000. Example: start 1000 s and now 1100 s give 1000 + 360 - 1100 = 260, shown as
            // 04:20.
            var time = (int)((PlayerManager.GetInstance().startTime/1000) + 360 - (GameManager.GetServerTimeStamp()/1000));
            SetStartTime(time);
            GetGameObject("CountdownBody").SetActive(false);
        }
        else
        {
            ShowInfo();
        }
        #endregion
    }

    /// <summary>
    /// Refills every random slot that has data, but only after isRandomSkill is set and never
    /// during guide stage two. Slot i takes RandomSkillLvDic[i] for i from 0 up to the entry count.
    /// </summary>
    public void RandomSkill()
    {
        if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
        {
            return;
        }
        if (isRandomSkill)
        {
            RandomSkillItem randomSkill = null;
            for (int i = 0; i < PlayerManager.GetInstance().RandomSkillLvDic.Count; i++)
            {
                if (PlayerManager.GetInstance().RandomSkillLvDic.ContainsKey(i))
                {
                    RandomSkillItems[i].gameObject.SetActive(false);
                    randomSkill = PlayerManager.GetInstance().RandomSkillLvDic[i];
                    RandomSkillItems[i].Init(randomSkill.id, randomSkill.lv, i, true);
                }
            }
        }
    }

    /// <summary>
    /// Refills only the slot for one key. During guide stages three and four it waits until the
    /// guide manager exists and has reached step 2.
    /// </summary>
    public void RandomSkill(int key)
    {
        if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
        {
            return;
        }
        if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four) || PlayerManager.GetInstance().GuiState.Equals(GuideState.three))
        {
            if (PVPGuideManager.Instance == null || PVPGuideManager.Instance.Step < 2)
            {
                return;
            }
        }

        // A key that is not in the dictionary leaves the slot as it is.
        if (isRandomSkill && PlayerManager.GetInstance().RandomSkillLvDic.ContainsKey(key))
        {
            RandomSkillItems[key].gameObject.SetActive(false);
            RandomSkillItem randomSkill = PlayerManager.GetInstance().RandomSkillLvDic[key];
            RandomSkillItems[key].Init(randomSkill.id, randomSkill.lv, 0, true);
        }
    }

    /// <summary>
    /// 初始化玩家信息
    /// </summary>
    private void ShowInfo()
    {
        // Fills the VS intro panel with both players' names, levels, heads and frames; spaces are
        // removed from the enemy's name here but not in EnemyHeadName.
        AudioPlayManager.PlaySFX2D("匹配界面VS", 1f);
        GetText("SelfName").text = PlayerManager.GetInstance().Name;
        GetText("SelfLV").text = PlayerManager.GetInstance().Level.ToString();
        GetText("EnemyName").text = PlayerManager.GetInstance().EnemyName.Replace(" ", "");
        GetText("EnemyLV").text = PlayerManager.GetInstance().EnemyLv;

        // Maps the enemy stage to a dan icon number: 1 stays 1, and any other value becomes stage
        // / 2 + 1, so 2 and 3 map to 2 and 4 and 5 map to 3.
        var stage = PlayerManager.GetInstance().EnemyStage;
        if (stage != 1)
            stage = stage / 2 + 1;
        GetImage("EnemyDuanIcon").sprite = ResManager.GetDanIconAtlas().GetSprite("Login_DanIcon_" + stage);
        GetText("EnemyHeadLv").text = "LV." + PlayerManager.GetInstance().EnemyLv;

        HeadTableGenerate headTable = DataGenerateManager<HeadTableGenerate>.GetData(PlayerManager.GetInstance().HeadId);
        GetImage("SelfHeadIcon").sprite = ResManager.GetHeadIconAtlas().GetSprite(headTable.m_Icon);
        headTable = DataGenerateManager<HeadTableGenerate>.GetData(PlayerManager.GetInstance().EnemyHeadId);
        GetImage("EnemyHeadIcon").sprite = ResManager.GetHeadIconAtlas().GetSprite(headTable.m_Icon);

        ItemTableGenerate itemTable = DataGenerateManager<ItemTableGenerate>.GetData(PlayerManager.GetInstance().HeadKuangId);
        GetImage("SelfHeadKuangIcon").sprite = ResManager.GetSpecAtlas().GetSprite(itemTable.m_Icon);
        itemTable = DataGenerateManager<ItemTableGenerate>.GetData(PlayerManager.GetInstance().EnemyHeadKuangId);
        GetImage("EnemyHeadKuangIcon").sprite = ResManager.GetSpecAtlas().GetSprite(itemTable.m_Icon);
        GetGameObject("VSanim").SetActive(true);
    }

    /// <summary>
    /// Forwards the duration to every soldier button, each of which runs its own draining
    /// indicator.
    /// </summary>
    public void ShowOMyGad(float time)
    {
        foreach (SoldierItem item in SoldierItems)
        {
            item.ShowOMyGad(time);
        }
    }

    public void HideOMyGad()
    {
        foreach (SoldierItem item in SoldierItems)
        {
            item.HideOMyGad();
        }
    }

    /// <summary>
    /// 设置开始时间
    /// </summary>
    public void SetStartTime(int time)
    {
        // Restarts the match clock; cancelling first keeps two repeating timers from lowering
        // startTime twice per second.
        startTime = time;
        GetText("RemainingTime").text = TurnSecondMinute(startTime);
        CancelInvoke("StartTimeCountdown");
        InvokeRepeating("StartTimeCountdown", 1, 1);
        // When the guide window is open, starting the clock also starts the PVP guide: stages one
        // and two continue as stage two, and stages three and four continue as stage four.
        if (GuideWindow.Instance != null)
        {
            if (PlayerManager.GetInstance().GuiState == GuideState.one || PlayerManager.GetInstance().GuiState == GuideState.two)
            {
                // The stage is stored locally and then reported to the server with action 10125,
                // and a PVPGuideManager is attached for the on-screen steps.
                PlayerManager.GetInstance().GuiState = GuideState.two;
                Dictionary<string, object> GuideMessage = new Dictionary<string, object>();
                GuideMessage.Add("actionId", "10125");
                GuideMessage.Add("stage", (int)PlayerManager.GetInstance().GuiState);
                NetworkManager.SendMessage(GuideMessage);

                pVPGuideManager = gameObject.AddComponent<PVPGuideManager>();
                GuideWindow.Instance.HideTalk(10);
                GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_30"), 10, true);

            }
            else if (PlayerManager.GetInstance().GuiState == GuideState.three || PlayerManager.GetInstance().GuiState == GuideState.four)
            {
                { //第四步 PVP引导
                    // Stage three is raised to four before it is reported, so the server always
                    // receives stage four on this branch.
                    PlayerManager.GetInstance().GuiState = GuideState.four;

                    Dictionary<string, object> GuideMessage = new Dictionary<string, object>();
                    GuideMessage.Add("actionId", "10125");
                    GuideMessage.Add("stage", (int)PlayerManager.GetInstance().GuiState);
                    NetworkManager.SendMessage(GuideMessage);

                    pVPGuideManager = gameObject.AddComponent<PVPGuideManager>();
                    GuideWindow.Instance.HideTalk(10);
                    GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_29"), 10, true);
                }
            }
        }
    }

    /// <summary>
    /// Runs once per second. The clock pauses while the results window is open, and random skills
    /// are refilled one tick after the display has shown 00:00.
    /// </summary>
    private void StartTimeCountdown()
    {
        if (ClearingWindow.Instance != null)
        {
            return;
        }
        // Example: at startTime 1 the tick shows 00:00; the next tick reaches -1 and shows
        // nothing; the tick after that sees -1, stops the timer and calls RandomSkill.
        if (startTime < 0)
        {
            CancelInvoke("StartTimeCountdown");
            RandomSkill();
            return;
        }
        startTime--;
        if (startTime >= 0)
        {
            GetText("RemainingTime").text = TurnSecondMinute(startTime);
            // The low-time alert turns on exactly once, on the tick that reaches 10.
            if (startTime.Equals(10))
            {
                ShowOverDown();
            }
        }
    }

    /// <summary>
    /// 把时长转换成 分:秒
    /// </summary>
    /// <returns></returns>
    private string TurnSecondMinute(int s)
    {
        // Integer division and remainder split seconds into minutes and seconds, so 125 becomes
        // "02:05".
        int min = s / 60;
        int second = s % 60;
        return string.Format("{0:D2}:{1:D2}", min, second);
    }

    /// <summary>
    /// Shows the low-time banner and turns on the game manager's warning object together with it.
    /// </summary>
    public void ShowOverDown()
    {
        GetGameObject("CountDown_Over").SetActive(true);
        FlagGameManager.Instance.JingBao.SetActive(true);
    }

    public void HideOverDown()
    {
        // Once ten or fewer seconds remain, the alert cannot be hidden through this method.
        if (startTime <= 10)
            return;
        GetGameObject("CountDown_Over").SetActive(false);
        FlagGameManager.Instance.JingBao.SetActive(false);

    }

    /// <summary>
    /// Used when the match is ending: it hides the alert and stops both the clock and AI spawning.
    /// </summary>
    public void CloseAllCountDown()
    {
        GetGameObject("CountDown_Over").SetActive(false);
        FlagGameManager.Instance.JingBao.SetActive(false);
        CancelInvoke("StartTimeCountdown");
        CancelInvoke("CreateAI");
    }

    #region 资源进度条
    /// <summary>
    /// 进度条的速度
    /// </summary>
    float speed = 0f;
    /// <summary>
    /// Target fill ratio from 0 to 1 set by the latest EnergyBar call; barProgress is the displayed
    /// ratio that eases toward it.
    /// </summary>
    float progress = 0f;
    float selfBody_Y = 0f;
    float enemyBody_Y = 0f;
    /// <summary>
    /// barStep is barProgress rounded down to tenths and sets the mask position; barProgress itself
    /// drives the highlight and cursor.
    /// </summary>
    float barProgress;
    float barStep;

    /// <summary>
    /// Update animates the bar only while this is true; EnergyBar sets it and OnDisable clears it.
    /// </summary>
    bool isRunProgress = false;

    /// <summary>
    /// 初始化进度条
    /// </summary>
    public void InitEnergyBar(float cur, float Max)
    {
        // Places the bar at once, with no animation, at cur / Max capped at 1, and hides the
        // full-bar effects.
        float ratio = cur / Max > 1 ? 1 : cur / Max;
        speed = 0;
        barProgress = ratio;
        // Rounds down to tenths: 0.57 gives (int)57 = 57, then 57 / 10 = 5, then 5 / 10f = 0.5.
        barStep = (int)(barProgress * 100) / 10 / 10f;
        // With barStep 0.5 the mask goes to 996 × 0.5 - 990 = -492; barStep 0 gives -990 and 1
        // gives 6.
        mask.anchoredPosition3D = Vector3.right * (996f * barStep - 990);
        // The highlight follows the unrounded ratio: 0.57 × 993 + 39 ≈ 605.
        GetRectTransform("SourceGaoGuang").anchoredPosition3D = Vector3.right * (barProgress * 993f + 39);
        GetRectTransform("SourceCursor").position = pos.position;
        GetGameObject("Blink").SetActive(false);
        GetGameObject("MoveSlider").SetActive(false);
        progress = ratio;
    }
    /// <summary>
    /// 刷新进度条
    /// </summary>
    /// <param name="cur">当前资源</param>
    /// <param name="Max">最大资源</param>
    public void EnergyBar(float cur, float Max)
    {
        // Updates stop while the results window is showing.
        if (ClearingWindow.Instance != null)
        {
            isRunProgress = false;
            return;
        }
        float ratio;
        ratio = cur / Max > 1 ? 1 : cur / Max;
        // A rise is animated: speed is the gap per second, so going from 0.2 to 0.5 sets speed to
        // 0.3 and Update closes the gap in about one second.
        if (progress < ratio)
        {
            speed = ratio - progress;
        }
        else
        {
            // A drop, or no change, moves the bar straight to the new ratio with no animation.
            speed = 0;
            barProgress = ratio;
            barStep = (int)(barProgress * 100) / 10 / 10f;
            mask.anchoredPosition3D = Vector3.right * (996f * barStep - 990);
            GetRectTransform("SourceGaoGuang").anchoredPosition3D = Vector3.right * (barProgress * 993f + 39);
            GetRectTransform("SourceCursor").position = pos.position;
        }
        // Stored on both branches, so the next call measures its gap from this value.
        progress = ratio;
        isRunProgress = true;
    }

    /// <summary>
    /// Advances the bar animation each frame, but only while connected, no results window is open
    /// and EnergyBar has started the bar.
    /// </summary>
    private void Update()
    {
        if (!NetworkManager.IsConnect)
            return;

        // While results are shown, every bar value is set back to zero.
        if (ClearingWindow.Instance != null)
        {
            barProgress = barStep = speed = progress = 0f;
            return;
        }

        if (!isRunProgress)
        {
            return;
        }
        // Below full, the bar eases toward the target and the full-bar effects stay off.
        if (barProgress < 1)
        {
            // barProgress stops at the target, so the bar shows full only when resources are.
            barProgress = Mathf.Min(barProgress + speed * Time.deltaTime, progress);

            // With speed 0 the bar has already been placed by EnergyBar or InitEnergyBar, so no
            // layout is redone.
            if (speed != 0)
            {
                barStep = (int)(barProgress * 100) / 10 / 10f;
                mask.anchoredPosition3D = Vector3.right * (996f * barStep - 990);
                GetRectTransform("SourceGaoGuang").anchoredPosition3D = Vector3.right * (barProgress * 993f + 39);
                GetRectTransform("SourceCursor").position = pos.position;
            }

            if (GetGameObject("Blink").activeSelf)
            {
                GetGameObject("Blink").SetActive(false);
            }
            if (GetGameObject("MoveSlider").activeSelf)
            {
                GetGameObject("MoveSlider").SetActive(false);
            }
        }
        else
        {
            // A full bar pins the mask at 6, the barStep = 1 position, and keeps the blink and
            // moving-slider effects on.
            mask.anchoredPosition3D = Vector3.right * 6;
            GetRectTransform("SourceGaoGuang").anchoredPosition3D = Vector3.right * (barProgress * 993f + 39);
            GetRectTransform("SourceCursor").position = pos.position;

            if (!GetGameObject("Blink").activeSelf)
            {
                GetGameObject("Blink").SetActive(true);
            }
            if (!GetGameObject("MoveSlider").activeSelf)
            {
                GetGameObject("MoveSlider").SetActive(true);
            }
        }
    }
    #endregion

    #region AI

    /// <summary>
    /// The first AI spawn comes after 10 seconds and then one every 15 seconds until CancelInvoke.
    /// </summary>
    private void RepeatingCreateAI()
    {
        CancelInvoke("CreateAI");
        InvokeRepeating("CreateAI", 10, 15);
    }

    /// <summary>
    /// Picks a random entry from the player's own soldier list and requests that soldier for the
    /// enemy, using the same spawn action id as a soldier button click.
    /// </summary>
    private void CreateAI()
    {
        if (PlayerManager.GetInstance().SoldierLvDic.Count == 0)
        {
            return;
        }
        // The integer overload of Random.Range excludes its upper bound, so the index is always a
        // valid entry.
        int index = UnityEngine.Random.Range(0, PlayerManager.GetInstance().SoldierLvDic.Count);
        string soldierId = PlayerManager.GetInstance().SoldierLvDic.ElementAt(index).Key;
        int lv = PlayerManager.GetInstance().SoldierLvDic.ElementAt(index).Value;
        Dictionary<string, object> msg = new Dictionary<string, object>();
        msg.Add("actionId", "10055");
        msg.Add("soldierId", soldierId);
        msg.Add("level", lv);
        msg.Add("playerId", PlayerManager.GetInstance().EnemyId);
        NetworkManager.SendMessage(msg);
    }
    #endregion

    public void Click()
    {
    }
    bool isGuide = true;
    /// <summary>
    /// Highlights one random skill slot at random, but only during guide stage two, while the guide
    /// window is open, results are not shown and no highlight is already active.
    /// </summary>
    private void GuideRandomSkill()
    {
        if (GuideWindow.Instance == null || ClearingWindow.Instance != null)
        {
            return;
        }
        if (PlayerManager.GetInstance().GuiState != GuideState.two)
            return;
        if (!(GuideWindow.Instance.IsGuiding()))
        {
            GuideWindow.Instance.Restore();
            GuideWindow.Instance.AddGuideEvent(() =>
            {
                GuideWindow.Instance.AddGuide(RandomSkillItems[UnityEngine.Random.Range(0, RandomSkillItems.Count)].gameObject);
            });
            GuideWindow.Instance.Next(2, GuideState.two);
        }
    }

    /// <summary>
    /// 资源引导
    /// </summary>
    public void GuideResources()
    {
        // Prompts the player toward the upgrade button; in any stage other than two it does
        // nothing.
        if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
        {
            GuideWindow.Instance.HideTalk(11);
            GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_28"), 11, false);
            GuideWindow.Instance.Restore();
            GuideWindow.Instance.AddGuideEvent(() =>
            {
                GuideWindow.Instance.AddGuide(GetGameObject("UpGradeBtn"));
            });
            GuideWindow.Instance.Next(2, GuideState.two);
        }
    }

    /// <summary>
    /// Highlights the soldier button at this index during guide stage two or four; the index
    /// follows SoldierItems order, and other stages do nothing.
    /// </summary>
    public void GuideSoldier(int index)
    {
        if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
        {
            GuideWindow.Instance.Restore();
            // The lambda runs later inside the guide window and reads SoldierItems at that time,
            // not at the moment of this call.
            GuideWindow.Instance.AddGuideEvent(() =>
            {
                GuideWindow.Instance.AddGuide(SoldierItems[index].gameObject);
            });
            GuideWindow.Instance.Next(2, GuideState.two);
        }
        else if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
        {
            GuideWindow.Instance.Restore();
            GuideWindow.Instance.AddGuideEvent(() =>
            {
                GuideWindow.Instance.AddGuide(SoldierItems[index].gameObject);
            });
            GuideWindow.Instance.Next(2, GuideState.four);
        }

    }

    /// <summary>
    /// Highlights a random skill slot, only during guide stage four.
    /// </summary>
    public void GuideSkill(int index)
    {
        if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
        {
            GuideWindow.Instance.Restore();
            GuideWindow.Instance.AddGuideEvent(() =>
            {
                GuideWindow.Instance.AddGuide(RandomSkillItems[index].gameObject);
            });
            GuideWindow.Instance.Next(2, GuideState.four);
        }

    }

    /// <summary>
    /// Highlights the fixed skill at index when IsUse reports true, opening the guide window first
    /// if needed, and keeps the current guide stage.
    /// </summary>
    public bool GuideFixedSkill(int index)
    {
        bool isUse = FixedSkillItems[index].IsUse();
        if (isUse)
        {
            if (GuideWindow.Instance == null)
            {
                UIManager.OpenUIWindow<GuideWindow>();
            }
            GuideWindow.Instance.Restore();
            GuideWindow.Instance.AddGuideEvent(() =>
            {
                GuideWindow.Instance.AddGuide(FixedSkillItems[index].gameObject);
            });
            GuideWindow.Instance.Next(2, PlayerManager.GetInstance().GuiState);
        }
        // Returns true when the skill was not usable and no highlight was shown.
        return !isUse;
    }

    #region 提示

    /// <summary>
    /// Called by the timer that ShowTips schedules.
    /// </summary>
    private void HideTips()
    {
        TipsObj.SetActive(false);
    }

    public void ShowTips()
    {
        TipsObj.transform.Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("MainUi_1");
        TipsObj.SetActive(true);
        // Cancelling first restarts the 1.8-second timer, so repeated calls keep the tip visible
        // 1.8 seconds after the last call.
        CancelInvoke("HideTips");
        Invoke("HideTips", 1.8f);
    }

    #endregion

    #region 实例化士兵错误 

    /// <summary>
    /// Every soldier button receives the spawned id; the matching one starts its cooldown, and all
    /// of them accept clicks again.
    /// </summary>
    public void CreateSoldierData(string id)
    {
        foreach (SoldierItem s in SoldierItems)
        {
            s.CreateSoldierData(id);
        }
    }

    /// <summary>
    /// Re-enables clicking on every button after a spawn request is rejected.
    /// </summary>
    public void CreateSoldierError()
    {
        foreach (SoldierItem s in SoldierItems)
        {
            s.CreateSoldierError();
        }
    }
    #endregion
}
