/// <summary>
/// 新手引导阶段, the stage of 10125/10126 and newPlayer of 10184; stage 100 ends the tutorial.
/// </summary>
public enum GuideState
{
    one = 1,
    two = 2,
    three = 3,
    four = 4,
    five = 5,
    six = 6,
    seven = 7,
    over = 100
}
