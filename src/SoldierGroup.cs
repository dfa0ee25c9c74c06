/*
 * Acts as one soldier slot of the current formation group, in the same way as the skill slot.
 * Tapping the slot opens the soldier chooser, and tapping the filled icon opens soldier tips.
 * SetInfo(id) reads the soldier's current level from SkillDataManager and shows the name, level,
 * cost and one property icon per table entry. It then stores the soldier under the current group
 * number in GroupDataManager. SetInfo() and Clear() both hide the icon, but only SetInfo() also
 * clears IsSelect.
 */
using UnityEngine;
using UnityEngine.UI;


public class SoldierGroup : MonoBehaviour
{
    public LoginWindow LoginWindow;
    [HideInInspector]
    public bool IsSelect;
    [HideInInspector]
    public string Id;
    [SerializeField]
    private GameObject IconBG;
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Text Name;
    [SerializeField]
    private Text LvText;
    [SerializeField]
    private Text consumeText;
    [SerializeField]
    private GameObject Original;
    [SerializeField]
    private Transform Parent;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
        IconBG.GetComponent<Button>().onClick.AddListener(OnClickReplaceBtn);
        IconBG.SetActive(false);
    }
    private void OnClick()
    {
        ChooseFormationWindow.ChooseSoldierOrSkill(FormationType.Soldier, this);
    }
    private void OnClickReplaceBtn()
    {
        FormationTipsWindow.ShowSoldierTips(Id, this, true);
    }

    public void SetInfo(string id)
    {
        SoldierTableGenerate soldierTable = DataGenerateManager<SoldierTableGenerate>.GetData(id);
        // Throws KeyNotFoundException if SkillDataManager holds no entry for this soldier.
        int lv = SkillDataManager.GetInstance().soldierDicData[id].SoldierLv;
        Id = id;
        IconBG.SetActive(true);
        Name.text = GameManager.GetLanguageByString(soldierTable.m_NameId);
        LvText.text = "Lv." + lv;
        Icon.sprite = ResManager.GetItemAtlas().GetSprite(soldierTable.m_Icon);
        IsSelect = true;

        // Levels start at 1, so level n reads m_LvId[n - 1]; for example, level 3 reads index 2.
        SoldierPropertyTableGenerate soldierProperty = DataGenerateManager<SoldierPropertyTableGenerate>.GetData(soldierTable.m_LvId[lv - 1]);
        consumeText.text = soldierProperty.m_Consume.ToString();
        // Old property icons are removed before the new ones are added. Destroy takes effect at
        // the end of the frame, so the old children stay under Parent until then.
        foreach (Transform child in Parent)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < soldierTable.m_PropertiesIcon.Length; i++)
        {
            GameObject obj = Instantiate(Original, Parent);
            obj.name = soldierTable.m_PropertiesIcon[i];
            obj.GetComponent<RectTransform>().localScale = Vector3.one;
            obj.GetComponent<Image>().sprite = ResManager.GetHeadIconAtlas().GetSprite(obj.name);
        }
        GroupDataManager.GetInstance().SetSoldier(LoginWindow.CurGroupNumber.ToString(), id);
    }
    public void SetInfo()
    {
        IsSelect = false;
        IconBG.SetActive(false);
    }
    public void Clear()
    {
        IconBG.SetActive(false);
    }
    
}
