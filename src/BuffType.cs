/// <summary>
/// Buff类型, the buff table's m_Type; 0 is no controlling buff.
/// </summary>
public enum BuffType
{
    None = 0,
    Captive = 1,
    Frozen = 2,
    Dizziness = 3,
    RunAway = 4,
    SlowDown = 5,
    DropBlood = 6
}
