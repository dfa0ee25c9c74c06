/// <summary>
/// 技能表: a row of Resources/Data/SkillTable.txt.
/// </summary>
public class SkillTableGenerate : DataGenerateBase
{
    public string m_NameId;
    public string m_Icon;
    public string m_SkillBG; // "1" to "3", also the random skill slot plus one
    public int m_JionWar;
    public int m_FixedSkill; // FixedSkillType
    public int[] m_LV;
    public string[] m_LVId; // parallel to m_LV
    public int[] m_UnlockType;
    public int[] m_UnlockParam;
}
