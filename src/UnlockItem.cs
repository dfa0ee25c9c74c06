/*
 * Fills one unlock entry from a table key. When toggle equals the Soldier value, it loads the
 * soldier row and sets the icon and the localised name. Any other value loads the skill row and
 * sets the background sprite, icon and name. Only the fields for the chosen kind are touched, so
 * one component serves both soldier and skill templates.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockItem : MonoBehaviour
{
    [SerializeField]
    private Image soldierIcon;
    [SerializeField]
    private Text soldierName;
    [SerializeField]
    private Image skillIconBG, skillIcon;
    [SerializeField]
    private Text skillName;

    SoldierTableGenerate soldierTable;
    SkillTableGenerate skillTable;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void InitUI(string key, int toggle)
    {
        if (toggle == (int)SkillToggleState.Soldier)
        {
            soldierTable = DataGenerateManager<SoldierTableGenerate>.GetData(key);
            soldierIcon.sprite = ResManager.GetItemAtlas().GetSprite(soldierTable.m_Icon);
            soldierName.text = GameManager.GetLanguageByString(soldierTable.m_NameId);
        }
        else
        {
            skillTable = DataGenerateManager<SkillTableGenerate>.GetData(key);
            skillIconBG.sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_SkillBG_" + skillTable.m_SkillBG);
            skillIcon.sprite = ResManager.GetItemAtlas().GetSprite(skillTable.m_Icon);
            skillName.text = GameManager.GetLanguageByString(skillTable.m_NameId);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
