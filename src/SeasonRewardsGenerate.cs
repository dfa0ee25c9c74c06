/// <summary>
/// 赛季奖励表: a row of Resources/Data/SeasonRewards.txt.
/// </summary>
public class SeasonRewardsGenerate : DataGenerateBase
{
    public int m_SeasonID;
    public int m_Stage;
    public string m_RewardID;
}
