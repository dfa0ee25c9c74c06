/// <summary>
/// Plain data for one leaderboard row, read by RankItem.InitRankItem.
/// </summary>
public class RankItemData
{
    public int uuid;
    
    public int rankOrder;
    
    public string name;
    
    public int trophyNum;
}
