/// <summary>
/// 赛季特殊奖励表: a row of Resources/Data/SpecialReward.txt.
/// </summary>
public class SpecialRewardGenerate : DataGenerateBase
{
    public int[] m_NumberWins; // season wins needed, by stage
    public int m_RewardID;
}
