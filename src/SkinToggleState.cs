/// <summary>
/// The skin table's m_SkinType: 1 a suit, 2 a weapon.
/// </summary>
public enum SkinToggleState
{
    Equip = 1,
    weapon = 2
}
