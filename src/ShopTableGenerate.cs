/// <summary>
/// 商店表: a row of Resources/Data/ShopTable.txt.
/// </summary>
public class ShopTableGenerate : DataGenerateBase
{
    public string m_Icon;
    public string m_Star;
    public int m_LimiteNum;
}
