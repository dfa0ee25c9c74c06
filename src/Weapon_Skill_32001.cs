/*
 * Launches every listed Weapon_32001 for the given unit, then destroys this object one second
 * later.
 */
using System.Collections.Generic;
using UnityEngine;


public class Weapon_Skill_32001 : MonoBehaviour
{
    [SerializeField] private List<Weapon_32001> weapon_s = new List<Weapon_32001>();

    public void Attack(Unit unit)
    {
        foreach (Weapon_32001 item in weapon_s)
        {
            item.Attack(unit);
        }
        Destroy(gameObject, 1f);
    }
}
