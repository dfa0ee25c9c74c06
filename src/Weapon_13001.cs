/*
 * Sends a projectile flying level toward a locked target and reports the hit. Attack(Unit, Unit)
 * copies the attacker and target ids and the level row, aims, and enables the component.
 * FixedUpdate moves it in a straight line, and OnTriggerEnter runs the private Attack only on the
 * locked target. That method reports from the owning or AI-running client, shows the blast and
 * destroys the projectile.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Weapon_13001 : MonoBehaviour
{
    public float speed = 15;
    private Vector3 dir = Vector3.zero;
    private Vector3 pos = Vector3.zero;
    float t;
    float v0;
    private string enemyUuid;
    private bool FightBack;
    private string playerId;
    private string objUid;
    private bool isSelf;
    private SoldierPropertyTableGenerate soldierLvTable;

    [SerializeField] private GameObject BaoZha;

    public void Attack(Unit other, Unit unit)
    {
        // Each call divides the current speed by 1.5, so 15 becomes 10, and a second call on the
        // same object would give about 6.67.
        speed /= 1.5f;

        enemyUuid = other.SoldierInfo.UUID;
        objUid = unit.SoldierInfo.UUID;
        FightBack = unit.FightBack;
        isSelf = unit.SoldierInfo.IsSelf;
        playerId = unit.SoldierInfo.PlayerId;
        soldierLvTable = unit.SoldierLvTable;

        Vector3 selfPos = transform.position;
        Vector3 endPos = other.transform.position;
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
        GameObjectManager.Destroy(gameObject, 30);
    }


    void FixedUpdate()
    {
        if (ClearingWindow.Instance != null)
        {
            return;
        }

        v0 += -9.8f * Time.deltaTime;
        // The projectile moves along the horizontal dir; Time.deltaTime inside FixedUpdate returns
        // the fixed step.
        pos += dir * speed * Time.deltaTime;
        transform.position = pos;
    }


    private void OnTriggerEnter(Collider other)
    {
        // Unity delivers trigger messages to a disabled component too, so this keeps an unfired
        // projectile inert.
        if (!this.enabled)
        {
            return;
        }

        if (!other.CompareTag("Soldier"))
        {
            return;
        }

        // Other soldiers crossing the path are ignored.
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
            // The attack sound plays only on the reporting client.
            AudioPlayManager.PlaySFX2D("掠杀者攻击", 1);
            List<string> tracks = new List<string>();

            // m_AttackType 1 reports every enemy within m_AttackR of the impact point; any other
            // value reports only the locked target.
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
