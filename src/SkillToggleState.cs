/// <summary>
/// The tab of the soldier and skill page; also toggleType of 10180 (0 soldier, 1 skill).
/// </summary>
public enum SkillToggleState
{
    Soldier = 0,
    Skill = 1
}
