/// <summary>
/// 物品表: a row of Resources/Data/ItemTable.txt.
/// </summary>
public class ItemTableGenerate : DataGenerateBase
{
    public string m_ItemName; // shown as is
    public int m_ItemType; // ItemType
    public string m_Icon;
    public string m_Des;
    public int m_UseValue; // a box's drop key
}
