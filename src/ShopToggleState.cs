/// <summary>
/// The tab of the shop page.
/// </summary>
public enum ShopToggleState
{
    Good,
    Coin,
    Diamond
}
