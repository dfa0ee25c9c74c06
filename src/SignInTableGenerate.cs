/// <summary>
/// 签到表: a row of Resources/Data/SignInTable.txt.
/// </summary>
public class SignInTableGenerate : DataGenerateBase
{
    public string m_Reward; // "itemId,count;itemId,count"
}
