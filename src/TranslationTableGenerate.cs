/// <summary>
/// 翻译表: a row of Resources/Data/TranslationTable.txt.
/// </summary>
public class TranslationTableGenerate : DataGenerateBase
{
    public string m_Chinese;
    public string m_English;
    public string m_Complex; // 繁体
}
