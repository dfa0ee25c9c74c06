/// <summary>
/// 头像表: a row of Resources/Data/HeadTable.txt.
/// </summary>
public class HeadTableGenerate : DataGenerateBase
{
    public string m_Icon;
}
