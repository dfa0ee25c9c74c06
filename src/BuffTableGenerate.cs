/// <summary>
/// Buff表: a row of Resources/Data/BuffTable.txt.
/// </summary>
public class BuffTableGenerate : DataGenerateBase
{
    public string m_Name; // shown as is
    public int m_Type; // BuffType
    public string m_Icon;
}
