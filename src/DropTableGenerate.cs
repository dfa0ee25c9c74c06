/// <summary>
/// 掉落表: a row of Resources/Data/DropTable.txt.
/// </summary>
public class DropTableGenerate : DataGenerateBase
{
    public string[] m_DropItem;
    public int[] m_DropNum; // parallel to m_DropItem
}
