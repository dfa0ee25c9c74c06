/// <summary>
/// 士兵等级表: a row of Resources/Data/SoldierPropertyTable.txt.
/// </summary>
public class SoldierPropertyTableGenerate : DataGenerateBase
{
    public int m_HP;
    public int m_Damage;
    public float m_AttackSpeed; // seconds
    public float m_AttackSpeedNormal; // seconds
    public float m_WalkSpeed;
    public float m_AttackDistance;
    public float m_AttackR;
    public int m_AttackAngle;
    public int m_AttackType; // 1 area, 2 single, 3 heal
    public int[] m_AttackTarget; // SoldierPosType
    public int m_PosType; // SoldierPosType
    public float m_RMin; // distance kept from the flag
    public float m_RMax;
    public int m_Consume;
    public string m_DesId;
    public int m_LvCoin; // coins to reach this level
}
