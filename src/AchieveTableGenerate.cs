/// <summary>
/// 成就表: a row of Resources/Data/AchieveTable.txt.
/// </summary>
public class AchieveTableGenerate : DataGenerateBase
{
    public int m_Type; // 成就类型, the achieveid the server counts
    public int m_Param; // the count that reaches this tier
    public string[] m_Reward; // "itemId,count" each
    public string m_NameId;
    public string m_UnlockId;
    public string m_Icon;
}
