/// <summary>
/// 士兵表: a row of Resources/Data/SoldierTable.txt.
/// </summary>
public class SoldierTableGenerate : DataGenerateBase
{
    public string m_NameId;
    public string m_Icon;
    public string m_Res; // prefab
    public string m_CreateAS;
    public float m_ShowScale;
    public float m_BornCD; // seconds
    public int m_JoinWar;
    public int[] m_LV;
    public string[] m_LvId; // parallel to m_LV
    public string[] m_PropertiesIcon;
    public int[] m_UnlockType;
    public int[] m_UnlockParam;
}
