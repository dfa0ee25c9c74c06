/// <summary>
/// 士兵站位, the soldier level table's m_PosType and the entries of m_AttackTarget.
/// </summary>
public enum SoldierPosType
{
    Near = 1,
    Middle = 2,
    Far = 3
}
