/*
 * Shows an upgrade panel for either one soldier type or one skill, filled from table rows fetched
 * through DataGenerateManager for the current and next level ids. Callers use the static
 * ShowUpgradeSoldier or ShowUpgradeSkill, which open the window and then hand it a SkillItem and
 * the ids. The Upgrade methods write every label, store key, nextKey, toggle and payCoin, and set
 * IsSkill, which decides which content the paging controls move. The upgrade button later reads
 * those stored fields to warn about max level, send an upgrade request or offer the coin shop. A
 * two-page horizontal pager with dot indicators and arrows is driven by pointer down, move and up
 * callbacks.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradeSoldierSkillWindow : UIWindowBase
{
    /// <summary>
    /// Set in Awake to the most recently awakened window; the static Show methods reach the opened
    /// window through it.
    /// </summary>
    private static UpgradeSoldierSkillWindow m_Instance;
    public static UpgradeSoldierSkillWindow Instance { get { return m_Instance; } }
    

    //兵种才需要传的两个id
    string key = "";
    /// <summary>
    /// An empty nextKey means the item is at max level, and OnClickUpGradeBtn checks it before
    /// anything else; key holds the current row's key, not the next one, and is what gets sent with
    /// the upgrade request.
    /// </summary>
    string nextKey = "";

    /// <summary>
    /// Row in the caller's list whose level labels both Upgrade methods rewrite, so it must be
    /// assigned before either of them runs.
    /// </summary>
    private SkillItem skillItem;

    private void Awake()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Handler for the global CloseWindow event; it ignores its arguments, closes this window and
    /// destroys it once the close completes.
    /// </summary>
    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, (UIWindowBase UI, object[] objs) => { UIManager.DestroyUI(this); });
        
    }

    private void OnEnable()
    {
        // Subscribed only while enabled and removed again in OnDisable, so only an enabled window
        // reacts to the event.
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    private void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }

    /// <summary>
    /// Soldier model built by CreateSoldierObj; while it is non-null, UpgradeSoldier reuses it
    /// instead of building another.
    /// </summary>
    private GameObject obj;

    [SerializeField]
    private GameObject objParent;
    [SerializeField]
    private GameObject Original;//图标预设
    [SerializeField]
    private Transform Parent;//放置图标物体的父物体

    /// <summary>
    /// Set from SkillToggleState by the Upgrade methods and sent as toggleType with the upgrade
    /// request.
    /// </summary>
    [HideInInspector]
    public int toggle = 0;//0rm 1zb

    /// <summary>
    /// Coin cost of reaching the next level. It is only updated when a next level exists, and in
    /// the max-level case the upgrade button returns before reading it.
    /// </summary>
    private int payCoin;

    /// <summary>
    /// Pointer-down on the pager records the start position and clears dis, so a press without
    /// movement counts as no drag.
    /// </summary>
    public void ScrollViewDown()
    {
        oldMousePos =Input.mousePosition;
        dis = 0;
    }

    public void ScrollViewMove()
    {
        // Keeps only the horizontal change since the previous move event, not a running total; the
        // value is positive when the pointer moves left.
        dis = oldMousePos.x-Input.mousePosition.x;
        oldMousePos = Input.mousePosition;
    }

    public void ScrollViewUp()
    {
        // On release the pager snaps to page 0 (x = 0) or page 1 (x = -980). A last movement under
        // 20 units is treated as a tap, and the page is chosen by whether SoldierContent's x is
        // past the midpoint -490. Otherwise a leftward movement (dis > 0) goes to page 1 and a
        // rightward one goes to page 0, so dis = 35 gives endPos.x = -980.
        Vector3 endPos = Vector3.zero;
     
        if (Mathf.Abs(dis)<20)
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
            if (dis > 0)
            {
                endPos.x = -980;
            }
            else
            {
                endPos.x = 0;
            }
        }
        // The tween's completion callback computes the page index as endPos.x / -980, so 0 maps to
        // dot 0 and -980 maps to dot 1, then refreshes the dots and arrows.
        if (IsSkill)
        {
            AnimSystem.Move(GetGameObject("SkillContent"), GetRectTransform("SkillContent").anchoredPosition3D, endPos, 0, 0.2f, true, InterpType.Default, false, RepeatType.Once, -1, null, (object[] obj) => { SetDian((int)endPos.x / -980); });
        }
        else
        {
            AnimSystem.Move(GetGameObject("SoldierContent"), GetRectTransform("SoldierContent").anchoredPosition3D, endPos, 0, 0.2f, true, InterpType.Default, false, RepeatType.Once, -1, null, (object[] obj) => { SetDian((int)endPos.x / -980); });
        }
    }
    /// <summary>
    /// True after UpgradeSkill and false after UpgradeSoldier; it picks SkillContent or
    /// SoldierContent for every paging move.
    /// </summary>
    private bool IsSkill = false;


    private void SetDian(int index)
    {
        // Gives the dot at index the ON sprite and every other dot the OFF sprite, resizing each
        // to its sprite; an index outside the list leaves every dot off.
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


        //箭头图片切换
        if (index.Equals(0))
        {
            // Page 0 shows only the right arrow, and any other index shows only the left arrow.
            GetGameObject("Left").SetActive(false);
            GetGameObject("Right").SetActive(true);
        }
        else
        {
            GetGameObject("Left").SetActive(true);
            GetGameObject("Right").SetActive(false);
        }

        
    }

    //小圆点集合
    public List<Image> Dian = new List<Image>();

    public void Left()
    {
        // Arrow button that tweens the active content back to page 0 over 0.2 seconds.
        Vector3 endPos = Vector3.zero;
        endPos.x = 0;
        if (IsSkill)
        {
            AnimSystem.Move(GetGameObject("SkillContent"), GetRectTransform("SkillContent").anchoredPosition3D, endPos, 0, 0.2f, true, InterpType.Default, false, RepeatType.Once, -1, null, (object[] obj) => { SetDian((int)endPos.x / -980); });
        }
        else
        {
            AnimSystem.Move(GetGameObject("SoldierContent"), GetRectTransform("SoldierContent").anchoredPosition3D, endPos, 0, 0.2f, true, InterpType.Default, false, RepeatType.Once, -1, null, (object[] obj) => { SetDian((int)endPos.x / -980); });
        }
    }

    public void Right()
    {
        // Arrow button that tweens the active content to page 1 at x = -980.
        Vector3 endPos = Vector3.zero;
        endPos.x = -980;
        if (IsSkill)
        {
            AnimSystem.Move(GetGameObject("SkillContent"), GetRectTransform("SkillContent").anchoredPosition3D, endPos, 0, 0.2f, true, InterpType.Default, false, RepeatType.Once, -1, null, (object[] obj) => { SetDian((int)endPos.x / -980); });
        }
        else
        {
            AnimSystem.Move(GetGameObject("SoldierContent"), GetRectTransform("SoldierContent").anchoredPosition3D, endPos, 0, 0.2f, true, InterpType.Default, false, RepeatType.Once, -1, null, (object[] obj) => { SetDian((int)endPos.x / -980); });
        }
    }

    //创建物体
    void CreateSoldierObj(SoldierTableGenerate soldierTable)
    {
        // Builds the model under objParent with a reset local transform; the displayed size comes
        // from scaling objParent by m_ShowScale, not from scaling the model.
        obj = GameObjectManager.CreateGameObject(soldierTable.m_Res, objParent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        objParent.transform.localScale = Vector3.one * soldierTable.m_ShowScale;
        // Layer 5 is Unity's built-in UI layer. Iterating a Transform covers only its direct
        // children, so deeper descendants keep their original layer.
        foreach (Transform t in obj.transform)
        {
            t.gameObject.layer = 5;
        }
        obj.AddComponent<SkinAmin>();
        // Soldier key 18001 skips the weapon lookup, and the model is left as created.
        if (soldierTable.m_key.Equals("18001"))
        {
            return;
        }

        //兵种拿枪武器
        Transform gun = null;
        // GetComponentsInChildren also includes obj itself. The first transform named "Bip001
        // Prop1" becomes the weapon mount, and without one no skin is attached.
        foreach (Transform t in obj.GetComponentsInChildren<Transform>())
        {
            if (t.name == "Bip001 Prop1")
            {
                gun = t.gameObject.transform;
                break;
            }
        }

        if (gun != null)
        {
            string key = SkinManager.GetInstance().GetWeaponSkin(int.Parse(soldierTable.m_key));
            // An empty key from SkinManager means no weapon skin. Otherwise the skin prefab is
            // loaded from Resources by the table's m_Source, parented to the mount and given
            // zeroed local position and rotation.
            if (!key.Equals(""))
            {
                SkinTableGenerate table = DataGenerateManager<SkinTableGenerate>.GetData(key);
                GameObject skin = Instantiate(Resources.Load("Prefab/Skin/Prefab/" + table.m_Source)) as GameObject;
                skin.transform.parent = gun;
                skin.transform.localPosition = Vector3.zero;
                skin.transform.localScale = Vector3.one;
                skin.transform.localEulerAngles = Vector3.zero;
                skin.gameObject.layer = 5;
                foreach (Transform t in skin.transform)
                {
                    t.gameObject.layer = 5;
                }
            }
        }
    }

    public void UpgradeSoldier(SoldierTableGenerate soldierTable, string soldierLvId, string nextSoldierLvId)
    {
        // The model is built only on the first call, so later calls for a different soldier keep
        // the existing model.
        if (obj == null)
        {
            CreateSoldierObj(soldierTable);
        }

        IsSkill = false;
        toggle = (int)SkillToggleState.Soldier;
        key = soldierTable.m_key;
        nextKey = nextSoldierLvId;

        //兵种
        GetText("SoldierName").text = GameManager.GetLanguageByString(soldierTable.m_NameId);
        // The level is the last two characters of the id parsed as an integer, so an id ending in
        // "07" gives 7. Ids shorter than two characters, or ending in non-digits, make this throw.
        int curLv = int.Parse(soldierLvId.Substring(soldierLvId.Length - 2));
        skillItem.lvText.text = "Lv." + curLv;
        skillItem.skilllvText.text = "Lv." + curLv;
        GetText("CurSoldierLvText").text = string.Format("LV {0}", curLv);
        GetText("SoldierLv").text = string.Format("LV {0}", curLv);
        SoldierPropertyTableGenerate soldierPropertyTable = DataGenerateManager<SoldierPropertyTableGenerate>.GetData(soldierLvId);
        GetText("SoldierHpText").text = soldierPropertyTable.m_HP.ToString();
        GetText("SoldierShangText").text = string.Format("{0}/{1}s", soldierPropertyTable.m_Damage, soldierPropertyTable.m_AttackSpeed);
        GetText("SoldierRangeText").text = GetSoldierStrByType(soldierPropertyTable.m_AttackType);
        GetText("SoldierPinText").text = string.Format("{0}m/s", soldierPropertyTable.m_WalkSpeed);
        GetText("SoldierHaoText").text = soldierPropertyTable.m_Consume.ToString();
        GetText("SoldierCDText").text = soldierTable.m_BornCD.ToString();

        // Destroy takes effect at the end of the frame, so removing children does not disturb this
        // loop, and the old icons sit beside the new ones until then.
        foreach (Transform go in Parent)
        {

            Destroy(go.gameObject);
        }

        // Creates one icon per entry of m_PropertiesIcon; each icon is named after its entry, and
        // that name is also the sprite name looked up in the head icon atlas.
        for (int i = 0; i < soldierTable.m_PropertiesIcon.Length; i++)
        {
            GameObject shuxing = Instantiate(Original, Parent);
            shuxing.name = soldierTable.m_PropertiesIcon[i];
            shuxing.GetComponent<RectTransform>().localScale = Vector3.one;
            shuxing.GetComponent<Image>().sprite = ResManager.GetHeadIconAtlas().GetSprite(shuxing.name);
        }

        // A non-empty next id means another level exists. The next-level texts are shown and
        // filled, payCoin is taken from the next row's m_LvCoin, and the Max marker is hidden.
        if (!string.IsNullOrEmpty(nextSoldierLvId))
        {
            GetText("NextSoldierLvText").gameObject.SetActive(true);
            GetText("SoldierHpNextText").gameObject.SetActive(true);
            GetText("SoldierShangNextText").gameObject.SetActive(true);
            GetText("SoldierRangeNextText").gameObject.SetActive(true);
            GetText("SoldierPinNextText").gameObject.SetActive(true);
            GetText("SoldierHaoNextText").gameObject.SetActive(true);
            GetText("SoldierCDNextText").gameObject.SetActive(true);
            GetText("CoinText").gameObject.SetActive(true);
            int nextSoldierLv = int.Parse(nextSoldierLvId.Substring(nextSoldierLvId.Length - 2));
            GetText("NextSoldierLvText").text = string.Format("LV {0}", nextSoldierLv);
            SoldierPropertyTableGenerate NextSoldierPropertyTable = DataGenerateManager<SoldierPropertyTableGenerate>.GetData(nextSoldierLvId);
            payCoin = NextSoldierPropertyTable.m_LvCoin;
            GetText("SoldierHpNextText").text = NextSoldierPropertyTable.m_HP.ToString();
            GetText("SoldierShangNextText").text = string.Format("{0}/{1}s", NextSoldierPropertyTable.m_Damage, NextSoldierPropertyTable.m_AttackSpeed);
            GetText("SoldierRangeNextText").text = GetSoldierStrByType(NextSoldierPropertyTable.m_AttackType);
            GetText("SoldierPinNextText").text = string.Format("{0}m/s", NextSoldierPropertyTable.m_WalkSpeed);
            GetText("SoldierHaoNextText").text = NextSoldierPropertyTable.m_Consume.ToString();

            // The cooldown comes from the soldier table rather than the level row, so the current
            // and next values are always the same.
            GetText("SoldierCDNextText").text = soldierTable.m_BornCD.ToString();
            GetText("CoinText").text = NextSoldierPropertyTable.m_LvCoin.ToString();
            GetText("UpgradeText").text = "升级";
            GetImage("Image").gameObject.SetActive(true);
            GetGameObject("UpgradeText").SetActive(true);
            GetGameObject("Max").SetActive(false);

        }
        else
        {
            // Without a next level, the next-level fields get grey placeholder text, the coin
            // display and upgrade label are hidden, and Max is shown; payCoin keeps whatever value
            // it had before.
            GetText("NextSoldierLvText").text = "<color=#858585>未开启</color>";
            GetText("SoldierHpNextText").text = "<color=#858585>(空)</color>";
            GetText("SoldierShangNextText").text = "<color=#858585>(空)</color>";
            GetText("SoldierRangeNextText").text = "<color=#858585>(空)</color>";
            GetText("SoldierPinNextText").text = "<color=#858585>(空)</color>";
            GetText("SoldierHaoNextText").text = "<color=#858585>(空)</color>";
            GetText("SoldierCDNextText").text = "<color=#858585>(空)</color>";
            GetText("UpgradeText").text = "满级";
            GetImage("Image").gameObject.SetActive(false);
            GetText("CoinText").gameObject.SetActive(false);
            GetGameObject("UpgradeText").SetActive(false);
            GetGameObject("Max").SetActive(true);
        }


        GetText("SoldierIntroduceText").text = GameManager.GetLanguageByString(soldierPropertyTable.m_DesId);
        GetGameObject("SoldierBody").SetActive(true);
    }

    /// <summary>
    /// 技能升级
    /// </summary>
    /// <param name="skillTable"></param>
    /// <param name="skillLvId"></param>
    /// <param name="nextSkillLvId"></param>
    public void UpgradeSkill(SkillTableGenerate skillTable, string skillLvId, string nextSkillLvId)
    {
        // Follows the same flow as UpgradeSoldier but for a skill. The current SkillLvTable row
        // fills the current column, and when nextSkillLvId is non-empty, the next row fills the
        // next-level column and sets payCoin. No model is created, and IsSkill switches paging to
        // SkillContent.
        toggle = (int)SkillToggleState.Skill;
        key = skillTable.m_key;
        nextKey = nextSkillLvId;
        IsSkill = true;
        //技能
        GetImage("SkillImgBG").sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_SkillBG_" + skillTable.m_SkillBG);
        GetImage("SkillImg").sprite = ResManager.GetItemAtlas().GetSprite(skillTable.m_Icon);
        GetText("SkillName").text = GameManager.GetLanguageByString(skillTable.m_NameId);
        // As in UpgradeSoldier, the level comes from the id's last two characters.
        int curLv = int.Parse(skillLvId.Substring(skillLvId.Length - 2));
        skillItem.lvText.text = "Lv." + curLv;
        skillItem.skilllvText.text = "Lv." + curLv;
        GetText("CurSkillLvText").text = string.Format("LV {0}", curLv);
        GetText("SkillLv").text = string.Format("LV {0}", curLv);
        SkillLvTableGenerate SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
        // CD and attack speed are displayed after dividing the table values by 1000.
        GetText("SkillCDText").text = string.Format("{0}/s", SkillLvTable.m_CD/1000);
        GetText("SkillShangText").text = SkillLvTable.m_Damage.ToString();
        GetText("SkillPinText").text = string.Format("{0}/s", SkillLvTable.m_AttackSpeed / 1000);
        GetText("SkillHaoText").text = SkillLvTable.m_BaseConsume.ToString();
        GetText("SkillIntroduceText").text = GameManager.GetLanguageByString(SkillLvTable.m_DesId);

        if (!string.IsNullOrEmpty(nextSkillLvId))
        {
            GetGameObject("NextSkillLvText").SetActive(true);
            GetGameObject("SkillCDNextText").SetActive(true);
            GetGameObject("SkillShangNextText").SetActive(true);
            GetGameObject("SkillRangeNextText").SetActive(true);
            GetGameObject("SkillPinNextText").SetActive(true);
            GetGameObject("SkillHaoNextText").SetActive(true);
            GetGameObject("CoinText").SetActive(true);

            int nextSkillLv = int.Parse(nextSkillLvId.Substring(nextSkillLvId.Length - 2));
            GetText("NextSkillLvText").text = string.Format("LV {0}", nextSkillLv);
            SkillLvTableGenerate NextSkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(nextSkillLvId);

            //升级所需金币
            payCoin = NextSkillLvTable.m_LvCoin;
            GetText("SkillCDNextText").text = string.Format("{0}/s", NextSkillLvTable.m_CD / 1000);
            GetText("SkillShangNextText").text = string.Format("{0}", NextSkillLvTable.m_Damage);
            GetText("SkillPinNextText").text = string.Format("{0}/s", NextSkillLvTable.m_AttackSpeed / 1000);
            GetText("SkillHaoNextText").text = string.Format("{0}", NextSkillLvTable.m_BaseConsume);
            GetText("SkillIntroduceNextText").text = GameManager.GetLanguageByString(NextSkillLvTable.m_DesId);
            GetText("UpgradeText").text = "升级";
            GetText("CoinText").text = NextSkillLvTable.m_LvCoin.ToString();
            GetImage("Image").gameObject.SetActive(true);
            GetGameObject("UpgradeText").SetActive(true);
            GetGameObject("Max").SetActive(false);
        }
        else
        {
            // At max level, the next-level fields get grey placeholder text, the coin and upgrade
            // label are hidden, and Max is shown, mirroring the soldier case.
            GetText("NextSkillLvText").text = "<color=#858585>未开启</color>";
            GetText("SkillCDNextText").text = "<color=#858585>(空)</color>";
            GetText("SkillShangNextText").text = "<color=#858585>(空)</color>";
            GetText("SkillRangeNextText").text = "<color=#858585>(空)</color>";
            GetText("SkillPinNextText").text = "<color=#858585>(空)</color>";
            GetText("SkillHaoNextText").text = "<color=#858585>(空)</color>";
            GetText("SkillIntroduceNextText").text = "<color=#858585>(空)</color>";
            GetText("UpgradeText").text = "满级";
            GetImage("Image").gameObject.SetActive(false);
            GetGameObject("CoinText").SetActive(false);
            GetGameObject("UpgradeText").SetActive(false);
            GetGameObject("Max").SetActive(true);
        }
        GetGameObject("SkillBody").SetActive(true);
    }


    public static void ShowUpgradeSoldier(SoldierTableGenerate soldierTable, string soldierLvId, string nextSoldierLvId,SkillItem item)
    {
        // Opens the window by name and fills it in the open callback, which relies on Awake having
        // set Instance by then. skillItem must be assigned before UpgradeSoldier runs, because
        // UpgradeSoldier writes to its labels.
        UIManager.OpenUIWindow("UpgradeSoldierSkillWindow", (a, b) =>
        {
            UpgradeSoldierSkillWindow.Instance.skillItem = item;
            UpgradeSoldierSkillWindow.Instance.UpgradeSoldier(soldierTable, soldierLvId, nextSoldierLvId);
        });//更新兵种属性
    }
    public static void ShowUpgradeSkill(SkillTableGenerate skillTable, string skillLvId, string nextSkillLvId, SkillItem item)
    {
        // Skill counterpart of ShowUpgradeSoldier, with the same requirement to assign skillItem
        // first.
        UIManager.OpenUIWindow("UpgradeSoldierSkillWindow", (a, b) =>
        {
            UpgradeSoldierSkillWindow.Instance.skillItem = item;
            UpgradeSoldierSkillWindow.Instance.UpgradeSkill(skillTable, skillLvId, nextSkillLvId);
        });//更新技能属性
    }

    public override void OnOpen()
    {
        // Registers the button listeners and writes the localized static labels; the Upgrade
        // methods later overwrite UpgradeText with the upgrade or max-level label.
        InitEvent();
        GetText("UpgradeText").text = GameManager.GetLanguageByString("UpgradeSoldierSkill_0");
        GetText("SHPText").text = GameManager.GetLanguageByString("UpgradeSoldierSkill_1");
        GetText("SShangText").text = GameManager.GetLanguageByString("UpgradeSoldierSkill_2");
        GetText("SRangeText").text = GameManager.GetLanguageByString("UpgradeSoldierSkill_3");
        GetText("SHaoText").text = GameManager.GetLanguageByString("UpgradeSoldierSkill_4");
        GetText("SPinText").text = GameManager.GetLanguageByString("UpgradeSoldierSkill_5");
        GetText("SCDText").text = GameManager.GetLanguageByString("UpgradeSoldierSkill_6");
    }

    private void InitEvent()
    {
        AddOnClickListener("UpgradeBtn", OnClickUpGradeBtn);//升级
        AddOnClickListener("CloseBtn", OnClickCloseBtn);
    }

    private void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        // Closes and destroys the window, then advances the tutorial if a GuideWindow is open.
        UIManager.CloseUIWindow(this, true, (UIWindowBase UI, object[] objs) => { UIManager.DestroyUI(this); });
        if (GuideWindow.Instance != null)
        {
            GuideWindow.Instance.Next(2, GuideState.three);
        }
    }

    /// <summary>
    /// 升级按钮
    /// </summary>
    /// <param name="inputEvent"></param>
    private void OnClickUpGradeBtn(InputUIOnClickEvent inputEvent)
    {
        // Checks run in order. An empty nextKey (max level) shows a notice and stops. Enough coins
        // sends the upgrade request with toggle and the current key. Otherwise a message box
        // offers the coin shop. Nothing here changes coins or levels locally.
        if (string.IsNullOrEmpty(nextKey))
        {
            GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_1"), 3, false);//满级提示
            return;
        }
        if (PlayerManager.GetInstance().Coin >= payCoin)
        {
            NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", 10153 }, { "toggleType", toggle }, { "key", key } });
        }
        else
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_0"), GameManager.GetLanguageByString("MessageBox_25"), (a) =>
            {
                // The shop opens only when a LoginWindow exists, and this window is closed before
                // it opens.
                if (LoginWindow.Instance)
                {
                    UIManager.CloseUIWindow(this, true, (UIWindowBase UI, object[] objs) => { UIManager.DestroyUI(this); });
                    LoginWindow.GoCoinShop();
                }
            });
        }
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // The base animation runs as its own coroutine, so this enumerator ends after one
        // end-of-frame wait without waiting for the base animation to finish.
        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // As in EnterAnim, the base exit animation runs independently of this enumerator.
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();

    }
    public void ShowTips(Vector3 ver,string str)
    {
        // Places the tip at a world position and shows it by restoring scale to 1; HideTips hides
        // it by scaling to zero, so the object stays active throughout.
        GetText("TipsName").text = str;
        GetRectTransform("Tips").position = ver;
        GetRectTransform("Tips").localScale = new Vector3(1, 1, 1);
    }
    public void HideTips()
    {
        GetRectTransform("Tips").localScale = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// 返回兵种类型名
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private string GetSoldierStrByType(int type)
    {
        // Maps attack types 1, 2 and 3 to localized labels; any other value yields an empty
        // string.
        string _type = "";
        if (type == 1)
        {
            _type = GameManager.GetLanguageByString("FormationTips_8");
        }
        else if (type == 2)
        {
            _type = GameManager.GetLanguageByString("FormationTips_9");
        }
        else if (type == 3)
        {
            _type = GameManager.GetLanguageByString("FormationTips_10");
        }
        return _type;
    }

    /// <summary>
    /// Pointer position from the previous pager event; together with dis it is shared by the three
    /// ScrollView callbacks.
    /// </summary>
    Vector3 oldMousePos;
    float dis;
}
