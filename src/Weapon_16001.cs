using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Melee hitbox: it hits any soldier of the other side, with no target lock. Each trigger entry
/// on the owning client, or on the client running the AI, sends a report.
/// </summary>
public class Weapon_16001 : MonoBehaviour
{
    [SerializeField] private Unit unit;

    private void OnTriggerEnter(Collider other)
    {
        // Skips when no owner Unit is assigned in the inspector.
        if (unit == null)
        {
            return;
        }

        if (!other.CompareTag("Soldier"))
        {
            return;
        }

        Unit target = other.GetComponent<Unit>();

        if (target.SoldierInfo.IsSelf == unit.SoldierInfo.IsSelf)
        {
            return;
        }

        // Only the owning client, or the client running the AI, reports the blow; the other
        // client's copy of the same blow would be a second report.
        if (!unit.SoldierInfo.IsSelf && !GameManager.Instance.IsAI)
        {
            return;
        }

        List<string> tracks = new List<string>();
        if (!tracks.Contains(target.SoldierInfo.UUID))
        {
            tracks.Add(target.SoldierInfo.UUID);
        }

        NetworkManager.SendMessage(new Dictionary<string, object>()
        {
            {"actionId", "10061"}, {"objUid", unit.SoldierInfo.UUID}, {"targetUid", tracks},
            {"playerId", unit.SoldierInfo.PlayerId}, {"skillid", System.Convert.ToInt32(unit.FightBack)}
        });

        tracks.Clear();
        tracks = null;
    }
}
