/*
 * A placed trap that shows one of three effect objects chosen by SetType. It expires after the
 * time given to Init and removes its TrapId from GameManager's TrapDic. When a soldier from the
 * other side enters its trigger, it sends a network message carrying the trap and soldier IDs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Trap : MonoBehaviour
{
    [HideInInspector]
    public string TrapId;
    [SerializeField]
    GameObject FlyObj;
    [SerializeField]
    GameObject BombObj;
    [SerializeField]
    GameObject SlowDownObj;

    [HideInInspector]
    public bool isSelf = true;

    public void Init(float time)
    {
        Invoke("DestroySelf", time);
    }

    private void DestroySelf()
    {
        if (GameManager.Instance.TrapDic.ContainsKey(TrapId))
        {
            GameManager.Instance.TrapDic.Remove(TrapId);
        }
        Destroy(this.gameObject);
    }

    public void SetType(int type)
    {
        // Values other than Fly, Bomb or SlowDown activate none of the three objects.
        switch ((TrapType)type)
        {
            case TrapType.Fly:
                FlyObj.SetActive(true);
                break;
            case TrapType.Bomb:
                BombObj.SetActive(true);
                break;
            case TrapType.SlowDown:
                SlowDownObj.SetActive(true);
                break;
            default:
                break;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!(other.CompareTag("Soldier")))
            return;

        var unit = other.GetComponent<Unit>();
        // Soldiers on the same side as the trap are ignored.
        if (unit.SoldierInfo.IsSelf.Equals(isSelf))
            return;

        NetworkManager.SendMessage(new Dictionary<string, object>{
			{ "actionId", "10131" },
			{ "trapid", TrapId },
			{ "soldierId", unit.SoldierInfo.UUID }
		});
    }
}
