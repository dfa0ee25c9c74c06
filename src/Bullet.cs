/*
 * Flies a bullet in a straight level line at a locked target and reports the hit. Attack(Unit,
 * Unit) copies the ids and level row it needs, aims, releases the muzzle effects and enables the
 * component. FixedUpdate then moves it, and OnTriggerEnter calls the private Attack only for the
 * locked target. That method sends the damage report from the owning or AI-running client, shows
 * the blast on every client and destroys the bullet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] private float speed = 20;
    private Vector3 endPos = Vector3.zero;
    private Vector3 dir = Vector3.zero;
    [SerializeField] private List<GameObject> Fire = new List<GameObject>();
    [SerializeField] private GameObject BaoZha;
    private string enemyUuid;
    private bool FightBack;
    private string objUid;
    private string playerId;
    private bool isSelf;
    private SoldierPropertyTableGenerate soldierLvTable;

    private Vector3 pos = Vector3.zero;

    public void Attack(Unit other, Unit unit)
    {
        enemyUuid = other.SoldierInfo.UUID;
        objUid = unit.SoldierInfo.UUID;
        FightBack = unit.FightBack;
        isSelf = unit.SoldierInfo.IsSelf;
        playerId = unit.SoldierInfo.PlayerId;
        soldierLvTable = unit.SoldierLvTable;
        Vector3 selfPos = transform.position;
        endPos = other.transform.position;
        // Levelling the end point keeps the flight horizontal, so dir has no vertical part.
        endPos.y = selfPos.y;
        dir = (endPos - selfPos).normalized;
        pos = transform.position;
        transform.eulerAngles = Vector3.up * GameManager.Instance.GetRotateAngle(endPos - selfPos);

        foreach (GameObject go in Fire)
        {
            // Reparenting lets the muzzle effects outlive the bullet; each is removed after 0.2
            // seconds.
            go.transform.parent = FlagGameManager.Instance.transform;
            go.SetActive(true);
            GameObjectManager.Destroy(go, 0.2f);
        }

        // A bullet that never meets its target is removed after 20 seconds.
        GameObjectManager.Destroy(gameObject, 20);

        enabled = true;
    }


    void Start()
    {
    }

    void FixedUpdate()
    {
        // Movement pauses while the ClearingWindow exists.
        if (ClearingWindow.Instance != null)
        {
            return;
        }

        pos += dir * speed * Time.deltaTime;
        transform.position = pos;
    }


    private void OnTriggerEnter(Collider other)
    {
        // Unity still sends trigger messages to a disabled component, so this check keeps a bullet
        // that was never fired from hitting anything.
        if (!this.enabled)
        {
            return;
        }


        if (!other.CompareTag("Soldier"))
        {
            return;
        }

        // Other soldiers in the path are passed through; only the UUID locked in Attack counts.
        if (!other.GetComponent<Unit>().SoldierInfo.UUID.Equals(this.enemyUuid))
        {
            return;
        }

        Attack();
    }

    private void Attack()
    {
        if (isSelf || GameManager.Instance.IsAI)
        {
            List<string> tracks = new List<string>();
            // m_AttackType 1 reports every enemy within m_AttackR of the impact point; any other
            // value reports the locked target alone. skillid carries FightBack as 0 or 1.
            if (soldierLvTable.m_AttackType.Equals(1))
            {
                //范围伤害
                tracks = GameManager.Instance.SelectEnemySoldierId(isSelf, transform.position,
                    soldierLvTable.m_AttackR);
            }
            else
            {
                //单体伤害
                if (!tracks.Contains(enemyUuid))
                {
                    tracks.Add(enemyUuid);
                }
            }

            NetworkManager.SendMessage(new Dictionary<string, object>()
            {
                {"actionId", "10061"}, {"objUid", objUid}, {"targetUid", tracks}, {"playerId", playerId},
                {"skillid", Convert.ToInt32(FightBack)}
            });

            tracks.Clear();
            tracks = null;
        }


        if (BaoZha != null)
        {
            BaoZha.transform.parent = FlagGameManager.Instance.transform;
            BaoZha.SetActive(true);
            GameObjectManager.Destroy(BaoZha, 0.2f);
        }


        speed = 0;
        GameObjectManager.Destroy(gameObject);
    }
}
