/// <summary>
/// 每日任务表: a row of Resources/Data/DailyTaskTable.txt.
/// </summary>
public class DailyTaskTableGenerate : DataGenerateBase
{
    public int m_Enable;
    public string m_param; // "type,target" or "target"
    public string m_DesId;
    public string m_Reward; // "itemId,count;itemId,count"
    public int m_ActivityLevel;
}
