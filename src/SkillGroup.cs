/*
 * Acts as one skill slot of the current formation group. Tapping the slot opens the skill chooser,
 * and tapping the shown icon opens tips for replacing it. SetInfo(id) fills the slot from the
 * skill table and records the skill under LoginWindow.CurGroupNumber in GroupDataManager.
 * SetInfo() only marks the slot empty and hides the icon, and leaves the stored group data alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillGroup : MonoBehaviour
{
    public LoginWindow LoginWindow;
    [HideInInspector]
    public bool IsSelect;
    [HideInInspector]
    public string Id;
    [SerializeField]
    private GameObject IconBGObj;
    [SerializeField]
    private Image IconBG;
    [SerializeField]
    private Image Icon;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
        IconBGObj.GetComponent<Button>().onClick.AddListener(OnClickReplaceBtn);
        // The icon starts hidden, so an unfilled slot shows only the empty button.
        IconBGObj.SetActive(false);
    }
    private void OnClick()
    {
        ChooseFormationWindow.ChooseSoldierOrSkill(FormationType.Skill, null, this);
    }
    private void OnClickReplaceBtn()
    {
        FormationTipsWindow.ShowSkillTips(Id, this);
    }

    public void SetInfo(string id)
    {
        SkillTableGenerate skillTable = DataGenerateManager<SkillTableGenerate>.GetData(id);
        Id = id;
        IconBGObj.SetActive(true);
        Icon.sprite = ResManager.GetItemAtlas().GetSprite(skillTable.m_Icon);
        IconBG.sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_SkillBG_" + skillTable.m_SkillBG);
        IsSelect = true;
        GroupDataManager.GetInstance().SetSkill(LoginWindow.CurGroupNumber.ToString(), id);
    }
    public void SetInfo()
    {
        IsSelect = false;
        IconBGObj.SetActive(false);
    }
}
