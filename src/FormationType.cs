/// <summary>
/// What a formation slot holds.
/// </summary>
public enum FormationType
{
    Soldier,
    Skill
}
