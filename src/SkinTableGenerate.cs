/// <summary>
/// 皮肤表: a row of Resources/Data/SkinTable.txt.
/// </summary>
public class SkinTableGenerate : DataGenerateBase
{
    public int m_SkinType; // SkinToggleState
    public int m_FragmentCount; // 0 for a default skin
    public string m_NameWord; // shown as is
    public string m_Source;
}
