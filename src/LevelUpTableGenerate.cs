/// <summary>
/// 升级表: a row of Resources/Data/LevelUpTable.txt.
/// </summary>
public class LevelUpTableGenerate : DataGenerateBase
{
    public int m_Exp; // exp needed at this level
}
