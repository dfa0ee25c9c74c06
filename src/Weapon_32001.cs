/*
 * Moves a projectile along its own forward axis after Attack records the shooter and reparents it
 * under FlagGameManager's transform. Unlike Weapon_18001, it has no fixed target: the first
 * soldier whose IsSelf differs from the shooter's becomes the target. On that hit it reports over
 * the network (own side or AI only), spawns an effect at hitPos and destroys itself. A projectile
 * that hits nothing is destroyed after 10 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Weapon_32001 : MonoBehaviour
{
    public float speed = 25.0f;
    private Vector3 dir = Vector3.zero;
    private Vector3 pos = Vector3.zero;
    [SerializeField] Transform hitPos;
    private float t;                       //飞行时间
    private float v0;                      //初始速度（垂直方向）

    private string enemyUuid;
    private bool FightBack;
    private string playerId;
    private string objUid;
    private bool isSelf;
    private SoldierPropertyTableGenerate soldierLvTable;

    public void Attack(Unit unit)
    {
        objUid = unit.SoldierInfo.UUID;
        playerId = unit.SoldierInfo.PlayerId;
        FightBack = unit.FightBack;
        isSelf = unit.SoldierInfo.IsSelf;
        soldierLvTable = unit.SoldierLvTable;
        // Reparenting detaches it from the launching object, which Weapon_Skill_32001 destroys one
        // second after launch.
        transform.parent = FlagGameManager.Instance.transform;
        enabled = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, 10f);
    }

    // Update is called once per frame
    void Update()
    {
        if (ClearingWindow.Instance != null)
            return;

        // Moves speed units per second along its forward axis; movement pauses while a
        // ClearingWindow exists.
        transform.position += transform.forward * speed * Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!enabled)
            return;
        if (!other.CompareTag("Soldier"))
            return;
        Unit unit = other.GetComponent<Unit>();
        // Friendly soldiers are passed through; the first enemy contact sets enemyUuid.
        if (!unit.SoldierInfo.IsSelf.Equals(isSelf))
        {
            enemyUuid = unit.SoldierInfo.UUID;
            Attack();
        }
    }

    private void Attack()
    {
        #region 网络消息发送
        if (isSelf || GameManager.Instance.IsAI)
        {
            // Same target rules as Weapon_18001: type 1 gathers the enemies within m_AttackR, and
            // other types use only the soldier that was hit.
            List<string> targetUid = new List<string>();
            //获取攻击目标
            if (soldierLvTable.m_AttackType.Equals(1))
            {
                //获取圆形部分重叠范围内的目标
                targetUid = GameManager.Instance.SelectEnemySoldierId(isSelf, transform.position, soldierLvTable.m_AttackR, -1);
            }
            else
            {
                //获取对应目标
                if (!targetUid.Contains(enemyUuid))
                    targetUid.Add(enemyUuid);
            }

            NetworkManager.SendMessage(new Dictionary<string, object>
            {
                {"actionId", "10061"},
                {"objUid", objUid},
                {"targetUid", targetUid},
                {"playerId", playerId },
                {"skillid",  Convert.ToInt32(FightBack)},
            });
            targetUid.Clear();
            targetUid = null;
        }
        #endregion

        GameObject prefab = GameObjectManager.CreateGameObject("HitBaoZha", null);
        prefab.name = "HitBaoZha";
        // The effect appears at hitPos rather than at the projectile's centre.
        prefab.transform.position = hitPos.position;
        Destroy(prefab, 1);
        speed = 0;
        // Another contact in the same physics step finds the projectile disabled.
        enabled = false;
        Destroy(gameObject);

    }
}
