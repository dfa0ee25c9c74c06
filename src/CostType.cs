/// <summary>
/// costType of a shop entry: 0人民币, 1钻石, 2金币.
/// </summary>
public enum CostType
{
    Good = 0,
    Diamond = 1,
    Coin = 2
}
