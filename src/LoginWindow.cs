/*
 * Drives the main menu shown after login. Five tab bodies sit side by side inside one Body panel,
 * and switching tabs slides Body left by a multiple of its width while the tab buttons swap their
 * ON and OFF children. Each tab fills itself from singleton managers and reuses pooled item
 * objects, which are hidden and reactivated rather than destroyed; several tabs send a server
 * request first and are drawn when public methods such as InitShopGoodBody, RefreshMyFriend or
 * UseFormation are called from outside. Coin and diamond labels tween toward the player's totals
 * when global refresh events fire. OnOpen must keep its order, because Translation ends by calling
 * InitGroup, which needs CurGroupNumber set by InitFormationGroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoginWindow : UIWindowBase
{
    public enum ToggleState { MainToggle, ShopToggle, SkillToggle, FormationToggle, FriendToggle };
    /// <summary>
    /// Identifies which of the five tab bodies is showing; each tab handler returns early when
    /// toggleSate already equals its own value, so a repeated click neither replays the slide nor
    /// resends requests.
    /// </summary>
    [HideInInspector]
    public ToggleState toggleSate = ToggleState.MainToggle;    
    /// <summary>
    /// CurToggle is the tab button now marked selected and OldToggle the one before it; SetToggle
    /// reads both, so every switch copies CurToggle into OldToggle before changing CurToggle.
    /// InitTitlePos seeds both with MainToggle when none is set.
    /// </summary>
    private RectTransform CurToggle;
    private RectTransform OldToggle;

    /// <summary>
    /// Object pools for the list views: each list only grows, entries beyond the current data are
    /// deactivated rather than destroyed, and the Init methods address pooled entries by index so
    /// entry i always shows data item i.
    /// </summary>
    private List<SkillItem> skillItems = new List<SkillItem>();
    private List<SkinItem> skinItems = new List<SkinItem>();
    private List<FriendItem> friends = new List<FriendItem>();
    private List<AddFriendItem> addFriends = new List<AddFriendItem>();
    private List<MoneyItem> moneys = new List<MoneyItem>();
    private List<ShopItem> shopItems = new List<ShopItem>();
    private List<GoodItem> GoodItems = new List<GoodItem>();

    /// <summary>
    /// Sub-page states of the friend, shop and skill tabs; shopState decides which shop sub-toggle
    /// MoveShopByState re-fires after the shop slide, and skillState picks the dictionary that
    /// InitSkillItem and ChangeSkillItem walk.
    /// </summary>
    public FriendToggleState friendState;
    public ShopToggleState shopState;
    public SkillToggleState skillState;

    /// <summary>
    /// Formation slots set up in the scene: FormationGroups are the selectable groups, numbered
    /// 1..N by InitFormationGroup, and FormationSoldierGroups are the soldier slots filled by index
    /// from the saved list of the shown group, so a saved list must not be longer than this list.
    /// </summary>
    public List<Group> FormationGroups = new List<Group>();
    public List<SoldierGroup> FormationSoldierGroups = new List<SoldierGroup>();
    public List<SkillGroup> FormationSkillGroups = new List<SkillGroup>();
    [HideInInspector]
    public int CurGroupNumber = 1;
    /// <summary>
    /// True when the shown group is the one in use; it makes the use button show the Login_20 tip
    /// instead of sending a request.
    /// </summary>
    private bool IsCurGroupUse = false;
    [HideInInspector]
    public Group CurGroup;

    /// <summary>
    /// Set in Awake and read by the static GoCoinShop and GoDiamondShop, so those work only once
    /// this window has been created.
    /// </summary>
    public static LoginWindow Instance;
    private long uuid;
    /// <summary>
    /// Guards the one-point font shrink in Translation so that repeated calls do not shrink the
    /// friend labels again.
    /// </summary>
    private bool friendLabelsShrunk;
    //商店布局中商品，用来添加新手引导，或者刷新单个商品
    public ShopItem curShopItem;
    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Prepares the window on each opening; the root stays hidden while GameManager reports no
    /// login. InitFormationGroup must come before Translation, because Translation ends in
    /// InitGroup, which reads CurGroupNumber and indexes FormationGroups with it.
    /// </summary>
    public override void OnOpen()
    {
        if(!GameManager.Instance.IsLogin)
        {
            m_uiRoot.SetActive(false);
        }
        InitEvent();
        InitFormationGroup();
        InitTab();
        //进入过场动画前，先让主窗口移动，这样过场动画之后是正确的
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + 1000);
        AudioPlayManager.PlayMusic2D("BGM2", 1, 1f, true, 0.5f, 0f);

        //初始化过场动画
        if (PlayerManager.GetInstance().beforeStage != PlayerManager.GetInstance().stage)
        {
            UIManager.OpenUIWindow<DanShowWindow>();
        }

        //新增顶部状态栏
        if (TweenControlWindow.Instance == null)
        {
            UIManager.OpenUIWindow<TweenControlWindow>();
        }
        else
        {
            TweenControlWindow.Instance.gameObject.SetActive(true);
        }
        GameManager.SetOrthographicSize();
        Translation();
    }
    //固定界面文字翻译。其他需要翻译的界面会有自己的翻译方法
    public void Translation()
    {
        // Only the ON child of each tab button is written here, so the label text changes on the
        // selected-state child alone.
        GetRectTransform("MainToggle").Find("ON").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_0");
        GetRectTransform("ShopToggle").Find("ON").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_1");
        GetRectTransform("SkillToggle").Find("ON").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_2");
        GetRectTransform("FormationToggle").Find("ON").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_3");
        GetRectTransform("FriendToggle").Find("ON").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_4");
        GetRectTransform("SoldierBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_5");
        GetRectTransform("SkillBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_6");
        GetRectTransform("SkinBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_7");
        GetRectTransform("FormationSaveBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_22");
        GetText("GoodsLabel").text = GameManager.GetLanguageByString("Login_8");
        GetText("CoinLabel").text = GameManager.GetLanguageByString("Login_9");
        GetText("SoldierTitle").text = GameManager.GetLanguageByString("Login_10");
        GetText("FriendTitle").text = GameManager.GetLanguageByString("Login_11");
        GetText("Placeholder").text = GameManager.GetLanguageByString("Login_12");
        GetText("SearchText").text = GameManager.GetLanguageByString("Login_13");
        GetText("MyFriendLabel").text = GameManager.GetLanguageByString("Login_14");
        GetText("AddFriendLabel").text = GameManager.GetLanguageByString("Login_15");
        // Language type 1 shows the diamond entry points and shrinks the two friend labels by one
        // point, once however often the window translates.
        if (PlayerPrefs.GetInt("LanguageType") == 1)
        {
            GetGameObject("DiamondBtn").SetActive(true);
            GetGameObject("DiamondToggle").SetActive(true);
            if (!friendLabelsShrunk)
            {
                GetText("MyFriendLabel").fontSize -= 1;
                GetText("AddFriendLabel").fontSize -= 1;
                friendLabelsShrunk = true;
            }
        }

        // InitGroup runs last so the formation use button also gets its text in the current
        // language; a later call to Translation therefore also redraws the state of the shown
        // formation.
        InitGroup();
    }

    //初始化底部导航栏，保证必须有唯一的首页
    private void InitTab()
    {
        // Only one HomeWindow may exist: a new one is opened and parented under MainToggleBody
        // only when no instance is registered.
        if (HomeWindow.Instance == null)
        {
            UIManager.OpenUIWindow<HomeWindow>().transform.SetParent(GetRectTransform("MainToggleBody"));
        }
    }

    //初始化监听事件
    private void InitEvent()
    {
        // Binds click handlers to the child objects found by these names; OnOpen runs this on
        // every opening.
        AddOnClickListener("CoinBtn", OnCoinBtnClick);
        AddOnClickListener("DiamondBtn", OnDiamondBtnClick);
        AddOnClickListener("SoldierBtn", OnClickSoldierBtn);
        AddOnClickListener("SkillBtn", OnClickSkillBtn);
        AddOnClickListener("SkinBtn", OnClickSkinBtn);
        AddOnClickListener("FormationUseBtn", OnClickFormationUseBtn);
        AddOnClickListener("FormationSaveBtn", OnClickFormationSaveBtn);
        AddOnClickListener("SearchBtn", OnClickSearchBtn);
        //刷新金币钻石数量,添加之前需要先移除全局事件，因为回到起始界面时并没有销毁该对象
        GlobalEvent.RemoveEvent(UIEventType.RefreshCoin, RefreshCoin);
        GlobalEvent.RemoveEvent(UIEventType.RefreshDiamond, RefreshDiamond);
        GlobalEvent.AddEvent(UIEventType.RefreshCoin, RefreshCoin);
        GlobalEvent.AddEvent(UIEventType.RefreshDiamond, RefreshDiamond);
    }
    private void Start()
    {
        // Start runs once for the lifetime of the object, so the tab bodies are placed only on the
        // first activation, using Body's width at that moment.
        InitTitlePos();
    }
    private void InitTitlePos()
    {
        // Places the five tab bodies side by side at multiples of Body's width; with a width of
        // 1080 the shop body sits at x 1080 and the friend body at 4320, and each tab switch moves
        // Body to the negative of its body's offset, for example -1080 for the shop.
        GetRectTransform("MainToggleBody").anchoredPosition = Vector2.zero;
        GetRectTransform("ShopToggleBody").anchoredPosition = new Vector2(GetRectTransform("Body").rect.width, 0);
        GetRectTransform("SkillToggleBody").anchoredPosition = new Vector2(GetRectTransform("Body").rect.width * 2, 0);
        GetRectTransform("FormationToggleBody").anchoredPosition = new Vector2(GetRectTransform("Body").rect.width * 3, 0);
        GetRectTransform("FriendToggleBody").anchoredPosition = new Vector2(GetRectTransform("Body").rect.width * 4, 0);
        // CurToggle is seeded only when empty, so a tab chosen earlier is kept. OldToggle starts
        // equal to CurToggle, which SetToggle handles because it turns the current tab on after
        // turning the old one off.
        if (CurToggle == null)
        {
            CurToggle = GetRectTransform("MainToggle");
            OldToggle = CurToggle;
        }

    }

    //初始化阵型消息
    private void InitFormationGroup()
    {
        // Numbers the groups 1..N in list order and unlocks only the first; whenever the list is
        // not empty CurGroupNumber goes back to 1, so each opening starts on group 1.
        for (int i = 0; i < FormationGroups.Count; i++)
        {
            FormationGroups[i].GroupNumber = i + 1;
            if (i == 0)
            {
                FormationGroups[i].Unlock();
                CurGroupNumber = i + 1;
            }
        }
    }

    public void UpdateCoin(int num)
    {
        //执行动画
        int c = num;
        if (c > 300)
        {
            c = 300;
        }
        c /= 10;
        if (c < 1)
        {
            c = 1;
        }
        Text coinText = GetText("CoinText");

        // Tweens the coin label from the number it currently shows to num over three seconds,
        // writing the floored value on each update so the label always holds a whole number; the
        // label text must parse as a number before the call, since it is the tween's start value.
        DOTween.To((value) =>
        {
            coinText.text = Mathf.Floor(value).ToString();
        }, float.Parse(coinText.text), num, 3f);
    }

    /// <summary>
    /// Works like UpdateCoin(int), applied to the diamond label.
    /// </summary>
    public void UpdateDiamond(int num)
    {
        //执行动画
        int c = num;
        if (c > 300)
        {
            c = 300;
        }
        c /= 10;
        if (c < 1)
        {
            c = 1;
        }
        Text DiamondText = GetText("DiamondText");
        DOTween.To((value) =>
        {
            DiamondText.text = Mathf.Floor(value).ToString();
        }, float.Parse(DiamondText.text), num, 3f);
    }

    //点击主界面中的金币按钮
    private void OnCoinBtnClick(InputUIOnClickEvent inputEvent)
    {
        // The coin sub-page is chosen before MoveShop so the shop opens on it; if the shop tab is
        // already showing, MoveShop does nothing and the sub-page is not switched.
        SoundManager.BtnClickSFX();
        shopState = ShopToggleState.Coin;
        MoveShop();
    }

    /// <summary>
    /// Static entry for other windows; it behaves like the coin button but goes through Instance.
    /// </summary>
    public static void GoCoinShop()
    {
        SoundManager.BtnClickSFX();
        Instance.shopState = ShopToggleState.Coin;
        Instance.MoveShop();
    }
    //点击主界面中的钻石按钮
    private void OnDiamondBtnClick(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        shopState = ShopToggleState.Diamond;
        MoveShop();
    }

    /// <summary>
    /// Static entry that opens the shop on the diamond sub-page through Instance.
    /// </summary>
    public static void GoDiamondShop()
    {
        SoundManager.BtnClickSFX();
        Instance.shopState = ShopToggleState.Diamond;
        Instance.MoveShop();
    }
    /// <summary>
    /// Handler for the global RefreshCoin event. A label reading -1, or a label above the new
    /// total, is set at once, so decreases jump; only increases animate, over 1.5 s from the value
    /// shown.
    /// </summary>
    void RefreshCoin(params object[] args)
    {
        Text coinText = GetText("CoinText");
        if (coinText.text.Equals("-1"))
        {
            coinText.text = PlayerManager.GetInstance().Coin.ToString();
            return;
        }
        else if (int.Parse(coinText.text) > PlayerManager.GetInstance().Coin)
        {
            coinText.text = PlayerManager.GetInstance().Coin.ToString();
            return;
        }
        //执行动画
        int c = PlayerManager.GetInstance().Coin;
        if (c > 300)
        {
            c = 300;
        }
        c /= 10;
        if (c < 1)
        {
            c = 1;
        }
        DOTween.To((value) =>
        {
            coinText.text = Mathf.Floor(value).ToString();
        }, float.Parse(coinText.text), PlayerManager.GetInstance().Coin, 1.5f).SetDelay(c / 22 * 0.5f);
    }
    /// <summary>
    /// Same rules as RefreshCoin for the diamond label; here the tween looks the label up by name
    /// on each update instead of using the local reference.
    /// </summary>
    void RefreshDiamond(params object[] args)
    {
        Text DiamondText = GetText("DiamondText");
        if (DiamondText.text.Equals("-1"))
        {
            DiamondText.text = PlayerManager.GetInstance().Diamond.ToString();
            return;
        }
        else if (int.Parse(DiamondText.text) > PlayerManager.GetInstance().Diamond)
        {
            DiamondText.text = PlayerManager.GetInstance().Diamond.ToString();
            return;
        }
        //执行动画
        int c = PlayerManager.GetInstance().Diamond;
        if (c > 300)
        {
            c = 300;
        }
        c /= 10;
        if (c < 1)
        {
            c = 1;
        }
        DOTween.To((value) =>
        {
            GetText("DiamondText").text = Mathf.Floor(value).ToString();
        }, float.Parse(GetText("DiamondText").text), PlayerManager.GetInstance().Diamond, 1.5f).SetDelay(c / 22 * 0.5f);
    }
    //点击士兵按钮
    private void OnClickSoldierBtn(InputUIOnClickEvent e)
    {
        // The three sub-buttons swap sprites and text colours so that only the pressed one shows
        // the ON sprite and white text while the others get the OFF sprite and the 10C0FAFF
        // colour.
        SoundManager.BtnClickSFX();
        // skillState must be set before InitSkillItem, which picks its dictionary from it.
        skillState = SkillToggleState.Soldier;
        GetImage("SoldierBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_ON");
        GetImage("SkillBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_OFF");
        GetImage("SkinBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_OFF");
        GetRectTransform("SoldierBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[FFFFFFFF]");
        GetRectTransform("SkillBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[10C0FAFF]");
        GetRectTransform("SkinBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[10C0FAFF]");
        InitSkillItem();
    }

    //点击技能按钮
    private void OnClickSkillBtn(InputUIOnClickEvent e)
    {
        SoundManager.BtnClickSFX();
        skillState = SkillToggleState.Skill;
        GetImage("SoldierBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_OFF");
        GetImage("SkillBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_ON");
        GetImage("SkinBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_OFF");
        GetRectTransform("SoldierBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[10C0FAFF]");
        GetRectTransform("SkillBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[FFFFFFFF]");
        GetRectTransform("SkinBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[10C0FAFF]");
        InitSkillItem();
        // The guide is advanced only when a GuideWindow instance exists.
        if(GuideWindow.Instance!=null)
        {
            GuideWindow.Instance.Next(2,GuideState.five);
        }
    }

    //点击皮肤按钮
    private void OnClickSkinBtn(InputUIOnClickEvent inputEvent)
    {
        // skillState is not changed here; the skin list is built by InitSkinItem from its own
        // data.
        SoundManager.BtnClickSFX();
        GetImage("SoldierBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_OFF");
        GetImage("SkillBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_OFF");
        GetImage("SkinBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_ON");
        GetRectTransform("SoldierBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[10C0FAFF]");
        GetRectTransform("SkillBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[10C0FAFF]");
        GetRectTransform("SkinBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[FFFFFFFF]");
        InitSkinItem();
    }

    //初始化皮肤界面: 有皮肤数据的士兵
    private void InitSkinItem()
    {
        // The skill and skin pools share SkillContent, so both are hidden before the skin entries
        // are shown again.
        HideSkillItem();
        HideSkinItem();
        // Each entry of SoldierSkinDataArr is turned into a string key for the soldier table
        // lookup; entry i goes to pooled skin item i, which is created from the SkinItem template
        // when the pool is still too short.
        ArrayList arr = SkinManager.GetInstance().SoldierSkinDataArr;
        for (int i = 0; i < arr.Count; i++)
        {
            if ((i + 1) > skinItems.Count)
            {
                GameObject skin = GameObjectManager.CreateGameObject(GetGameObject("SkinItem"), GetGameObject("SkillContent"));
                skin.GetComponent<RectTransform>().localScale = Vector3.one;
                skinItems.Add(skin.GetComponent<SkinItem>());
            }
            skinItems[i].gameObject.SetActive(true);
            skinItems[i].InitSkinItem(DataGenerateManager<SoldierTableGenerate>.GetData(arr[i].ToString()));
        }
    }

    //隐藏皮肤数组中的对象
    private void HideSkinItem()
    {
        for (int i = 0; i < skinItems.Count; i++)
        {
            skinItems[i].gameObject.SetActive(false);
        }
    }

    //初始化技能界面
    public void InitSkillItem()
    {
        // Both pools share SkillContent, so hiding both first leaves visible only the entries
        // reactivated below.
        HideSkillItem();
        HideSkinItem();
        int index = 0;
        Dictionary<string, SoldierDicData> skillDic = null;
        Dictionary<string, SkillData> skillsDic = null;
        // Soldier reads soldierDicData and Skill reads skillData; the branch below then walks
        // whichever dictionary belongs to skillState.
        switch (skillState)
        {
            case SkillToggleState.Soldier:
                skillDic = new Dictionary<string, SoldierDicData>();
                skillDic = SkillDataManager.GetInstance().soldierDicData;
                break;
            case SkillToggleState.Skill:
                skillsDic = new Dictionary<string, SkillData>();
                skillsDic = SkillDataManager.GetInstance().skillData;
                break;
        }
        if(skillState.Equals(SkillToggleState.Soldier))
        {
            // Item positions follow the dictionary's enumeration order; ChangeSkillItem walks the
            // same dictionary in the same order to find a key's pool index, so the two must stay
            // in step.
            foreach (KeyValuePair<string, SoldierDicData> item in skillDic)
            {
                // New pool entries are created from the SkillItem template and initialised at
                // once, existing ones are reactivated and re-initialised; with 5 soldiers and 3
                // pooled items, items 0 to 2 are reused and items 3 and 4 created.
                if ((index + 1) > skillItems.Count)
                {
                    GameObject skill = GameObjectManager.CreateGameObject(GetGameObject("SkillItem"), GetGameObject("SkillContent"));
                    skill.GetComponent<RectTransform>().localScale = Vector3.one;
                    skill.GetComponent<SkillItem>().InitUI(item.Key, item.Value.SoldierLv, (int)skillState, SkillDataManager.GetInstance().soldierDicData[item.Key].SoldierDicisActive);
                    skillItems.Add(skill.GetComponent<SkillItem>());
                }
                else
                {
                    skillItems[index].gameObject.SetActive(true);
                    skillItems[index].InitUI(item.Key, item.Value.SoldierLv, (int)skillState, SkillDataManager.GetInstance().soldierDicData[item.Key].SoldierDicisActive);
                }
                index++;
            }
        }
        else
        {
            foreach (KeyValuePair<string, SkillData> item in skillsDic)
            {
                if ((index + 1) > skillItems.Count)
                {
                    GameObject skill = GameObjectManager.CreateGameObject(GetGameObject("SkillItem"), GetGameObject("SkillContent"));
                    skill.GetComponent<RectTransform>().localScale = Vector3.one;
                    skill.GetComponent<SkillItem>().InitUI(item.Key, item.Value.SkillLv, (int)skillState, SkillDataManager.GetInstance().skillData[item.Key].SkillDicisActive);
                    skillItems.Add(skill.GetComponent<SkillItem>());
                }
                else
                {
                    skillItems[index].gameObject.SetActive(true);
                    skillItems[index].InitUI(item.Key, item.Value.SkillLv, (int)skillState, SkillDataManager.GetInstance().skillData[item.Key].SkillDicisActive);
                }
                index++;
            }
        }        
    }
    //隐藏技能数组中的对象
    private void HideSkillItem()
    {
        for (int i = 0; i < skillItems.Count; i++)
        {
            skillItems[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Asks every pooled skill item, shown or hidden, to refresh its coin display.
    /// </summary>
    public void UpdateCoin()
    {
        for (int i = 0; i < skillItems.Count; i++)
        {
            skillItems[i].UpdateCoin();
        }
    }

    //去刷新单个
    public void ChangeSkillItem(string key, int level, int toggle)
    {
        // Finds the pool index of key by counting dictionary entries until the key matches, which
        // relies on InitSkillItem having filled the pool in the same enumeration order; the third
        // key refreshes skillItems[2], and a key missing from the dictionary changes nothing.
        int count = 0;
        SkillToggleState Toggle = (SkillToggleState)toggle;
        switch (Toggle)
        {
            case SkillToggleState.Soldier:
                Dictionary<string, SoldierDicData> skillDic = new Dictionary<string, SoldierDicData>();
                skillDic = SkillDataManager.GetInstance().soldierDicData;
                foreach (KeyValuePair<string, SoldierDicData> item in skillDic)
                {
                    if (key == item.Key)
                    {
                        skillItems[count].InitUI(item.Key, item.Value.SoldierLv, (int)skillState, SkillDataManager.GetInstance().soldierDicData[item.Key].SoldierDicisActive);
                        return;
                    }
                    count++;
                }
                break;
            case SkillToggleState.Skill:
                Dictionary<string, SkillData> skillsDic = new Dictionary<string, SkillData>();
                skillsDic = SkillDataManager.GetInstance().skillData;
                foreach (KeyValuePair<string, SkillData> item in skillsDic)
                {
                    if (key == item.Key)
                    {
                        skillItems[count].InitUI(item.Key, item.Value.SkillLv, (int)skillState, SkillDataManager.GetInstance().skillData[item.Key].SkillDicisActive);
                        return;
                    }
                    count++;
                }
                break;
        }
    }
    //去刷新单个，这个是比较火爆的一个接口
    public void ChangeSkillItem(string key, int toggle)
    {
        int count = 0;
        // An empty pool means the skill tab has not been built yet, so there is nothing to
        // refresh.
        if (skillItems.Count == 0)//首次登录
        {
            return;
        }
        // Only refreshes when the change belongs to the list currently shown, since the pool holds
        // the entries of one dictionary at a time; the other list is redrawn when InitSkillItem
        // rebuilds it.
        if ((int)skillState == toggle)
        {
            SkillToggleState Toggle = (SkillToggleState)toggle;
            switch (Toggle)
            {
                case SkillToggleState.Soldier:
                    Dictionary<string, SoldierDicData> skillDic = new Dictionary<string, SoldierDicData>();
                    skillDic = SkillDataManager.GetInstance().soldierDicData;
                    foreach (KeyValuePair<string, SoldierDicData> item in skillDic)
                    {
                        if (key == item.Key)
                        {
                            skillItems[count].InitUI(item.Key, item.Value.SoldierLv, (int)skillState, SkillDataManager.GetInstance().soldierDicData[item.Key].SoldierDicisActive);
                            return;
                        }
                        count++;
                    }
                    break;
                case SkillToggleState.Skill:
                    Dictionary<string, SkillData> skillsDic = new Dictionary<string, SkillData>();
                    skillsDic = SkillDataManager.GetInstance().skillData;
                    foreach (KeyValuePair<string, SkillData> item in skillsDic)
                    {
                        if (key == item.Key)
                        {
                            skillItems[count].InitUI(item.Key, item.Value.SkillLv, (int)skillState, SkillDataManager.GetInstance().skillData[item.Key].SkillDicisActive);
                            return;
                        }
                        count++;
                    }
                    break;
            }
        }
        

    }
    #region "阵型"
    //入口
    public void InitGroup()
    {
        // A non-empty SoldierDic is taken as proof that a formation was saved before; otherwise
        // the use button only gets the Login_17 text.
        if (GroupDataManager.GetInstance().SoldierDic.Count > 0)//说明已经保存过一次了
        {
            // CurUseGroupId is a string parsed to int on each call and must hold a number. When it
            // matches, the shown group is marked in use, the button gets the gray material and
            // that group is selected through PitchOn.
            if (CurGroupNumber.Equals(int.Parse(GroupDataManager.GetInstance().CurUseGroupId)))
            {
                IsCurGroupUse = true;
                GetRectTransform("FormationUseBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_16");
                GetImage("FormationUseBtn").material = ResManager.GetUIGray();
                CurGroup = FormationGroups[CurGroupNumber - 1];
                CurGroup.PitchOn();
            }
            else
            {
                IsCurGroupUse = false;
                GetRectTransform("FormationUseBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_17");
                GetImage("FormationUseBtn").material = null;
            }
            // Soldier slot k shows the k-th saved entry of the shown group; slots past the end of
            // the saved list keep their current content.
            if (GroupDataManager.GetInstance().SoldierDic.ContainsKey(CurGroupNumber.ToString()))
            {
                for (int k = 0; k < GroupDataManager.GetInstance().SoldierDic[CurGroupNumber.ToString()].Count; k++)
                {
                    FormationSoldierGroups[k].SetInfo(GroupDataManager.GetInstance().SoldierDic[CurGroupNumber.ToString()][k]);
                }
            }
        }
        else
        {
            GetRectTransform("FormationUseBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_17");
        }
    }   
    //清空
    public void FormationClear()
    {
        // Resets every soldier slot and returns the use button to its not-in-use text and normal
        // material; the saved data in GroupDataManager is not touched here.
        foreach (SoldierGroup item in FormationSoldierGroups)
        {
            item.Clear();
        }
        IsCurGroupUse = false;
        GetRectTransform("FormationUseBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_17");
        GetImage("FormationUseBtn").material = null;
    }
    //阵型是否可以携带
    private void OnClickFormationUseBtn(InputUIOnClickEvent e)
    {
        SoundManager.BtnClickSFX();
        // The checks run in a fixed order: an unsaved group shows Login_19, the group already in
        // use shows Login_20, a formation with any unselected slot shows Login_18, and only a
        // saved, unused group with every slot selected sends the use request with its number.
        bool bIsUse = true;
        foreach (SoldierGroup item in FormationSoldierGroups)
        {
            if (!item.IsSelect)
            {
                bIsUse = false;
                break;
            }
        }
        if(!GroupDataManager.GetInstance().SaveGroupId.Contains(CurGroupNumber.ToString()))
        {
            GetRectTransform("FormationUseTips").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_19");
            GetGameObject("FormationUseTips").SetActive(true);
            // The tip coroutine is stopped and restarted by name, so repeated clicks restart its
            // 1.8 s timer instead of stacking; Unity's StopCoroutine by string only stops
            // coroutines started by string, which is why both calls use the name.
            StopCoroutine("HideFormationUseTips");
            StartCoroutine("HideFormationUseTips");
        }
        else
        {
            if (IsCurGroupUse)
            {
                GetRectTransform("FormationUseTips").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_20");
                GetGameObject("FormationUseTips").SetActive(true);
                StopCoroutine("HideFormationUseTips");
                StartCoroutine("HideFormationUseTips");
            }
            else
            {
                if (!bIsUse)
                {
                    GetRectTransform("FormationUseTips").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_18");
                    GetGameObject("FormationUseTips").SetActive(true);
                    StopCoroutine("HideFormationUseTips");
                    StartCoroutine("HideFormationUseTips");
                }
                else
                {
                    NetworkManager.SendMessage(new Dictionary<string, object>
                    {
                    { "actionId", "10159" },
                    { "curformation", CurGroupNumber }
                    });
                }
            }
        }        
    }
    //保存阵型
    private void OnClickFormationSaveBtn(InputUIOnClickEvent e)
    {
        SoundManager.BtnClickSFX();
        // Saving needs every slot selected; the request sends the shown group number and its
        // soldier list from SoldierDic, so an entry for CurGroupNumber must exist by then.
        bool bIsUse = true;
        foreach (SoldierGroup item in FormationSoldierGroups)
        {
            if (!item.IsSelect)
            {
                bIsUse = false;
                break;
            }
        }
        if (!bIsUse)
        {
            // The save tip uses the same hide coroutine as the use tip, and that coroutine hides
            // both tips at once.
            GetRectTransform("FormationSaveTips").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_18");
            GetGameObject("FormationSaveTips").SetActive(true);
            StopCoroutine("HideFormationUseTips");
            StartCoroutine("HideFormationUseTips");
        }
        else
        {
            NetworkManager.SendMessage(new Dictionary<string, object>
           {
               { "actionId", "10157" },
               { "formationId",CurGroupNumber},
               { "soldier", GroupDataManager.GetInstance().SoldierDic[CurGroupNumber.ToString()]}
           });
        }
    }
    //阵型使用或保存显示与隐藏
    private IEnumerator HideFormationUseTips()
    {
        // After 1.8 s both tip objects are hidden, whichever one was shown.
        yield return new WaitForSeconds(1.8f);
        GetGameObject("FormationUseTips").SetActive(false);
        GetGameObject("FormationSaveTips").SetActive(false);
        StopCoroutine("HideFormationUseTips");
    }
    //阵型切换时，绘制界面
    public void UpdateGroup(int groupNumber)
    {
        // Selecting the group already shown does nothing. Otherwise every soldier and skill slot
        // is reset with the argument-less SetInfo before the new group's saved soldiers are drawn,
        // so switching from saved group 1 to unsaved group 2 leaves all slots in their reset
        // state.
        if (CurGroupNumber.Equals(groupNumber))
        {
            return;
        }
        CurGroupNumber = groupNumber;
        foreach (SoldierGroup item in FormationSoldierGroups)
        {
            item.SetInfo();
        }
        foreach (SkillGroup item in FormationSkillGroups)
        {
            item.SetInfo();
        }
        if (GroupDataManager.GetInstance().SoldierDic.ContainsKey(groupNumber.ToString()))//判断字典是否含有该key
        {
            for (int k = 0; k < GroupDataManager.GetInstance().SoldierDic[groupNumber.ToString()].Count; k++)
            {
                FormationSoldierGroups[k].SetInfo(GroupDataManager.GetInstance().SoldierDic[groupNumber.ToString()][k]);
            }
        }
        // The use button state is recomputed with the same rules as InitGroup and UseFormation.
        if (CurGroupNumber.Equals(int.Parse(GroupDataManager.GetInstance().CurUseGroupId)))
        {
            IsCurGroupUse = true;
            GetRectTransform("FormationUseBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_16");
            GetImage("FormationUseBtn").material = ResManager.GetUIGray();
        }
        else
        {
            IsCurGroupUse = false;
            GetRectTransform("FormationUseBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_17");
            GetImage("FormationUseBtn").material = null;
        }
    }
    #endregion
    #region "好友部分"
    //根据后台发的来绘制我的好友列表
    private void InitFriends()
    {
        // Friend rows are pooled like the other lists; row i shows FriendList[i] and receives this
        // window.
        for (int i = 0; i < FriendManager.GetInstance().FriendList.Count; i++)
        {
            if ((i + 1) > friends.Count)
            {
                GameObject friend = GameObjectManager.CreateGameObject(GetGameObject("FriendItem"), GetGameObject("FriendContent"));
                friend.GetComponent<RectTransform>().localScale = Vector3.one;
                friend.GetComponent<FriendItem>().InitUI(FriendManager.GetInstance().FriendList[i], this);
                friends.Add(friend.GetComponent<FriendItem>());
            }
            else
            {
                friends[i].gameObject.SetActive(true);
                friends[i].InitUI(FriendManager.GetInstance().FriendList[i], this);
            }
        }
    }
    //隐藏我的好友列表的对象
    private void HideFriends()
    {
        for (int i = 0; i < friends.Count; i++)
        {
            friends[i].gameObject.SetActive(false);
        }
    }

    //添加好友申请列表
    private void InitAddFriends()
    {
        // Apply rows share FriendContent with friend rows, which is why each refresh method hides
        // the other pool as well.
        for (int i = 0; i < FriendManager.GetInstance().ApplyFriendList.Count; i++)
        {
            if ((i + 1) > addFriends.Count)
            {
                GameObject addFriend = GameObjectManager.CreateGameObject(GetGameObject("AddFriendItem"), GetGameObject("FriendContent"));
                addFriend.GetComponent<RectTransform>().localScale = Vector3.one;
                addFriend.GetComponent<AddFriendItem>().InitUI(FriendManager.GetInstance().ApplyFriendList[i], this);
                addFriends.Add(addFriend.GetComponent<AddFriendItem>());
            }
            else
            {
                addFriends[i].gameObject.SetActive(true);
                addFriends[i].InitUI(FriendManager.GetInstance().ApplyFriendList[i], this);
            }
        }
    }
    //隐藏添加好友申请列表的对象
    private void HideAddFriends()
    {
        for (int i = 0; i < addFriends.Count; i++)
        {
            addFriends[i].gameObject.SetActive(false);
        }
    }
    //点击c搜索按钮
    private void OnClickSearchBtn(InputUIOnClickEvent inputEvent)
    {
        SoundManager.BtnClickSFX();
        // IsNumeric only accepts text that fits an int, so the int.Parse below cannot fail; a
        // known friend opens the info window at once, otherwise the id is kept in uuid and sent as
        // a long with a search request.
        if (IsNumeric(GetInputField("SearchIDInput").text))
        {
            if (SearchFriendInfo(int.Parse(GetInputField("SearchIDInput").text)))
            {
                ShowFriendInfo(true);
            }
            else
            {
                uuid = long.Parse(GetInputField("SearchIDInput").text);
                NetworkManager.SendMessage(new Dictionary<string, object>
                {
                    { "actionId", 10013 },
                    { "playerId", uuid }
                });
            }
        }
        else
        {
            // Input that does not parse, including an empty field, replaces the field text with
            // the Login_12 string and shows a three-second notice.
            GetInputField("SearchIDInput").text = GameManager.GetLanguageByString("Login_12");
            GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_4"), 3f);
        }
    }
    //判断是否为纯数字
    private bool IsNumeric(string oText)
    {
        // Uses Convert.ToInt32 and treats any exception as not numeric, so text with a sign or
        // surrounding spaces such as " -12 " passes, while a value beyond the int range such as
        // 3000000000 fails.
        try
        {
            Convert.ToInt32(oText);
            return true;
        }
        catch
        {
            return false;
        }
    }   
    //在现有好友列表中查找
    public bool SearchFriendInfo(long UUID)
    {
        // Linear search of FriendList by id; on the first match it stores that friend as
        // curFriendItemData and copies its id into uuid, and ShowFriendInfo then shows
        // curFriendItemData.
        bool isSearch = false;
        for (int i = 0; i < FriendManager.GetInstance().FriendList.Count; i++)
        {
            if (UUID == FriendManager.GetInstance().FriendList[i].uuid)
            {
                isSearch = true;
                FriendManager.GetInstance().curFriendItemData = FriendManager.GetInstance().FriendList[i];
                uuid = FriendManager.GetInstance().curFriendItemData.uuid;
                break;
            }
        }
        return isSearch;
    }
    //显示搜索到的好友信息
    public void ShowFriendInfo(bool isSearch)
    {
        // Does nothing when isSearch is false; the caller takes that value from SearchFriendInfo.
        if (isSearch)
        {
            FriendInfoWindow.ShowFriendInfo(FriendManager.GetInstance().curFriendItemData);
        }
    }
    //接受好友后刷新界面
    public void RefreshMyFriend()
    {
        // Hiding all rows first clears rows left over from a longer earlier list; the apply rows
        // are hidden too because both pools lie in FriendContent.
        HideFriends();
        InitFriends();
        HideAddFriends();
    }
    //申请好友后刷新界面
    public void RefreshApplyFriend()
    {
        // Mirror of RefreshMyFriend: the apply rows are redrawn and the friend rows hidden.
        HideAddFriends();
        InitAddFriends();
        HideFriends();
    }
    //申请好友推送，切换到申请好友界面
    public void NewFriendPush()
    {
        // Marks both the friend tab and the apply sub-tab; MoveFriend clears the first mark and
        // OnAddFriendToggleClick the second.
        GetRectTransform("FriendToggle").Find("DotImg").gameObject.SetActive(true);
        GetRectTransform("AddFriendToggle").Find("DotImg").gameObject.SetActive(true);
    }
    #endregion
    #region "菜单商店部分"
    //绘制对应的商品icon
    private void InitShopItem()
    {
        // Shop goods come from GetShopItems(1), as in InitShopGoodBody, while the coin and diamond
        // sub-pages use types 2 and 3.
        HideShopItem();
        List<ShopItemData> mDatas = ShopManager.GetInstance().GetShopItems(1);
        for (int i = 0; i < mDatas.Count; i++)
        {
            if ((i + 1) > shopItems.Count)
            {
                GameObject shop = GameObjectManager.CreateGameObject(GetGameObject("ShopItem"), GetGameObject("ShopContent"));
                shop.GetComponent<RectTransform>().localScale = Vector3.one;
                shop.GetComponent<ShopItem>().InitUI(mDatas[i]);
                shopItems.Add(shop.GetComponent<ShopItem>());
            }
            else
            {
                shopItems[i].gameObject.SetActive(true);
                shopItems[i].InitUI(mDatas[i]);
            }
        }
    }

    //隐藏商品icon
    private void HideShopItem()
    {
        for (int i = 0; i < shopItems.Count; i++)
        {
            shopItems[i].gameObject.SetActive(false);
        }
    }
    //绘制商品信息中的奖励物品
    private void InitRewardItems(ShopItemData shopItemData)
    {
        HideRewardItems();
        // itemId and itemNum are comma lists paired by position, so itemId 101,102 with itemNum
        // 5,1 gives reward rows (101, 5) and (102, 1); itemNum needs at least as many entries as
        // itemId. The child named Rewardtem is the row template.
        string[] itemIds = shopItemData.itemId.Split(',');
        for (int i = 0; i < itemIds.Length; i++)
        {
            if ((i + 1) > GoodItems.Count)
            {
                GameObject good = GameObjectManager.CreateGameObject(GetGameObject("Rewardtem"), GetGameObject("RewardsContent"));
                good.GetComponent<RectTransform>().localScale = Vector3.one;
                good.GetComponent<GoodItem>().InitUI(itemIds[i], shopItemData.itemNum.Split(',')[i]);
                GoodItems.Add(good.GetComponent<GoodItem>());
            }
            else
            {
                GoodItems[i].gameObject.SetActive(true);
                GoodItems[i].InitUI(itemIds[i], shopItemData.itemNum.Split(',')[i]);
            }
        }
    }
    //隐藏商品信息中的奖励物品
    private void HideRewardItems()
    {
        for (int i = 0; i < GoodItems.Count; i++)
        {
            GoodItems[i].gameObject.SetActive(false);
        }
    }

    //绘制货币
    private void InitMoneyItem(int type)
    {
        HideMoneys();
        List<ShopItemData> mDatas = ShopManager.GetInstance().GetShopItems(type);
        //因为是字符转换成integer , 所以需要使用比较运算符lambda表达式 (x1, x2) => xxx
        mDatas.Sort((a1, a2) => int.Parse(a1.shopID) - int.Parse(a2.shopID));
        // Sorting by parsed shopID gives numeric order, 9 before 10, where string order would put
        // 10 first; List.Sort reorders the returned list itself.
        for (int i = 0; i < mDatas.Count; i++)
        {
            if ((i + 1) > moneys.Count)
            {
                GameObject money = GameObjectManager.CreateGameObject(GetGameObject("MoneyItem"), GetGameObject("MoneyContent"));
                money.GetComponent<RectTransform>().localScale = Vector3.one;
                money.GetComponent<MoneyItem>().InitUI(mDatas[i]);
                moneys.Add(money.GetComponent<MoneyItem>());
            }
            else
            {
                moneys[i].gameObject.SetActive(true);
                moneys[i].InitUI(mDatas[i]);
            }
        }
    }

    //隐藏货币
    private void HideMoneys()
    {
        for (int i = 0; i < moneys.Count; i++)
        {
            moneys[i].gameObject.SetActive(false);
        }
    }
    //点击选中的商品
    public void ShowCurShopItem()
    {
        // Draws the chosen good in the CurShopItem panel together with its rewards; both read
        // ShopManager's CurChooseGood, which must be set first.
        GetGameObject("CurShopItem").GetComponent<ShopItem>().InitUI(ShopManager.GetInstance().CurChooseGood);
        InitRewardItems(ShopManager.GetInstance().CurChooseGood);
    }

    //跳转到购买界面
    public void ShowBuyTips()
    {
        BuyTipsWindow.ShowBuyTips(ShopManager.GetInstance().CurChooseGood);
    }
    //购买成功之后刷新一个shopItem
    public void RefreshOneShopItem()
    {
        // Refreshes only the remembered curShopItem, passing the limiteNum of the chosen good;
        // nothing happens when no item has been remembered.
        if(curShopItem != null)
        curShopItem.InitUI(ShopManager.GetInstance().CurChooseGood.limiteNum);
    }
    #endregion
    #region "标签页切换"
    //点击首页标签页
    public void OnMainToggleClick()
    {
        // Tab switches share one pattern: play the tab sound, copy CurToggle to OldToggle, set the
        // new CurToggle, swap ON and OFF with SetToggle, then slide Body over 0.25 s to the
        // negative offset of the target body; work that needs the tab in view runs in the slide's
        // completion callback.
        if (toggleSate != ToggleState.MainToggle)
        {
            AudioPlayManager.PlaySFX2D("主界面标签页切换", 1f);
            toggleSate = ToggleState.MainToggle;
            OldToggle = CurToggle;
            CurToggle = GetRectTransform("MainToggle");
            SetToggle();
            AnimSystem.UguiMove(GetGameObject("Body"), GetRectTransform("Body").anchoredPosition, new Vector2(0, 0), 0.25f, 0, InterpType.Default, false, RepeatType.Once, -1, delegate (object[] obj)
            {
                //每次点击到首页时，主动请求成就奖励
                HomeWindow.Instance.AchievementData();
                // In guide state one the guide is advanced, the state becomes two and the new
                // stage number is sent to the server; state three only advances the guide.
                if ((GuideWindow.Instance != null) && PlayerManager.GetInstance().GuiState.Equals(GuideState.one))
                {
                    GuideWindow.Instance.Next(2, GuideState.one);
                    PlayerManager.GetInstance().GuiState = GuideState.two;
                    NetworkManager.SendMessage(new Dictionary<string, object>
                               {
                                   { "actionId", "10125" },
                                    { "stage", (int)PlayerManager.GetInstance().GuiState }
                               });
                }
                if ((GuideWindow.Instance != null) && PlayerManager.GetInstance().GuiState.Equals(GuideState.three))
                {
                    GuideWindow.Instance.Next(2, GuideState.three);
                }
            }, null);
        }
    }
    //点击商店标签页
    public void OnShopToggleClick()
    {
        // The sound plays only for a real tab change; MoveShop repeats the same-tab check itself.
        if (toggleSate != ToggleState.ShopToggle)
        {
            AudioPlayManager.PlaySFX2D("主界面标签页切换", 1f);
            MoveShop();
        }
    }
    //点击技能标签页
    public void OnSkillToggleClick()
    {
        if (toggleSate != ToggleState.SkillToggle)
        {
            AudioPlayManager.PlaySFX2D("主界面标签页切换", 1f);
            // Two requests are sent, with toggleType 0 and 1, before the slide starts; the slide
            // target is twice Body's width to the left.
            NetworkManager.SendMessage(new Dictionary<string, object>()
            {
                {"actionId", "10151"},
                {"toggleType", 0}
            });
            NetworkManager.SendMessage(new Dictionary<string, object>()
            {
                {"actionId", "10151"},
                {"toggleType", 1}
            });
            toggleSate = ToggleState.SkillToggle;
            OldToggle = CurToggle;
            CurToggle = GetRectTransform("SkillToggle");
            SetToggle();
            AnimSystem.UguiMove(GetGameObject("Body"), GetRectTransform("Body").anchoredPosition, new Vector2(-GetRectTransform("Body").rect.width * 2, 0), 0.25f, 0, InterpType.Default, false, RepeatType.Once, -1, delegate (object[] obj)
            {
                // After the slide the sub-page always resets to Soldier, so the skill tab opens on
                // the soldier list whatever was shown before.
                GetImage("SoldierBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_ON");
                GetImage("SkillBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_OFF");
                GetImage("SkinBtn").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Skill_Btn_OFF");
                GetRectTransform("SoldierBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[FFFFFFFF]");
                GetRectTransform("SkillBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[10C0FAFF]");
                GetRectTransform("SkinBtn").Find("Text").GetComponent<Text>().color = Utils.GetColorByString("[10C0FAFF]");
                skillState = SkillToggleState.Soldier;
                InitSkillItem();
                if (GuideWindow.Instance != null && PlayerManager.GetInstance().GuiState.Equals(GuideState.three))
                {
                    // Guide steps wait a further 0.3 s through DelayedFunc after the slide ends.
                    GameManager.DelayedFunc(0.3f, delegate (object[] args) { GuideWindow.Instance.Next(2,GuideState.three); });
                }
                if (GuideWindow.Instance != null && PlayerManager.GetInstance().GuiState.Equals(GuideState.five))
                {
                    GameManager.DelayedFunc(0.3f, delegate (object[] args) { GuideWindow.Instance.Next(2, GuideState.five); });
                }
            }, null);
        }
    }
    //点击阵型标签页
    public void OnFormationToggleClick()
    {
        if (toggleSate != ToggleState.FormationToggle)
        {
            AudioPlayManager.PlaySFX2D("主界面标签页切换", 1f);
            // Requests formation data, forces FormationToggle on when it is off, and slides Body
            // three widths left.
            NetworkManager.SendMessage(new Dictionary<string, object>
            {
                { "actionId", "10155" }
            });
            if (!GetToggle("FormationToggle").isOn)
            {
                GetToggle("FormationToggle").isOn = true;
            }
            toggleSate = ToggleState.FormationToggle;
            OldToggle = CurToggle;
            CurToggle = GetRectTransform("FormationToggle");
            SetToggle();
            AnimSystem.UguiMove(GetGameObject("Body"), GetRectTransform("Body").anchoredPosition, new Vector2(-GetRectTransform("Body").rect.width * 3, 0), 0.25f, 0, InterpType.Default, false, RepeatType.Once, -1, delegate (object[] obj)
            {
                //新手引导获取士兵
                if (GuideWindow.Instance != null)
                {
                    GuideWindow.Instance.HideTalk(0);
                    GuideWindow.Instance.Next(2, GuideState.one, 2);
                }
            }, null);
        }
    }

    //点击好友标签页
    public void OnFriendToggleClick()
    {
        // Unlike the other tabs, no slide starts here: the tab is marked and the friend list
        // request sent, and MoveFriend performs the slide four widths left and opens the My
        // Friends page.
        if (toggleSate != ToggleState.FriendToggle)
        {
            AudioPlayManager.PlaySFX2D("主界面标签页切换", 1f);
            toggleSate = ToggleState.FriendToggle;
            OldToggle = CurToggle;
            CurToggle = GetRectTransform("FriendToggle");
            SetToggle();
            NetworkManager.SendMessage(new Dictionary<string, object>
            {
                { "actionId", 10011 }
            });

        }
    }
    //移动到好友界面
    public void MoveFriend()
    {
        // Once the slide ends, the My Friends sub-page is built and the friend tab's new-request
        // dot is cleared.
        AnimSystem.UguiMove(GetGameObject("Body"), GetRectTransform("Body").anchoredPosition, new Vector2(-GetRectTransform("Body").rect.width * 4, 0), 0.25f, 0, InterpType.Default, false, RepeatType.Once, -1, delegate (object[] obj)
        {
            OnMyFriendToggleClick();
            GetRectTransform("FriendToggle").Find("DotImg").gameObject.SetActive(false);
        }, null);
    }
    //移动回首页
    public void MoveMain()
    {
        // Returns to the home tab without sound or animation by setting Body's position directly,
        // and turns MainToggle on.
        if (toggleSate != ToggleState.MainToggle)
        {
            toggleSate = ToggleState.MainToggle;
            OldToggle = CurToggle;
            CurToggle = GetRectTransform("MainToggle");
            SetToggle();
            GetToggle("MainToggle").isOn = true;
            GetRectTransform("Body").anchoredPosition = new Vector2(0, 0);
        }
    }

    public void OnShopGoodsToggleClick()
    {
        // Goods are not drawn here: the Shop panel is shown and the goods list requested, and
        // InitShopGoodBody draws it.
        GetGameObject("Shop").SetActive(true);
        GetGameObject("Money").SetActive(false);
        shopState = ShopToggleState.Good;
        NetworkManager.SendMessage(new Dictionary<string, object>
        {
            { "actionId", 10005 }
        });
    }
    public void OnShopCoinToggleClick()
    {
        // Coin and diamond packs share the Money panel and the moneys pool, filled from shop type
        // 2 or 3.
        GetGameObject("Shop").SetActive(false);
        GetGameObject("Money").SetActive(true);
        shopState = ShopToggleState.Coin;
        InitMoneyItem(2);
    }
    public void OnShopDiamondToggleClick()
    {
        GetGameObject("Shop").SetActive(false);
        GetGameObject("Money").SetActive(true);
        shopState = ShopToggleState.Diamond;
        InitMoneyItem(3);
    }
    //移动到商店界面
    public void MoveShop()
    {
        // Slides Body one width left and, after the slide, turns ShopToggle on and re-fires the
        // sub-page toggle chosen by shopState.
        if (toggleSate != ToggleState.ShopToggle)
        {
            toggleSate = ToggleState.ShopToggle;
            OldToggle = CurToggle;
            CurToggle = GetRectTransform("ShopToggle");
            SetToggle();
            AnimSystem.UguiMove(GetGameObject("Body"), GetRectTransform("Body").anchoredPosition, new Vector2(-GetRectTransform("Body").rect.width, 0), 0.25f, 0, InterpType.Default, false, RepeatType.Once, -1, delegate (object[] obj)
            {
                GetToggle("ShopToggle").isOn = true;
                MoveShopByState();
            }, null);
        }
    }
    private void MoveShopByState()
    {
        // Each toggle is set off and then on so the value really changes and Unity's Toggle raises
        // onValueChanged even when it was already on; setting true alone would do nothing for a
        // toggle that is on.
        switch (shopState)
        {
            case ShopToggleState.Good:
                GetToggle("GoodsToggle").isOn = false;
                GetToggle("GoodsToggle").isOn = true;
                break;
            case ShopToggleState.Coin:
                GetToggle("CoinToggle").isOn = false;
                GetToggle("CoinToggle").isOn = true;
                break;
            case ShopToggleState.Diamond:
                GetToggle("DiamondToggle").isOn = false;
                GetToggle("DiamondToggle").isOn = true;
                break;
            default:
                break;
        }
    }
    public void InitShopGoodBody()
    {
        // Builds the goods list and, when there are any goods, makes the first one the chosen good
        // and draws it.
        InitShopItem();
        if (ShopManager.GetInstance().GetShopItems(1).Count > 0)
        {
            //默认为第一个
            ShopManager.GetInstance().CurChooseGood = ShopManager.GetInstance().GetShopItems(1)[0];
            ShowCurShopItem();
        }
    }
    public void OnMyFriendToggleClick()
    {
        // Both friend sub-pages set the same grid cell size on FriendContent before refilling it.
        GetGameObject("FriendContent").GetComponent<GridLayoutGroup>().cellSize = new Vector2(1020, 146);
        friendState = FriendToggleState.MyFriend;
        RefreshMyFriend();
    }
    public void OnAddFriendToggleClick()
    {
        // Opening the apply sub-page clears its new-request dot set by NewFriendPush.
        GetRectTransform("AddFriendToggle").Find("DotImg").gameObject.SetActive(false);
        GetGameObject("FriendContent").GetComponent<GridLayoutGroup>().cellSize = new Vector2(1020, 146);
        friendState = FriendToggleState.ApplyFriend;
        RefreshApplyFriend();
    }

    //标签页的切换
    private void SetToggle()
    {
        // Turns the old tab off before turning the current tab on; when both refer to the same
        // tab, as after InitTitlePos, that tab ends up on because its ON child is set last.
        OldToggle.Find("ON").gameObject.SetActive(false);
        OldToggle.Find("OFF").gameObject.SetActive(true);
        CurToggle.Find("ON").gameObject.SetActive(true);
        CurToggle.Find("OFF").gameObject.SetActive(false);
    }
    #endregion  
	//阵型主界面按钮使用阵型显示
    public void UseFormation()
    {
        // Recomputes the in-use flag and the look of the use button for the shown group from
        // CurUseGroupId, with the same rules as InitGroup and UpdateGroup.
        if (CurGroupNumber.Equals(int.Parse(GroupDataManager.GetInstance().CurUseGroupId)))
        {
            IsCurGroupUse = true;
            GetRectTransform("FormationUseBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_16");
            GetImage("FormationUseBtn").material = ResManager.GetUIGray();
        }
        else
        {
            IsCurGroupUse = false;
            GetRectTransform("FormationUseBtn").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_17");
            GetImage("FormationUseBtn").material = null;
        }
    }
    //阵型主界面按钮保存阵型显示
    public void SaveFormation()
    {
        // Shows the Login_21 tip in the save tip object and restarts the shared 1.8 s hide timer.
        GetRectTransform("FormationSaveTips").Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("Login_21");
        GetGameObject("FormationSaveTips").SetActive(true);
        StopCoroutine("HideFormationUseTips");
        StartCoroutine("HideFormationUseTips");
    }
    #region "按钮按下松开效果"
    public void BtnDown(RectTransform tf)
    {
        // A pressed button shrinks to 90 percent of its size; BtnUp restores full scale.
        tf.localScale = Vector3.one * 0.9f;
    }
    public void BtnUp(RectTransform tf)
    {
        tf.localScale = Vector3.one;
    }
    #endregion
    private void OnDisable()
    {
        // Hides the status bar window while this window is inactive; OnOpen shows it again.
        if (TweenControlWindow.Instance)
        {
            TweenControlWindow.Instance.gameObject.SetActive(false);
        }
    }
}
