/// <summary>
/// 表情组表: a row of Resources/Data/PhizGroupTable.txt.
/// </summary>
public class PhizGroupTableGenerate : DataGenerateBase
{
    public string[] m_Phizs;
}
