/// <summary>
/// 技能等级表: a row of Resources/Data/SkillLvTable.txt.
/// </summary>
public class SkillLvTableGenerate : DataGenerateBase
{
    public int m_SkillGroup; // SkillType
    public int m_ReleaseType; // SkillReleaseType
    public float m_SkillR; // radius in hundredths
    public string m_Num; // targets "min_max"
    public int m_AttackNum;
    public string m_BuffId; // "0" for none
    public int m_Time; // ms
    public int m_CD; // ms
    public int m_Damage;
    public int m_AttackSpeed; // ms
    public int m_BaseConsume;
    public int m_WalkSpeed; // hundredths per second
    public string m_DesId;
    public int m_LvCoin; // coins to reach this level
}
