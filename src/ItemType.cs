/// <summary>
/// 物品类型, the item table's m_ItemType.
/// </summary>
public enum ItemType
{
    Diamond = 1,
    Coin = 2,
    Box1 = 3,
    HeadKuang = 4
}
