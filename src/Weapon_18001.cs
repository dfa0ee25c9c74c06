/*
 * Drives a thrown projectile. Attack stores the attacker's identity and target, aims horizontally
 * at the target and enables the component; Update then slides the projectile along that direction
 * while spinning objTF. When its trigger touches the soldier whose UUID matches the stored target,
 * it reports the hit over the network (own side or AI only), spawns an explosion effect and
 * destroys itself. A projectile that hits nothing is destroyed after 30 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Weapon_18001 : MonoBehaviour
{
    public float speed = 15.0f;
    private Vector3 dir = Vector3.zero;
    private Vector3 pos = Vector3.zero;
    [SerializeField] Transform objTF;
    private float t;                       //飞行时间
    private float v0;                      //初始速度（垂直方向）

    private string enemyUuid;
    private bool FightBack;
    private string playerId;
    private string objUid;
    private bool isSelf;
    private SoldierPropertyTableGenerate soldierLvTable;

    public void Attack(Unit other, Unit unit)
    {
        // Speed is divided before the flight time is computed, so 15 becomes 10.
        speed /= 1.5f;
        enemyUuid = other.SoldierInfo.UUID;
        objUid = unit.SoldierInfo.UUID;
        playerId = unit.SoldierInfo.PlayerId;
        FightBack = unit.FightBack;
        isSelf = unit.SoldierInfo.IsSelf;
        soldierLvTable = unit.SoldierLvTable;
        Vector3 start = transform.position;
        Vector3 end = other.transform.position;
        // Flattening end to the start height keeps dir horizontal.
        end.y = start.y;

        dir = (end - start).normalized;
        t = (end - start).magnitude / speed;
        // v0 is the vertical speed that gravity of 9.8 cancels at half the flight time: a distance
        // of 20 at speed 10 gives t = 2 and v0 = 9.8.
        v0 = 9.8f * t / 2f;             // v0 = at
        pos = transform.position;

        transform.eulerAngles = Vector3.up * GameManager.Instance.GetRotateAngle(end - start);

        // Unity still sends trigger messages to a disabled component, so the enabled check in
        // OnTriggerEnter ignores contacts until this line runs.
        enabled = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, 30.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (ClearingWindow.Instance != null)
            return;
        v0 += -9.8f * Time.deltaTime;   // 加速度作用，回到速度
        pos = pos + dir * speed * Time.deltaTime; //匀速后移
        transform.position = pos;
        // objTF spins about its x axis by speed degrees per second.
        objTF.eulerAngles += Vector3.right * Time.deltaTime * speed;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!enabled)
            return;
        if (!other.CompareTag("Soldier"))
            return;
        // Only the stored target triggers the hit; other soldiers are passed through.
        if (!other.GetComponent<Unit>().SoldierInfo.UUID.Equals(enemyUuid))
            return;

        Attack();
    }

    private void Attack()
    {
        #region 网络消息发送
        if (isSelf || GameManager.Instance.IsAI)
        {
            // Attack type 1 asks GameManager for the enemies within m_AttackR of the impact point,
            // with a count of -1; any other type hits only the stored target.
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

            // skillid carries FightBack as 0 or 1.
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

        GameObject prefab = GameObjectManager.CreateGameObject("fx-zhadanbing", null);
        prefab.name = "fx-zhadanbing";
        prefab.transform.position = transform.position;
        Destroy(prefab, 1);
        speed = 0;
        Destroy(gameObject);

    }
}
