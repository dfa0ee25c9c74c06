using UnityEngine;

/// <summary>
/// Skill item component with no behaviour of its own.
/// </summary>
public class LockSkillItem : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {

    }
}
