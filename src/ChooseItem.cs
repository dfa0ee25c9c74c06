/*
 * Renders one entry of the choose list, either as a skill (background and icon) or as a soldier
 * (icon, name, level, cost and property icons), and records its id for OnClick, which passes it to
 * ChooseFormationWindow.ShowInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseItem : MonoBehaviour
{
    /// <summary>
    /// Must be assigned for OnClick to do anything; when it is null, a click is ignored.
    /// </summary>
    public ChooseFormationWindow ChooseFormationWindow;

    [HideInInspector]
    public string id = "";

    [SerializeField]
    private GameObject SoldierInfo;
    [SerializeField]
    private Image SoldierIcon;

    [SerializeField]
    private Text SoldierName;
    
    [SerializeField]
    private Text SoldierLv;
    
    [SerializeField]
    private GameObject SkillInfo;
    [SerializeField]
    private Image SkillIconBG;

    [SerializeField]
    private Image SkillIcon;

    [SerializeField]
    private Text consumeText;

    [SerializeField]
    private GameObject Original;

    [SerializeField]
    private Transform Parent;

    public void Init(SkillTableGenerate skillTable)
    {
        id = skillTable.m_key;
        // The background sprite name is "Login_SkillBG_" followed by the table's m_SkillBG value.
        SkillIconBG.sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_SkillBG_" + skillTable.m_SkillBG);
        SkillIcon.sprite = ResManager.GetItemAtlas().GetSprite(skillTable.m_Icon);
        SoldierInfo.SetActive(false);
        SkillInfo.SetActive(true);
    }

    public void Init(SoldierTableGenerate soldierTable)
    {
        id = soldierTable.m_key;
        SoldierIcon.sprite = ResManager.GetItemAtlas().GetSprite(soldierTable.m_Icon);
        SoldierName.text = GameManager.GetLanguageByString(soldierTable.m_NameId);
        int Lv = SkillDataManager.GetInstance().soldierDicData[id].SoldierLv;
        SoldierLv.text = "LV." + Lv;
        SoldierPropertyTableGenerate data =
            DataGenerateManager<SoldierPropertyTableGenerate>.GetData(soldierTable.m_LvId[Lv - 1]);
        consumeText.text = data.m_Consume.ToString();
        // Clears property icons left by an earlier Init, then adds one per m_PropertiesIcon entry,
        // named after that entry, which is also its sprite key.
        foreach (Transform tran in Parent)
        {
            Destroy(tran.gameObject);
        }

        for (int i = 0; i < soldierTable.m_PropertiesIcon.Length; i++)
        {
            GameObject icon = Instantiate(Original, Parent);
            icon.name = soldierTable.m_PropertiesIcon[i];
            icon.GetComponent<RectTransform>().localScale = Vector3.one;
            icon.GetComponent<Image>().sprite = ResManager.GetHeadIconAtlas().GetSprite(icon.name);
        }

        SoldierInfo.SetActive(true);
        SkillInfo.SetActive(false);
    }

    public void OnClick()
    {
        if (ChooseFormationWindow != null)
        {
            // The guide step is scheduled 0.1 s later, so ShowInfo below runs first.
            GameManager.DelayedFunc(0.1f, args => {
                
                if (GuideWindow.Instance != null)
                {
                    GuideWindow.Instance.Next(2, GuideState.one, -1);
                }
            });
            ChooseFormationWindow.ShowInfo(id);
        }
    }
}
