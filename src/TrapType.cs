/// <summary>
/// 陷阱类型: trapType of the JingXiXianJin cast and traptype of 10132.
/// </summary>
public enum TrapType
{
    Fly = 1,
    Bomb = 2,
    SlowDown = 3
}
