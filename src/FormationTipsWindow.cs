/*
 * Shows a detail popup for one soldier or one skill on a formation screen, and lets the player
 * swap it or send the soldier into battle. The static ShowSoldierTips or ShowSkillTips opens the
 * window; once it is open, its callback fills the fields through the instance that Awake stored.
 * The chosen id and group stay in fields so that the swap and battle buttons can pass them to
 * ChooseFormationWindow. Every button, and the global CloseWindow event, closes the window and
 * then destroys it. The soldier page also scrolls sideways between two panels, with indicator dots
 * and left/right arrows kept in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 这个类用于军团详细信息ui逻辑
/// </summary>
public class FormationTipsWindow : UIWindowBase
{
    /// <summary>
    /// Group, skill group and id are saved by ShowSoldier or ShowSkill so that the click handlers
    /// can hand them on after the display code has finished.
    /// </summary>
    private SoldierGroup soldierGroup;
    private SkillGroup skillGroup;
    private string id;
    /// <summary>
    /// Set in Awake; the static open helpers reach the newly opened window through it.
    /// </summary>
    private static FormationTipsWindow m_Instance;
    public static FormationTipsWindow Instance
    {
        get
        {
            return m_Instance;
        }
    }
    /// <summary>
    /// Soldier model shown in the popup. ShowSoldier creates it only while this is null, so it is
    /// built once per window instance.
    /// </summary>
    private GameObject obj;
    [SerializeField] GameObject objParent;
    [SerializeField] GameObject Original;
    [SerializeField] Transform Parent;

    /// <summary>
    /// Page indicator images; SetDian turns on the one whose list index matches the current page.
    /// </summary>
    public List<Image> Dian = new List<Image>();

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
        // Destroys the window only after the close has finished, through the close callback; the
        // button handlers below use the same pattern.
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
        // Registered here and removed in OnDisable, so the global CloseWindow event reaches this
        // window only while it is active.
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

    #region 数值变量

    /// <summary>
    /// Pointer position from the previous drag call; ScrollViewMove compares against it to get the
    /// last step's horizontal movement.
    /// </summary>
    private Vector3 oldMousePos;
    /// <summary>
    /// Horizontal distance covered by the most recent drag step, positive when the pointer moved
    /// left. ScrollViewUp uses it to choose a page.
    /// </summary>
    private float dis;
    #endregion

    #region 滑动ui事件
    public void ScrollViewDown()
    {
        oldMousePos = Input.mousePosition;
        dis = 0;
    }

    public void ScrollViewMove()
    {
        dis = oldMousePos.x - Input.mousePosition.x;
        oldMousePos = Input.mousePosition;
    }

    public void ScrollViewUp()
    {
        Vector3 endPos = Vector3.zero;
        // A final step shorter than 20 units counts as a slow release, so the nearer page wins by
        // position: at x = -300, which is above the -490 midpoint, the content snaps back to 0.
        if (Mathf.Abs(dis) < 20)
        {
            if (GetRectTransform("SoldierContent").anchoredPosition3D.x > -490)
            {
                endPos.x = 0;
            }
            else
            {
                endPos.x = -980;
            }
        }
        else
        {
            // A fast final step picks its direction instead: moving left by 30 (dis = 30) goes to
            // the second page at -980, and moving right goes to 0.
            if (dis > 0)
            {
                endPos.x = -980;
            }
            else
            {
                endPos.x = 0;
            }
        }
        // After the 0.2-second move, the page index comes from the end position: 0 / -980 = 0 for
        // the first page, and -980 / -980 = 1 for the second.
        AnimSystem.Move(GetGameObject("SoldierContent"), GetRectTransform("SoldierContent").anchoredPosition3D, endPos, 0f, 0.2f, true, InterpType.Default, false, RepeatType.Once, -1, null, (objs) => { SetDian((int)endPos.x / -980); }, null);
    }

    /// <summary>
    /// 设置点显示
    /// </summary>
    /// <param name="index"></param>
    private void SetDian(int index)
    {
        for (int i = 0; i < Dian.Count; i++)
        {
            if (i.Equals(index))
            {
                Dian[i].sprite = ResManager.GetBtnBGAtlas().GetSprite("Up_Dian_ON");
            }
            else
            {
                Dian[i].sprite = ResManager.GetBtnBGAtlas().GetSprite("Up_Dian_OFF");
            }
            Dian[i].SetNativeSize();
        }
        // Shows only the arrow that leads to the other page: page 0 offers Right, and any other
        // index offers Left.
        if (index.Equals(0))
        {
            GetGameObject("Left").SetActive(false);
            GetGameObject("Right").SetActive(true);
        }
        else
        {
            GetGameObject("Left").SetActive(true);
            GetGameObject("Right").SetActive(false);
        }
    }

    public void Left()
    {
        Vector3 endPos = Vector3.zero;
        endPos.x = 0;
        AnimSystem.Move(GetGameObject("SoldierContent"), GetRectTransform("SoldierContent").anchoredPosition3D, endPos, 0f, 0.2f, true, InterpType.Default, false, RepeatType.Once, -1, null, (objs) => { SetDian((int)endPos.x / -980); }, null);
    }

    public void Right()
    {
        Vector3 endPos = Vector3.zero;
        endPos.x = -980;
        AnimSystem.Move(GetGameObject("SoldierContent"), GetRectTransform("SoldierContent").anchoredPosition3D, endPos, 0f, 0.2f, true, InterpType.Default, false, RepeatType.Once, -1, null, (objs) => { SetDian((int)endPos.x / -980); }, null);
    }
    #endregion

    #region 初始化UI
    /// <summary>
    /// Fills the fixed labels from language keys each time the window opens; the data fields are
    /// filled later by ShowSoldier or ShowSkill.
    /// </summary>
    public override void OnOpen()
    {
        InitEvent();
        GetText("TiHuanText").text = GameManager.GetLanguageByString("FormationTips_0");
        GetText("BattleText").text = GameManager.GetLanguageByString("FormationTips_1");

        GetText("SHPText").text = GameManager.GetLanguageByString("FormationTips_2");
        GetText("SShangText").text = GameManager.GetLanguageByString("FormationTips_3");
        GetText("SRangeText").text = GameManager.GetLanguageByString("FormationTips_4");
        GetText("SPinText").text = GameManager.GetLanguageByString("FormationTips_5");
        GetText("SHaoText").text = GameManager.GetLanguageByString("FormationTips_6");
        GetText("SCDText").text = GameManager.GetLanguageByString("FormationTips_7");
    }
    #endregion
    #region 点击事件
    private void InitEvent()
    {
        AddOnClickListener("SkillTiHuanBtn", OnSkillTiHuanBtnClick);
        AddOnClickListener("SoldierTiHuanBtn", OnSoldierTiHuanBtnClick);
        AddOnClickListener("SoldierBattleBtn", OnSoldierBattleBtnClick);

        AddOnClickListener("CloseBtn", (evt) =>
        {
            UIManager.CloseUIWindow(this, true, (UIWindowBase uiWindowBase, object[] args2) =>
            {
                UIManager.DestroyUI(this);
            });
        });
    }
    /// <summary>
    /// 士兵替换
    /// </summary>
    /// <param name="e"></param>
    private void OnSoldierTiHuanBtnClick(InputUIOnClickEvent e)
    {
        // The window closes right after handing the soldier group and id to the chooser; the skill
        // slot is passed as null.
        ChooseFormationWindow.ChooseSoldierOrSkill(FormationType.Soldier, soldierGroup, null, id);
        UIManager.CloseUIWindow(this, true, (UIWindowBase uiWindowBase, object[] args2) =>
        {
            UIManager.DestroyUI(this);
        });
    }

    /// <summary>
    /// 技能替换
    /// </summary>
    /// <param name="e"></param>
    private void OnSkillTiHuanBtnClick(InputUIOnClickEvent e)
    {
        ChooseFormationWindow.ChooseSoldierOrSkill(FormationType.Skill, null, skillGroup, id);
        UIManager.CloseUIWindow(this, true, (UIWindowBase uiWindowBase, object[] args2) =>
        {
            UIManager.DestroyUI(this);
        });
    }

    /// <summary>
    /// 士兵选中出场
    /// </summary>
    /// <param name="e"></param>
    private void OnSoldierBattleBtnClick(InputUIOnClickEvent e)
    {
        // The id is passed only when a ChooseFormationWindow is open; the popup closes in either
        // case.
        if (ChooseFormationWindow.Instance != null)
        {
            ChooseFormationWindow.Instance.Choose(id);
        }
        UIManager.CloseUIWindow(this, true, (UIWindowBase uiWindowBase, object[] args2) =>
        {
            UIManager.DestroyUI(this);
        });
    }
    #endregion

    #region 创建士兵
    private void CreateSoldierObj(SoldierTableGenerate soldierTable)
    {
        // The model is parented under objParent, and its local transform is reset so that only
        // objParent's scale, taken from the table's m_ShowScale, sets its size.
        obj = GameObjectManager.CreateGameObject(soldierTable.m_Res, objParent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        objParent.transform.localScale = Vector3.one * soldierTable.m_ShowScale;

        // Moves the model's direct children onto layer 5, Unity's built-in UI layer, so that UI
        // cameras can see the model. Deeper descendants keep their layers.
        foreach (Transform item in obj.transform)
        {
            item.gameObject.layer = 5;
        }
        obj.AddComponent<SkinAmin>();
        // Models with this key stop here, with no weapon skin attached.
        if (soldierTable.m_key.Equals("18001"))
            return;
        Transform weaponModel = null;
        // Searches the whole hierarchy, the root included, and uses the first transform named
        // "Bip001 Prop1" as the mount point for the weapon skin.
        Transform[] objList = obj.GetComponentsInChildren<Transform>();
        for (int i = 0; i < objList.Length; i++)
        {
            if (objList[i].name == "Bip001 Prop1")
            {
                weaponModel = objList[i].gameObject.transform;
                break;
            }
        }

        if (weaponModel != null)
        {
            // The weapon skin id comes from SkinManager for this soldier's key, parsed as an int;
            // its table row gives the prefab name to load from Resources.
            SkinTableGenerate skinTableGenerate = DataGenerateManager<SkinTableGenerate>.GetData(SkinManager.GetInstance().GetWeaponSkin(int.Parse(soldierTable.m_key)));
            GameObject skinObj = Instantiate(Resources.Load("Prefab/Skin/Prefab/" + skinTableGenerate.m_Source)) as GameObject;
            // Parented to the mount bone with its local transform reset, so the skin follows the
            // bone. The skin and its direct children then move onto the UI layer.
            skinObj.transform.parent = weaponModel;
            skinObj.transform.localPosition = Vector3.zero;
            skinObj.transform.localScale = Vector3.one;
            skinObj.transform.localEulerAngles = Vector3.zero;
            skinObj.gameObject.layer = 5;
            foreach (Transform item in skinObj.transform)
            {
                item.gameObject.layer = 5;

            }
        }
    }
    #endregion

    #region 显示数据
    private void ShowSoldier(string soldierId, SoldierGroup soldierGroup)
    {
        // The group and id are saved before the data check, so the swap and battle buttons still
        // carry them even when no soldier data exists and the display is left unfilled.
        this.soldierGroup = soldierGroup;
        id = soldierId;
        if (!SkillDataManager.GetInstance().soldierDicData.ContainsKey(soldierId))
        {
            return;
        }
        int soldierLevel = SkillDataManager.GetInstance().soldierDicData[soldierId].SoldierLv;
        SoldierTableGenerate soldierTable = DataGenerateManager<SoldierTableGenerate>.GetData(soldierId);
        // Levels start at 1 and the level-id array starts at 0, so level 3 reads m_LvId[2].
        SoldierPropertyTableGenerate soldierPropertyTable = DataGenerateManager<SoldierPropertyTableGenerate>.GetData(soldierTable.m_LvId[soldierLevel - 1]);
        if (obj == null)
        {
            CreateSoldierObj(soldierTable);
        }
        GetText("SoldierLv").text = "LV " + soldierLevel;
        GetText("SoldierName").text = GameManager.GetLanguageByString(soldierTable.m_NameId);
        GetText("SoldierIntroduceText").text = GameManager.GetLanguageByString(soldierPropertyTable.m_DesId);
        GetText("SoldierHpText").text = soldierPropertyTable.m_HP.ToString();
        GetText("SoldierShangText").text = soldierPropertyTable.m_Damage + "/" + soldierPropertyTable.m_AttackSpeed + "s";
        GetText("SoldierRangeText").text = GetSoldierStrByType(soldierPropertyTable.m_AttackType);
        GetText("SoldierPinText").text = soldierPropertyTable.m_WalkSpeed + "m/s";
        GetText("SoldierHaoText").text = soldierPropertyTable.m_Consume.ToString();
        GetText("SoldierCDText").text = soldierTable.m_BornCD + "s";
        GetGameObject("SoldierBody").SetActive(true);
        // Clears the icons left by an earlier display before building one icon per entry of
        // m_PropertiesIcon from the Original template.
        foreach (Transform item in Parent)
        {
            Destroy(item.gameObject);
        }
        for (int i = 0; i < soldierTable.m_PropertiesIcon.Length; i++)
        {
            GameObject go = Instantiate(Original, Parent);
            // The icon name is both the object's name and the sprite key in the head icon atlas.
            go.name = soldierTable.m_PropertiesIcon[i];
            go.GetComponent<RectTransform>().localScale = Vector3.one;
            go.GetComponent<Image>().sprite = ResManager.GetHeadIconAtlas().GetSprite(go.name);
        }
    }

    private void ShowSkill(string skillId, SkillGroup skillGroup)
    {

        this.skillGroup = skillGroup;
        id = skillId;
        // As with soldiers, the id and group are stored even when the skill has no data and the
        // method returns early.
        if (!SkillDataManager.GetInstance().skillData.ContainsKey(skillId))
        {
            return;
        }
        int skillLevel = SkillDataManager.GetInstance().skillData[skillId].SkillLv;
        SkillTableGenerate skillTable = DataGenerateManager<SkillTableGenerate>.GetData(skillId);
        // m_LVId is indexed with the skill level minus one, the same 1-based level to 0-based
        // index step as for soldiers.
        SkillLvTableGenerate skillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(skillTable.m_LVId[skillLevel - 1]);
        GetImage("SkillImgBG").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_SkillBG_" + skillTable.m_SkillBG);

        GetImage("SkillImg").sprite = ResManager.GetItemAtlas().GetSprite(skillTable.m_Icon);
        GetText("SkillName").text = GameManager.GetLanguageByString(skillTable.m_NameId);
        GetText("SkillIntroduceText").text = GameManager.GetLanguageByString(skillLvTable.m_DesId);
        // The stored CD value is divided by 1000 before the "s" suffix is added.
        GetText("SkillCDText").text = skillLvTable.m_CD / 1000 + "s";
        GetText("SkillShangText").text = skillLvTable.m_Damage.ToString();
        GetText("SkillRangeText").text = "";
        GetText("SkillPinText").text = skillLvTable.m_AttackSpeed + "/s";
        GetText("SkillHaoText").text = skillLvTable.m_BaseConsume.ToString();
        GetGameObject("SkillBody").SetActive(true);
    }
    #endregion

    #region 打开界面
    /// <summary>
    /// 显示士兵信息
    /// </summary>
    /// <param name="soldierId"></param>
    /// <param name="soldierGroup"></param>
    public static void ShowSoldierTips(string soldierId, SoldierGroup soldierGroup, bool isTiHuan = false)
    {
        UIManager.OpenUIWindow("FormationTipsWindow", (a, b) => {
            if (isTiHuan)
            {
                // In swap mode the battle button is hidden. It is set explicitly in both branches,
                // so its state always matches the current call.
                Instance.GetGameObject("SoldierBattleBtn").SetActive(false);
            }
            else
            {
                Instance.GetGameObject("SoldierBattleBtn").SetActive(true);
            }
            Instance.ShowSoldier(soldierId, soldierGroup);
        });
    }

    /// <summary>
    /// 显示技能信息
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="skillGroup"></param>
    public static void ShowSkillTips(string skillId, SkillGroup skillGroup)
    {
        UIManager.OpenUIWindow("FormationTipsWindow", (a, b) => {
            // Skill tips leave the soldier battle button as it is and fill only the skill fields.
            Instance.ShowSkill(skillId, skillGroup);
        });
    }
    #endregion

    #region 播放动画
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // Runs the base animation as a separate coroutine and waits one frame, so this coroutine
        // ends without waiting for the base animation to finish.
        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }


    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }
    #endregion

    #region 关于提示信息界面
    /// <summary>
    /// Places the tip at the given position and restores scale 1 to make it visible; HideTips hides
    /// it by scaling to zero rather than deactivating it.
    /// </summary>
    public void ShowTips(Vector3 ver, string str)
    {
        GetText("TipsName").text = str;
        GetRectTransform("Tips").position = ver;
        GetRectTransform("Tips").localScale = new Vector3(1f, 1f, 1f);
    }
    public void HideTips()
    {
        GetRectTransform("Tips").localScale = new Vector3(0f, 0f, 0f);
    }
    #endregion

    /// <summary>
    /// 通过type显示士兵类型
    /// </summary>
    /// <param name="type"></param>
    private string GetSoldierStrByType(int type)
    {
        // Maps attack types 1 to 3 onto language strings; any other value gives an empty string.
        string str = "";
        if (type == 1)
        {
            str = GameManager.GetLanguageByString("FormationTips_8");
        }
        else if (type == 2)
        {
            str = GameManager.GetLanguageByString("FormationTips_9");
        }
        else if (type == 3)
        {
            str = GameManager.GetLanguageByString("FormationTips_10");
        }
        return str;
    }
}
