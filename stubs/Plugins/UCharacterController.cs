// Stand-in for the UCharacterMgr plug-in's character: the object built from a skeleton (an
// animated model whose body is the child named after the skeleton; not the battle prefab of that
// name), with one weapon object under it.
using UnityEngine;

public class UCharacterController
{
    public GameObject Instance { get; }
    GameObject m_Weapon;

    public UCharacterController(string name, string skeleton)
    {
        Instance = new GameObject(name);
        Instance.AddComponent<Animator>();
        var body = new GameObject(skeleton);
        body.transform.SetParent(Instance.transform);
        body.AddComponent<SkinnedMeshRenderer>();
    }

    /// <summary>Replaces the weapon with the one of that resource.</summary>
    public void ChangeWeapon(string weapon, bool combine)
    {
        if (m_Weapon != null) Object.Destroy(m_Weapon);
        m_Weapon = Object.Instantiate(Resources.Load<GameObject>(weapon), Instance.transform);
        m_Weapon.name = weapon;
    }
}
