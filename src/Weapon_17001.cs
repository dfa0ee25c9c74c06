/*
 * Fires a projectile level at a locked target, reports the hit, and drops a blast object where the
 * target stood at launch. Attack(Unit, Unit) copies the ids and level row, aims and enables the
 * component. FixedUpdate moves it, and OnTriggerEnter runs the private Attack only on the locked
 * target. That method reports from the owning or AI-running client, then places the blast and
 * destroys the projectile.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using DG.Tweening;

public class Weapon_17001 : MonoBehaviour
{
    public float speed = 10;
    private Vector3 dir = Vector3.zero;
    private Vector3 pos = Vector3.zero;
    Vector3 endPos = Vector3.zero;
    float t;
    float v0;
    private string enemyUuid;
    private bool FightBack;
    private string objUid;
    private string playerId;
    private bool isSelf;
    private SoldierPropertyTableGenerate soldierLvTable;
    [SerializeField]GameObject BombObj;
    public void Attack(Unit other, Unit unit)
    {
        // The speed is divided by 1.2 on each call: 10 becomes about 8.33.
        speed /= 1.2f;

        enemyUuid = other.SoldierInfo.UUID;
        objUid = unit.SoldierInfo.UUID;
        FightBack = unit.FightBack;
        isSelf = unit.SoldierInfo.IsSelf;
        playerId = unit.SoldierInfo.PlayerId;
        soldierLvTable = unit.SoldierLvTable;

        Vector3 selfPos = transform.position;
        // endPos is kept in a field because the blast is placed there, at launch height, not at
        // the impact point.
        endPos = other.transform.position;
        endPos.y = selfPos.y;
        dir = (endPos - selfPos).normalized;
        t = (endPos - selfPos).magnitude / speed;
        v0 = 9.8f * t * 0.5f;
        pos = transform.position;
        transform.eulerAngles = Vector3.up * GameManager.Instance.GetRotateAngle(endPos - selfPos);

        enabled = true;
    }    

    void Start()
    {
        // A projectile that never hits is removed 30 seconds after Start.
        GameObjectManager.Destroy(gameObject,30);
    }


    void FixedUpdate()
    {
        if (ClearingWindow.Instance != null)
        {
            return;
        }

        v0 += -9.8f * Time.deltaTime;
        pos += dir * speed * Time.deltaTime;
        transform.position = pos;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Unity delivers trigger messages to disabled components too, so an unfired projectile
        // ignores them.
        if (!this.enabled)
        {
            return;
        }


        if (!other.CompareTag("Soldier"))
        {
            return;
        }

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

            // m_AttackType 1 reports all enemies within m_AttackR; any other value reports only
            // the locked target.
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


        // Reparenting lets the blast outlive the projectile; it is removed after 1.5 seconds. The
        // implicit bool test is false for a destroyed object as well as for null.
        if (BombObj)
        {
            BombObj.transform.parent = FlagGameManager.Instance.transform;
            BombObj.transform.position=endPos;
            BombObj.SetActive(true);
            GameObjectManager.Destroy(BombObj, 1.5f);
        }

        speed = 0;
        GameObjectManager.Destroy(gameObject);
    }
}
