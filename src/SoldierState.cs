/// <summary>
/// 士兵状态. The int is the Animator "State" and the state of 10165/10166 (Attack is 4, Idle 2).
/// </summary>
public enum SoldierState
{
    None = 0,
    Run = 1,
    Idle = 2,
    BeginAttack = 3,
    Attack = 4,
    EndAttack = 5,
    Death = 6,
    Roll = 7,
    Dizziness = 8
}
