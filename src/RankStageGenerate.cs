/// <summary>
/// 段位表: a row of Resources/Data/RankStage.txt.
/// </summary>
public class RankStageGenerate : DataGenerateBase
{
    public int m_stage;
    public int m_Integral; // trophies from which this rank holds
    public string m_NameID;
}
