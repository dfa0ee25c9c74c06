// Stand-in for the UCharacterMgr plug-in's character builder: builds a soldier's character
// object from the skeleton and weapon resources of a skin (placeholders here, so there are no
// meshes or materials to combine).
public class UCharacterMgr
{
    public UCharacterController Generatecharacter(string name, string skeleton, string weapon, bool combine)
    {
        var character = new UCharacterController(name, skeleton);
        character.ChangeWeapon(weapon, combine);
        return character;
    }
}
