// Stand-in for the UCharacterMgr plug-in's character: the object built from a skeleton resource
// (its body is the child named after the skeleton), with one weapon object under it.
using UnityEngine;

public class UCharacterController
{
    public GameObject Instance { get; }
    GameObject m_Weapon;

    public UCharacterController(string name, string skeleton)
    {
        Instance = Object.Instantiate(Resources.Load<GameObject>(skeleton));
        Instance.name = name;
    }

    /// <summary>Replaces the weapon with the one of that resource.</summary>
    public void ChangeWeapon(string weapon, bool combine)
    {
        if (m_Weapon != null) Object.Destroy(m_Weapon);
        m_Weapon = Object.Instantiate(Resources.Load<GameObject>(weapon), Instance.transform);
        m_Weapon.name = weapon;
    }
}
