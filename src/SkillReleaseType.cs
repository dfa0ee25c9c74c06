/// <summary>
/// 技能释放方式, the skill level table's m_ReleaseType.
/// </summary>
public enum SkillReleaseType
{
    None = 0,
    CreateRelease = 1,
    DirectRelease = 2,
    ChooseRelease = 3,
    SoldierTagRelease = 4,
    FlagRelease = 5
}
