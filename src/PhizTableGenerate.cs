/// <summary>
/// 表情表: a row of Resources/Data/PhizTable.txt.
/// </summary>
public class PhizTableGenerate : DataGenerateBase
{
    public string m_Icon;
}
