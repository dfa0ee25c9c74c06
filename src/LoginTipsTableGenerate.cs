/// <summary>
/// 提示表: a row of Resources/Data/LoginTipsTable.txt.
/// </summary>
public class LoginTipsTableGenerate : DataGenerateBase
{
    public string m_DesId;
}
