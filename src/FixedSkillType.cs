/// <summary>
/// The skill table's m_FixedSkill: 0 is a skill chosen into a formation, others are fixed skills.
/// </summary>
public enum FixedSkillType
{
    Select = 0
}
