/*
 * Renders one entry of the upgrade list, either a soldier or a skill depending on the toggle
 * passed to InitUI. Its taps lead to unlock hints, an unlock window or the upgrade window. InitUI
 * fills the matching half of the view, stores the unlock rule, works out the next-level coin cost
 * with GetMoneyByLv, and then styles the price and the upgrade button. UpdateIsActive greys out
 * locked entries, and UpdateCoin re-checks affordability against the current coin balance. Both
 * reuse state that InitUI set, so InitUI must run first. A cost of zero marks the top level.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillItem : MonoBehaviour
{
    [SerializeField]
    private Image soldierIconBG;
    [SerializeField]
    private Image soldierIcon;
    [SerializeField]
    private Text soldierName;

    [SerializeField]
    private Image skillIconBG;
    [SerializeField]
    private Image skillIcon;
    [SerializeField]
    private Image skillNameBG;
    [SerializeField]
    private Text skillName;
    public Text skilllvText;

    [SerializeField]
    private Button upGradeBtn;
    public Text lvText;
    [SerializeField]
    private Text coinText;
    [SerializeField]
    private Text consumeText;
    [SerializeField]
    private Image moneyIcon;
    [SerializeField]
    private GameObject UpImgObj;
    [SerializeField]
    private Button clickBtn;
    [SerializeField]
    private GameObject max;
    [SerializeField]
    private GameObject Original;
    [SerializeField]
    private Transform Parent;

    [SerializeField]
    private GameObject UnlockBtn;
    [SerializeField]
    private Text UnlockCoinText;

    private SoldierTableGenerate soldierTable;
    private SkillTableGenerate skillTable;
    /// <summary>
    /// Stores the toggle passed to InitUI. Every method compares it with SkillToggleState.Soldier
    /// to choose between the soldier branch and the skill branch.
    /// </summary>
    private int toggleType;
    private int level;

    /// <summary>
    /// Coin cost of the next level, as returned by GetMoneyByLv; zero means no next level.
    /// </summary>
    private int payMoney;

    /// <summary>
    /// Zero means locked; any other value counts as unlocked.
    /// </summary>
    private int isActive;

    //解锁
    private int[] UnlockType;
    /// <summary>
    /// UnlockType[0] selects the unlock rule, and OnClick handles types 1, 3 and 4. UnlockParam
    /// holds the first unlock parameter, which the type 1 message formats in.
    /// </summary>
    private int UnlockParam;

    /// <summary>
    /// GetMoneyByLv sets the level-row keys for the current and next level, and OnClick passes both
    /// to the upgrade window. For skills these keys come from the skill table. The next key becomes
    /// null at the top level.
    /// </summary>
    [HideInInspector]
    public string soldierPropertyKey;
    [HideInInspector]
    public string nextSoldierPropertyKey = "";

    /// <summary>
    /// Table key from InitUI, passed on to LockSkillWindow.
    /// </summary>
    private string m_key;

    /// <summary>
    /// Both the entry itself and the upgrade button lead to the same OnClick.
    /// </summary>
    private void Awake()
    {
        clickBtn.onClick.AddListener(OnClick);
        upGradeBtn.onClick.AddListener(OnClick);
    }
    public void InitUI(string key, int level, int toggle, int isActive)
    {
        m_key = key;
        this.level = level;
        this.isActive = isActive;
        this.toggleType = toggle;
        if (toggle == (int)SkillToggleState.Soldier)
        {
            soldierTable = DataGenerateManager<SoldierTableGenerate>.GetData(key);
            soldierIcon.sprite = ResManager.GetItemAtlas().GetSprite(soldierTable.m_Icon);
            soldierName.text = GameManager.GetLanguageByString(soldierTable.m_NameId);
            // Only the soldier half of the view stays visible; the skill half is hidden.
            skillIcon.transform.parent.gameObject.SetActive(false);
            soldierIcon.transform.parent.gameObject.SetActive(true);

            //解锁
            UnlockParam = soldierTable.m_UnlockParam[0];
            UnlockType = soldierTable.m_UnlockType;

            // Level 1 reads m_LvId[0]. A level of 0, or one beyond the array, throws
            // IndexOutOfRangeException.
            SoldierPropertyTableGenerate soldierProperty = DataGenerateManager<SoldierPropertyTableGenerate>.GetData(soldierTable.m_LvId[level - 1]);
            consumeText.text = soldierProperty.m_Consume.ToString();
            // Old property icons are removed before new ones are added. Destroy takes effect at
            // the end of the frame, so the old children remain in the hierarchy until then.
            foreach (Transform child in Parent)
            {
                Destroy(child.gameObject);
            }
            // Creates one icon per entry in m_PropertiesIcon. Each icon is named after its sprite
            // and loaded from the head icon atlas by that name.
            for (int i = 0; i < soldierTable.m_PropertiesIcon.Length; i++)
            {
                GameObject obj = Instantiate(Original, Parent);
                obj.name = soldierTable.m_PropertiesIcon[i];
                obj.GetComponent<RectTransform>().localScale = Vector3.one;
                obj.GetComponent<Image>().sprite = ResManager.GetHeadIconAtlas().GetSprite(obj.name);
            }
        }
        else
        {
            skillTable = DataGenerateManager<SkillTableGenerate>.GetData(key);
            skillIconBG.sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_SkillBG_" + skillTable.m_SkillBG);
            skillIconBG.SetNativeSize();
            skillIcon.sprite = ResManager.GetItemAtlas().GetSprite(skillTable.m_Icon);
            skillNameBG.sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_SkillNameBG_" + skillTable.m_SkillBG); ;
            skillName.text = GameManager.GetLanguageByString(skillTable.m_NameId);
            soldierIcon.transform.parent.gameObject.SetActive(false);
            skillIcon.transform.parent.gameObject.SetActive(true);

            //解锁
            UnlockParam = skillTable.m_UnlockParam[0];
            UnlockType = skillTable.m_UnlockType;

            // Only skills with unlock type 3 get a price on the unlock button, taken from the
            // first unlock parameter.
            if(UnlockType[0] == 3)
            {
                UnlockCoinText.text = skillTable.m_UnlockParam[0].ToString();
            }

        }
        // Must come after the branch, because GetMoneyByLv reads the soldierTable or skillTable
        // that the branch has just loaded.
        payMoney = GetMoneyByLv(toggle);
        lvText.text = "Lv." + level;
        skilllvText.text = "Lv." + level;
        // At the top level the price and the icon are hidden and the max marker is shown.
        // Otherwise the upgrade highlight appears only when coins cover the cost; for example, 500
        // coins against a cost of 600 leave it off.
        if (payMoney == 0)
        {
            coinText.gameObject.SetActive(false);
            coinText.text = "Max";
            moneyIcon.gameObject.SetActive(false);
            UpImgObj.SetActive(false);
            upGradeBtn.GetComponent<Image>().enabled = false;
            max.SetActive(true);
        }
        else
        {
            coinText.gameObject.SetActive(true);
            coinText.text = payMoney.ToString();
            moneyIcon.gameObject.SetActive(true);
            max.SetActive(false);
            if (PlayerManager.GetInstance().Coin >= payMoney)
            {
                upGradeBtn.GetComponent<Image>().enabled = true;
                UpImgObj.SetActive(true);
            }
            else
            {
                upGradeBtn.GetComponent<Image>().enabled = false;
                UpImgObj.SetActive(false);
            }
        }
        // Runs last, so the lock styling can hide the upgrade button that was configured above.
        UpdateIsActive(isActive);
    }


    /// <summary>
    /// A locked entry gets the gray material on all icon images and loses its upgrade button.
    /// Unlocking sets the materials back to null, so the images return to the default UI material.
    /// Skills with unlock type 3 show the unlock button only while locked. The materials change on
    /// both the soldier and the skill images, whichever half is visible.
    /// </summary>
    public void UpdateIsActive(int isActive)
    {
        this.isActive = isActive;
        if (isActive == 0)
        {
            soldierIcon.material = ResManager.GetUIGray();
            skillIconBG.material = ResManager.GetUIGray();
            skillIcon.material = ResManager.GetUIGray();
            skillNameBG.material = ResManager.GetUIGray();
            soldierIconBG.material = ResManager.GetUIGray();
            upGradeBtn.gameObject.SetActive(false);


            //技能特殊显示
            if (toggleType != (int)SkillToggleState.Soldier)
            {
                if (UnlockType[0] == 3)
                {
                    UnlockBtn.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            soldierIcon.material = null;
            skillIconBG.material = null;
            skillIcon.material = null;
            skillNameBG.material = null;
            soldierIconBG.material = null;
            upGradeBtn.gameObject.SetActive(true);

            //技能特殊显示
            if (toggleType != (int)SkillToggleState.Soldier)
            {
                if (UnlockType[0] == 3)
                {
                    UnlockBtn.gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Repeats the display logic at the end of InitUI but reuses the stored payMoney without
    /// recomputing it. It therefore reflects a new coin balance, but not a new level.
    /// </summary>
    public void UpdateCoin()
    {
        if (payMoney == 0)
        {
            coinText.gameObject.SetActive(false);
            coinText.text = "Max";
            moneyIcon.gameObject.SetActive(false);
            UpImgObj.SetActive(false);
            upGradeBtn.GetComponent<Image>().enabled = false;
            max.SetActive(true);
        }
        else
        {
            coinText.gameObject.SetActive(true);
            coinText.text = payMoney.ToString();
            moneyIcon.gameObject.SetActive(true);
            max.SetActive(false);
            if (PlayerManager.GetInstance().Coin >= payMoney)
            {
                upGradeBtn.GetComponent<Image>().enabled = true;
                UpImgObj.SetActive(true);
            }
            else
            {
                upGradeBtn.GetComponent<Image>().enabled = false;
                UpImgObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Finds the index whose m_LV equals level, keeps that index's key as current and the next
    /// index's key as next, and returns the next row's m_LvCoin. At the last listed level the next
    /// key becomes null and 0 is returned. For example, with m_LV {1,2,3} and level 2, index 1
    /// matches, the keys are m_LvId[1] and m_LvId[2], and the cost comes from row m_LvId[2]. If no
    /// entry matches, the method returns 0 and the keys keep their earlier values.
    /// </summary>
    private int GetMoneyByLv(int toggle)
    {
        int money = 0;
        if (toggle == (int)SkillToggleState.Soldier)
        {
            for (int i = 0; i < soldierTable.m_LV.Length; i++)
            {
                if (level == soldierTable.m_LV[i])
                {
                    soldierPropertyKey = soldierTable.m_LvId[i];
                    // A match on the last entry equals the last value and fails this test, so i +
                    // 1 is reached only below the last entry.
                    if (level < soldierTable.m_LV[soldierTable.m_LV.Length - 1])
                    {
                        nextSoldierPropertyKey = soldierTable.m_LvId[i + 1];
                        money = DataGenerateManager<SoldierPropertyTableGenerate>.GetData(nextSoldierPropertyKey).m_LvCoin;
                        break;
                    }
                    else
                    {
                        nextSoldierPropertyKey = null;
                        break;
                    }

                }

            }
        }
        else
        {
            for (int i = 0; i < skillTable.m_LV.Length; i++)
            {
                if (level == skillTable.m_LV[i])
                {
                    soldierPropertyKey = skillTable.m_LVId[i];
                    if (level < skillTable.m_LV[skillTable.m_LV.Length - 1])
                    {
                        nextSoldierPropertyKey = skillTable.m_LVId[i + 1];
                        money = DataGenerateManager<SkillLvTableGenerate>.GetData(nextSoldierPropertyKey).m_LvCoin;
                        break;
                    }
                    else
                    {
                        nextSoldierPropertyKey = null;
                        break;
                    }
                }
            }
        }
        return money;
    }
    /// <summary>
    /// A locked entry shows a hint chosen by UnlockType[0]. Type 1 formats UnlockParam into its
    /// message, while type 4 and any other type use fixed messages; skills with type 3 open
    /// LockSkillWindow instead. An unlocked entry opens the upgrade window with the current and
    /// next level keys and advances the guide if the guide is open.
    /// </summary>
    private void OnClick()
    {

        SoundManager.BtnClickSFX();
        if (toggleType == (int)SkillToggleState.Soldier)//第一个单位页面
        {
            if (isActive == 0)
            {
                if (UnlockType[0] == 1)
                {
                    MessageBoxWindow.ShowMessagePage(string.Format(GameManager.GetLanguageByString("MessageBox_26"), UnlockParam), (object[] a) => { }, null, null, null);
                }
                else if (UnlockType[0] == 4)
                {
                    MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_27"), (object[] a) => { }, null, null, null);
                }
                else
                {
                    MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_10"), (object[] a) => { }, null, null, null);
                }
            }
            else
            {
                // nextSoldierPropertyKey is null at the top level.
                UpgradeSoldierSkillWindow.ShowUpgradeSoldier(soldierTable, soldierPropertyKey, nextSoldierPropertyKey, this);

                //升级团员成功-引导
                if (GuideWindow.Instance != null)
                {
                    GuideWindow.Instance.Next(2, GuideState.three);
                }
            }
        }
        else
        {
            if (isActive == 0)
            {
                if (UnlockType[0] == 3)
                {
                    UIManager.OpenUIWindow<LockSkillWindow>();
                    // Called on the static instance right after opening, with the key and toggle
                    // stored by InitUI.
                    LockSkillWindow.Instance.InitUI(m_key,toggleType);
                }
                else if (UnlockType[0] == 1)
                {
                    MessageBoxWindow.ShowMessagePage(string.Format(GameManager.GetLanguageByString("MessageBox_26"), UnlockParam), (object[] a) => { }, null, null, null);
                }
                else if (UnlockType[0] == 4)
                {
                    MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_27"), (object[] a) => { }, null, null, null);
                }
                else
                {
                    MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_10"), (object[] a) => { }, null, null, null);
                }
            }
            else
            {
                // For skills, the guide receives Next with GuideState.three and then with
                // GuideState.five.
                UpgradeSoldierSkillWindow.ShowUpgradeSkill(skillTable, soldierPropertyKey, nextSoldierPropertyKey, this);
                //升级技能成功-引导
                if (GuideWindow.Instance != null)
                {
                    GuideWindow.Instance.Next(2, GuideState.three);
                }

                //升级技能成功-引导
                if (GuideWindow.Instance != null)
                {
                    GuideWindow.Instance.Next(2, GuideState.five);
                }
            }
        }
    }

  
}
