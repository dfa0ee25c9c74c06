/*
 * Runs one pooled battle soldier: one of the InitInfo overloads builds SoldierInfo from network
 * data and the soldier and level tables, and the Idle, Run, Attack, Roll and Death handlers then
 * move, target and fight according to m_State. Movement and targeting only run when the unit
 * belongs to this player or the game is in AI mode; every such step is reported with
 * UploadTransform, while other units glide toward positions passed to MoveTowards(Vector3). Health
 * changes go through Damage and are tweened on the slider by UpdateHPProgress, knock-backs go
 * through Fly and PlayFly, and death plays an effect and hands the object to SoldierPoolManager.
 * Recover resets the shared fields, clears buffs and attached effects and deactivates the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Selects what the Idle and Run handlers aim at: None means the flag end point in m_EndPos, Run
/// means chasing the current Enemy.
/// </summary>
public enum SoldierNearState
{
    None,
    Run
}
/// <summary>
/// State handlers here only request transitions through SetState, which is virtual and empty in
/// this class.
/// </summary>
public class Unit : MonoBehaviour
{
    [Header("士兵信息")] 
    public SoldierInfo SoldierInfo;
    [HideInInspector]
    public SoldierTableGenerate SoldierTable;
    [HideInInspector]
    public SoldierPropertyTableGenerate SoldierLvTable;
    
    [Header("Buff和特效相关")] 
    [SerializeField]
    protected Transform BuffContent;   //挂载Buff的父容器
    [SerializeField] 
    protected GameObject Original;
    /// <summary>
    /// Active buffs keyed by buff id and effect objects keyed by buff type; Recover empties both.
    /// </summary>
    protected Dictionary<string, SoldierBuffItem> SoldierBuffs = new Dictionary<string, SoldierBuffItem>();
    protected Dictionary<BuffType, GameObject> BuffPS = new Dictionary<BuffType, GameObject>();
    [HideInInspector]
    public GameObject PSObj;

    [Header("UI相关")] 
    public GameObject UIRoot;
    public GameObject Arrow;
    [SerializeField]
    protected Text DamageOriginal;
    [SerializeField]
    protected Slider HPSlider;
    
    [Header("骨骼相关位置")]
    public Transform HeadTF;
    public GameObject ZhaDanPosObj;
    [SerializeField]
    protected GameObject Gun;
    [SerializeField]
    protected GameObject WeaponParent; //武器父容器
    public SkinnedMeshRenderer SoldierRenderer;

    [Header("动画组件")]
    [SerializeField] 
    protected Animator m_Animator;
    /// <summary>
    /// Public because other units read it: Idle and Attack treat an enemy in Death or Roll as a
    /// lost target.
    /// </summary>
    [HideInInspector]
    public SoldierState m_State = SoldierState.None;
    protected SoldierState m_StateTemp = SoldierState.None;

    protected SoldierNearState soldierNearState = SoldierNearState.None;
    protected BuffType m_BuffType = BuffType.None;
    protected bool isAttack = false;

    [Header("音效组件")]
    [SerializeField] 
    protected AudioSource AS_Gun;
    
    /// <summary>
    /// Multiplies every local movement step; 1 is normal speed, and Recover sets it back to 1.
    /// </summary>
    [HideInInspector] protected float SlowDown = 1;
    
    /// <summary>
    /// Flag end point for local units; Vector3.zero serves as "not set yet" in Idle and MoveToFlag.
    /// </summary>
    protected Vector3 m_EndPos = Vector3.zero;
    /// <summary>
    /// Position received for a remote unit; while it is Vector3.zero, MoveTowards() leaves the unit
    /// still.
    /// </summary>
    protected Vector3 m_target = Vector3.zero;
    /// <summary>
    /// Horizontal travel direction with y forced to 0; Fly(float) launches the unit along its
    /// reverse.
    /// </summary>
    protected Vector3 m_Dic = Vector3.zero;

    [HideInInspector]
    public List<Unit> Enemys = new List<Unit>();
    protected Texture OriginalSkin;

    protected LineRenderer LineRenderer;
    protected Unit Enemy;

    protected float rangeAttack = 1;

    [HideInInspector]
    public bool FightBack;
    /// <summary>
    /// 脱离飞行
    /// </summary>
    protected bool IsFly = false;
    protected Vector3 FlyDic = Vector3.zero;
    protected Vector3 FlyPos = Vector3.zero;
    protected float FlySpeed;
    /// <summary>
    /// Total airtime of a knock-back in seconds; CurFlyTime counts down from it in PlayFly.
    /// </summary>
    protected float FlyTime = 2.5f;
    protected float CurFlyTime = 2.5f;
    protected float FlyVerticalSpeed;

    [SerializeField]
    public GameObject HitPos;
    [SerializeField]
    private GameObject DeathPS;

    /// <summary>
    /// 飞行目标点
    /// </summary>
    private Vector3 flyTarget;
    /// <summary>
    /// Records the starting texture as OriginalSkin so Recover can put it back after temporary
    /// texture changes; SetSoldierSkin later replaces this record.
    /// </summary>
    private void Awake()
    {
        if (m_Animator == null)
        {
            m_Animator = GetComponent<Animator>();
        }

        LineRenderer = GetComponent<LineRenderer>();
        OriginalSkin = SoldierRenderer.material.mainTexture;
    }

    /// <summary>
    /// Parses hp, maxHp, level and ids from the message, loads the soldier and level rows and sets
    /// speeds from the level row. A unit is IsSelf when its playerId matches the local player's.
    /// </summary>
    public void InitInfo(InputNetworkMessageEvent networkData)
    {
        SoldierInfo = new SoldierInfo
        {
            MoveSpeed = 1,
            PlayerId = networkData.Data["playerId"].ToString(),
            UUID = networkData.Data["soldierUid"].ToString(),
            SoldierId = networkData.Data["soldierId"].ToString(),
            CurHp = float.Parse(networkData.Data["hp"].ToString()),
            MaxHp = float.Parse(networkData.Data["maxHp"].ToString()),
            HasBomb= networkData.Data["hasBomb"].ToString()
        };
        if (PlayerManager.GetInstance().PlayerId.Equals(SoldierInfo.PlayerId))
        {
            SoldierInfo.IsSelf = true;
        }
        else
        {
            SoldierInfo.IsSelf = false;
        }
        // Level is 1-based: level 1 reads m_LvId[0], level 3 reads m_LvId[2].
        int lv = Convert.ToInt32(networkData.Data["level"]);
        SoldierTable = DataGenerateManager<SoldierTableGenerate>.GetData(SoldierInfo.SoldierId);
        SoldierLvTable = DataGenerateManager<SoldierPropertyTableGenerate>.GetData(SoldierTable.m_LvId[lv - 1]);
        HPSlider.transform.Find("Group").GetComponent<Text>().text = lv.ToString();
        SoldierInfo.MoveSpeed = SoldierLvTable.m_WalkSpeed;
        SoldierInfo.AttackSpeed = SoldierLvTable.m_AttackSpeed;
        if (HPSlider != null)
        {
            // The slider holds a percentage: CurHp 30 of MaxHp 120 gives 25.
            HPSlider.value = (SoldierInfo.CurHp / SoldierInfo.MaxHp) * 100;
        }

        // Cancelling first keeps a second InitInfo on the same instance from running two repeating
        // PlayAnim timers.
        CancelInvoke("PlayAnim");
        InvokeRepeating("PlayAnim", 8, 8);
    }

    /// <summary>
    /// Same setup from a plain dictionary; the unit id comes from objUid, and HasBomb is "0", so
    /// C_SBomb returns at once for these units.
    /// </summary>
    public void InitInfo(IDictionary networkData)
    {
        SoldierInfo = new SoldierInfo
        {
            PlayerId = networkData["playerId"].ToString(),
            UUID = networkData["objUid"].ToString(),
            SoldierId = networkData["soldierId"].ToString(),
            CurHp = float.Parse(networkData["hp"].ToString()),
            MaxHp = float.Parse(networkData["maxHp"].ToString()),
            HasBomb = "0"
        };
        if (PlayerManager.GetInstance().PlayerId.Equals(SoldierInfo.PlayerId))
        {
            SoldierInfo.IsSelf = true;
        }
        else
        {
            SoldierInfo.IsSelf = false;
        }
        int lv = Convert.ToInt32(networkData["level"]);
        SoldierTable = DataGenerateManager<SoldierTableGenerate>.GetData(SoldierInfo.SoldierId);
        SoldierLvTable = DataGenerateManager<SoldierPropertyTableGenerate>.GetData(SoldierTable.m_LvId[lv - 1]);
        HPSlider.transform.Find("Group").GetComponent<Text>().text = lv.ToString();
        SoldierInfo.MoveSpeed = SoldierLvTable.m_WalkSpeed;
        SoldierInfo.AttackSpeed = SoldierLvTable.m_AttackSpeed;
        if (HPSlider != null)
        {
            HPSlider.value = (SoldierInfo.CurHp / SoldierInfo.MaxHp) * 100;
        }

        CancelInvoke("PlayAnim");
        InvokeRepeating("PlayAnim", 8, 8);
    }
    
    /// <summary>
    /// Resets every field the handlers share so the instance starts clean, disables Update through
    /// enabled = false, and deactivates the object.
    /// </summary>
    public void Recover()
    {
        CancelInvoke("PlayAnim");
        m_State = SoldierState.None;
        m_StateTemp = SoldierState.None;
        soldierNearState = SoldierNearState.None;
        m_BuffType = BuffType.None;
        isAttack = false;
        Enemy = null;
        FightBack = false;
        Enemys.Clear();
        SlowDown = 1;
        m_EndPos = Vector3.zero;
        m_target = Vector3.zero;
        m_Dic = Vector3.zero;
        // The Animator is put back to Idle before the object is deactivated.
        m_Animator.SetInteger("State", (int)SoldierState.Idle);
        enabled = false;
        // PlayDeathPS turned the collider off; it must be on again for the next use.
        GetComponent<CapsuleCollider>().enabled = true;
        SoldierRenderer.material.mainTexture = OriginalSkin;
        gameObject.SetActive(false);
        SoldierBuffs.Clear();
        BuffPS.Clear();
        IsFly = false;
        SoldierInfo.CurHp = 0;
        // Destroy is deferred until the end of the frame, so children can be destroyed while the
        // loop still walks them.
        foreach (Transform tf in BuffContent.transform)
        {
            Destroy(tf.gameObject);
        }
        foreach (Transform tf in HeadTF)
        {
            Destroy(tf.gameObject);
        }
        // Effect children that are attached by name are found and removed one by one.
        Transform tran = transform.Find("Skill_Res_12001");
        if (tran != null)
        {
            Destroy(tran.gameObject);
        }
        tran = transform.Find("Skill_Res_14001");
        if (tran != null)
        {
            Destroy(tran.gameObject);
        }
    }
    
    /// <summary>
    /// Steps along m_Dic every frame with no arrival check; only the local owner or AI moves and
    /// reports.
    /// </summary>
    protected void RunAway()
    {
        if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
        {
            transform.position += m_Dic * SoldierInfo.MoveSpeed * Time.deltaTime * SlowDown;
            UploadTransform();
        }
    }

    /// <summary>
    /// 移动状态下
    /// </summary>
    protected void Run()
    {
        // In flag mode it walks toward m_EndPos until within 0.25 units, reports arrival once with
        // UploadEnterFlag and goes Idle. In chase mode it re-aims at the moving Enemy every frame
        // until within attack distance.
        if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
        {
            if (soldierNearState.Equals(SoldierNearState.None))
            {
                // A frame's step is MoveSpeed * deltaTime * SlowDown; at speed 3 and 60 fps that
                // is 0.05, small enough not to jump past the 0.25 zone.
                if ((transform.position - m_EndPos).magnitude > 0.25f)
                {
                    transform.position += m_Dic * SoldierInfo.MoveSpeed * Time.deltaTime * SlowDown;
                    UploadTransform();
                }
                else
                {
                    UploadEnterFlag();
                    SetState(SoldierState.Idle);
                }
            }
            else
            {
                if ((transform.position - Enemy.transform.position).magnitude > SoldierLvTable.m_AttackDistance)
                {
                    m_Dic = (Enemy.transform.position - transform.position).normalized;
                    m_Dic.y = 0;
                    transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
                    transform.position += m_Dic * SoldierInfo.MoveSpeed * Time.deltaTime * SlowDown;
                    UploadTransform();
                }
                else
                {
                    // Stopping in range hands over to Idle, which then requests BeginAttack
                    // because the Enemy is still valid.
                    SetState(SoldierState.Idle);
                }
            }
        }
    }

    /// <summary>
    /// 空闲
    /// </summary>
    protected virtual void Idle()
    {
        // Decides the next state each frame: leave for the flag point, pick an enemy at the flag
        // point, or keep attacking or retarget while chasing.
        if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
        {
            if (soldierNearState.Equals(SoldierNearState.None))
            {
                if ((transform.position - m_EndPos).magnitude > 0.25f)
                {
                    // An unset end point becomes the current position, so the unit has a defined
                    // target before Run starts.
                    if (m_EndPos.Equals(Vector3.zero))
                    {
                        m_EndPos = transform.position;
                    }
                    SetState(SoldierState.Run);
                }
                else
                {
                    // At the flag point it looks for an enemy; one in range starts the attack, one
                    // out of range starts a chase.
                    if (GameManager.Instance.IsHaveSoldierUnit(this))
                    {
                        Enemy = GameManager.Instance.GetSoldierUnit(this);
                        transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
                        UploadTransform();
                        if ((transform.position - Enemy.transform.position).magnitude < SoldierLvTable.m_AttackDistance)
                        {
                            soldierNearState = SoldierNearState.None;
                            SetState(SoldierState.BeginAttack);
                        }
                        else
                        {
                            m_Dic = (Enemy.transform.position - transform.position).normalized;
                            m_Dic.y = 0;
                            soldierNearState = SoldierNearState.Run;
                            SetState(SoldierState.Run);
                        }
                    }
                }
            }
            else
            {
                // The target counts as lost when it is gone, on the same side, dead or airborne;
                // with no replacement the unit falls back to flag mode.
                if (Enemy == null || Enemy.SoldierInfo.IsSelf == SoldierInfo.IsSelf || Enemy.m_State == SoldierState.Death || Enemy.m_State == SoldierState.Roll)
                {
                    if (GameManager.Instance.IsHaveSoldierUnit(this))
                    {
                        Enemy = GameManager.Instance.GetSoldierUnit(this);
                        transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
                        UploadTransform();
                        if ((transform.position - Enemy.transform.position).magnitude < SoldierLvTable.m_AttackDistance)
                        {
                            soldierNearState = SoldierNearState.None;
                            SetState(SoldierState.BeginAttack);
                        }
                        else
                        {
                            m_Dic = (Enemy.transform.position - transform.position).normalized;
                            m_Dic.y = 0;
                            soldierNearState = SoldierNearState.Run;
                            SetState(SoldierState.Run);
                        }
                    }
                    else
                    {
                        soldierNearState = SoldierNearState.None;
                    }
                }
                else
                {
                    SetState(SoldierState.BeginAttack);
                }
            }
        }
    }

    /// <summary>
    /// 攻击
    /// </summary>
    protected virtual void Attack()
    {
        // While attacking, the target counts as lost when it is gone, on the same side, at zero
        // HP, airborne or has the RunAway buff. A new target in range keeps the attack going, one
        // out of range starts a chase, and no target at all ends the attack.
        if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
        {
            if (Enemy == null || Enemy.SoldierInfo.IsSelf == SoldierInfo.IsSelf || Enemy.SoldierInfo.CurHp <= 0 || Enemy.m_State == SoldierState.Roll || Enemy.m_BuffType == BuffType.RunAway)
            {
                if (GameManager.Instance.IsHaveSoldierUnit(this))
                {
                    Enemy = GameManager.Instance.GetSoldierUnit(this);
                    transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
                    UploadTransform();
                    if ((transform.position - Enemy.transform.position).magnitude < SoldierLvTable.m_AttackDistance)
                    {
                        soldierNearState = SoldierNearState.None;
                    }
                    else
                    {
                        m_Dic = (Enemy.transform.position - transform.position).normalized;
                        m_Dic.y = 0;
                        soldierNearState = SoldierNearState.Run;
                        SetState(SoldierState.Run);
                    }
                }
                else
                {
                    SetState(SoldierState.EndAttack);
                    soldierNearState = SoldierNearState.None;
                }
            }
            else
            {
                // Unity's bool conversion of Enemy is false for both null and destroyed objects.
                if (Enemy && Enemy.SoldierInfo.CurHp > 0)
                {
                    if ((transform.position - Enemy.transform.position).magnitude > SoldierLvTable.m_AttackDistance)
                    {
                        m_Dic = (Enemy.transform.position - transform.position).normalized;
                        m_Dic.y = 0;
                        soldierNearState = SoldierNearState.Run;
                        SetState(SoldierState.Run);
                    }
                    else
                    {
                        soldierNearState = SoldierNearState.None;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// 死亡
    /// </summary>
    protected void Death()
    {
        // Shows an empty bar and switches the Animator on.
        if (HPSlider != null)
        {
            HPSlider.value = 0;
        }

        m_Animator.enabled = true;
    }

    /// <summary>
    /// 击飞
    /// </summary>
    protected void Roll()
    {
        // The airborne arc is only simulated by the local owner or AI; others follow reported
        // positions.
        if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
        {
            PlayFly();
        }
    }
    /// <summary>
    /// Does nothing in this class; every transition requested above goes through this call.
    /// </summary>
    public virtual void SetState(SoldierState state, Unit other = null)
    {
    }
    public virtual void AddBuff(string buffId, string skillLvId, float time)
    {
    }

    public virtual void RemoveBuff(string buffId)
    {
    }

    /// <summary>
    /// 设置血条类型
    /// </summary>
    public void SetHpType()
    {
        // Chooses the bar sprites from the unit's side, own or other.
        if (SoldierInfo.IsSelf)
        {
            HPSlider.transform.Find("Background").GetComponent<Image>().sprite = ResManager.GetBtnBGAtlas().GetSprite("Self_HP_BG");
            HPSlider.transform.Find("FillArea/Fill").GetComponent<Image>().sprite = ResManager.GetBtnBGAtlas().GetSprite("Self_HP");
        }
        else
        {
            HPSlider.transform.Find("Background").GetComponent<Image>().sprite = ResManager.GetBtnBGAtlas().GetSprite("Other_HP_BG");
            HPSlider.transform.Find("FillArea/Fill").GetComponent<Image>().sprite = ResManager.GetBtnBGAtlas().GetSprite("Other_HP");
        }
    }

    /// <summary>
    /// Tween state for the bar in percent (0–100); t is the tween length in seconds.
    /// </summary>
    protected float perFrom = 0;
    protected float perTo = 0;
    protected float t = 0.25f;
    protected float curPer;
    protected bool runProgress;

    /// <summary>
    /// Starts the bar tween at the current HP. The first state is Idle within m_RMax of the flag
    /// position and Run otherwise.
    /// </summary>
    public void InitHp()
    {
        perFrom = SoldierInfo.CurHp;
        perTo = SoldierInfo.CurHp;
        if (HPSlider != null)
        {
            HPSlider.value = curPer = (SoldierInfo.CurHp / SoldierInfo.MaxHp) * 100;
        }

        if ((transform.position - PlayerManager.GetInstance().FlagPos).magnitude <= SoldierLvTable.m_RMax)
        {
            SetState(SoldierState.Idle);
        }
        else
        {
            SetState(SoldierState.Run);
        }
    }

    /// <summary>
    /// Only shows the number and starts the bar tween; SoldierInfo.CurHp must already hold the new
    /// value, because perTo is read from it. Negative values are shown red, positive ones green,
    /// and zero is ignored.
    /// </summary>
    public void Damage(float damage)
    {
        if (damage == 0)
        {
            return;
        }

        //更新血条和伤害数字
        perFrom = curPer;
        Text damageText = Instantiate(DamageOriginal, DamageOriginal.transform.parent);
        if (damage < 0)
        {
            damageText.color = Color.red;
        }
        else
        {
            damageText.color = Color.green;
        }

        // The cast truncates toward zero: -12.7 is shown as "-12".
        damageText.text = ((int)damage).ToString();
        damageText.GetComponent<UIDamage>().StartAnimation();
        // For example, CurHp 90 of MaxHp 120 gives a target of 75.
        perTo = (SoldierInfo.CurHp / SoldierInfo.MaxHp) * 100;
        if (!perTo.Equals(perFrom))
        {
            runProgress = true;
        }
    }

    /// <summary>
    /// 更改血条进度
    /// </summary>
    protected void UpdateHPProgress()
    {
        // Death is requested on every call while HP is at or below zero, even before the bar
        // finishes.
        if (SoldierInfo.CurHp <= 0)
        {
            SetState(SoldierState.Death);
        }
        if (!runProgress)
        {
            return;
        }

        if (HPSlider)
        {
            // The rate (perTo - perFrom) / t closes the gap in t seconds: 100 to 75 moves at -100
            // per second, about -1.67 per frame at 60 fps.
            curPer += (perTo - perFrom) / t * Time.deltaTime;
            // The animation ends once curPer reaches perTo: from above for damage, from below for
            // healing.
            if (perTo < perFrom ? curPer <= perTo : curPer >= perTo)
            {
                curPer = perTo;
                runProgress = false;
            }

            HPSlider.value = curPer;
        }
    }

    /// <summary>
    /// 移动到旗子
    /// </summary>
    protected void MoveToFlag()
    {
        // The end point takes the unit's height so the direction and arrival distance stay
        // horizontal.
        m_EndPos.y = transform.position.y;
        if (m_EndPos.Equals(Vector3.zero))
        {
            m_EndPos = GetEndPos();
        }

        // The end point's x is clamped to [-7, 7]; an x of 9.3 becomes 7.
        if (m_EndPos.x > 7f)
        {
            m_EndPos.x = 7;
        }

        if (m_EndPos.x < -7f)
        {
            m_EndPos.x = -7;
        }

        m_Dic = (m_EndPos - transform.position).normalized;
        m_Dic.y = 0;
        transform.eulerAngles = Vector3.up * GetRotateAngle(m_EndPos - transform.position);
    }

    
    /// <summary>
    /// 移动到基地
    /// </summary>
    protected void MoveToHome()
    {
        // Removes the unit from GameManager's data before it heads to its own side's spawn point.
        GameManager.Instance.RemoveSoldierData(SoldierInfo.UUID, true);
        Vector3 endPos = Vector3.zero;
        if (SoldierInfo.IsSelf)
        {
            endPos = PlayerManager.GetInstance().SpawnPos;
        }
        else
        {
            endPos = PlayerManager.GetInstance().OtherSpawnPos;
        }

        m_Dic = (endPos - transform.position).normalized;
        m_Dic.y = 0;
        transform.eulerAngles = Vector3.up * GetRotateAngle(endPos - transform.position);
    }

    /// <summary>
    /// Picks a random point on a ring sector around m_EndPos: the angle is 225–315 or 45–135
    /// degrees depending on group and side, and the distance runs from m_RMin to m_RMax. MoveToFlag
    /// only calls this while m_EndPos is still zero. Cosine gives the x offset and sine the z
    /// offset: 270 degrees at distance 2 gives (0, -2).
    /// </summary>
    protected Vector3 GetEndPos()
    {
        Vector3 endPos = Vector3.zero;
        float angleZ = 0;
        if (PlayerManager.GetInstance().IsGroupOne)
        {
            if (SoldierInfo.IsSelf)
            {
                angleZ = UnityEngine.Random.Range(225f, 315f);
            }
            else
            {
                angleZ = UnityEngine.Random.Range(45f, 135f);
            }
        }
        else
        {
            if (SoldierInfo.IsSelf)
            {
                angleZ = UnityEngine.Random.Range(45f, 135f);
            }
            else
            {
                angleZ = UnityEngine.Random.Range(225f, 315f);
            }
        }

        float distance = UnityEngine.Random.Range(SoldierLvTable.m_RMin, SoldierLvTable.m_RMax);
        endPos.x = m_EndPos.x + distance * Mathf.Cos(angleZ * Mathf.Deg2Rad);
        endPos.y = m_EndPos.y;
        endPos.z = m_EndPos.z + distance * Mathf.Sin(angleZ * Mathf.Deg2Rad);
        return endPos;
    }

    /// <summary>
    /// Turns a direction into a yaw angle around Y: (1,0,0) gives SignedAngle -90, returned as 90,
    /// so the unit faces +x.
    /// </summary>
    protected float GetRotateAngle(Vector3 vector)
    {
        return -Vector3.SignedAngle(vector.normalized, Vector3.forward, Vector3.up);
    }

    /// <summary>
    /// Loads the skin texture named in the skin table and records it as OriginalSkin so Recover
    /// keeps it; one soldier id is skipped.
    /// </summary>
    public void SetSoldierSkin(string skinId)
    {
        if (SoldierInfo.SoldierId.Equals("30001"))
        {
            return;
        }
        if (SoldierRenderer != null)
        {
            SkinTableGenerate skinTable = DataGenerateManager<SkinTableGenerate>.GetData(skinId);
            //加载图片
            SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>(skinTable.m_Source);
            OriginalSkin = SoldierRenderer.material.mainTexture;
        }
    }

    /// <summary>
    /// Swaps the weapon model: the previous child named "WeaponParent" is destroyed, and the new
    /// one takes that name so the next call finds it. Zero local position and rotation seat it on
    /// the parent.
    /// </summary>
    public void SetWeaponSkin(string skinId)
    {
        if (SoldierInfo.SoldierId.Equals("30001")|| SoldierInfo.SoldierId.Equals("18001"))
        {
            return;
        }
        if (WeaponParent != null)
        {
            if (WeaponParent.transform.Find("WeaponParent") != null)
            {
                Destroy(WeaponParent.transform.Find("WeaponParent").gameObject);
            }
            SkinTableGenerate skinTable = DataGenerateManager<SkinTableGenerate>.GetData(skinId);
            GameObject Weapon = Instantiate(Resources.Load("Prefab/Skin/Prefab/" + skinTable.m_Source)) as GameObject;
            Weapon.name = "WeaponParent";
            Weapon.transform.parent = WeaponParent.transform;
            Weapon.transform.localPosition = Vector3.zero;
            Weapon.transform.localEulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// 飞行
    /// </summary>
    /// <param name="pos">飞行目标点</param>
    public void Fly(Vector3 pos)
    {
        // The launch starts 0.8 s later; a repeat call restarts the timer and only the latest
        // target is used.
        flyTarget = pos;
        CancelInvoke("FlyaDelay");
        Invoke("FlyaDelay", 0.8f);
    }
    /// <summary>
    /// 飞行
    /// </summary>
    /// <param name="distance">飞行距离</param>
    public void Fly(float distance)
    {
        // Knock-back of the given distance opposite the travel direction. Non-local units only
        // enter Roll and follow reported positions.
        GameManager.Instance.RemoveSoldierData(SoldierInfo.UUID, true);
        soldierNearState = SoldierNearState.None;
        if (!SoldierInfo.IsSelf && !GameManager.Instance.IsAI)
        {
            SetState(SoldierState.Roll);
            return;
        }
        // The pending attack-speed invoke is cancelled so no attack fires while airborne.
        CancelInvoke("SoldierAttackSpeed");
        FlyDic = -m_Dic;
        // Horizontal speed covers the distance in FlyTime: 5 units over 2.5 s gives 2 units/s. The
        // upward speed 9.8 * 2.5 / 2 = 12.25 peaks at 1.25 s and returns to launch height at 2.5
        // s.
        FlySpeed = distance / FlyTime;
        FlyVerticalSpeed = 9.8f * FlyTime / 2;
        CurFlyTime = FlyTime;
        SetState(SoldierState.Roll);
    }
    private void FlyaDelay()
    {
        GameManager.Instance.RemoveSoldierData(SoldierInfo.UUID, true);
        soldierNearState = SoldierNearState.None;
        if (!SoldierInfo.IsSelf && !GameManager.Instance.IsAI)
        {
            SetState(SoldierState.Roll);
            return;
        }
        CancelInvoke("SoldierAttackSpeed");
        // Same launch as Fly(float), aimed at the stored flyTarget and covering its full distance.
        float distance =(transform.position - flyTarget).magnitude;
        FlyDic = (flyTarget - transform.position).normalized;
        FlySpeed = distance / FlyTime;
        FlyVerticalSpeed = 9.8f * FlyTime / 2;
        CurFlyTime = FlyTime;
        SetState(SoldierState.Roll);
    }
    protected void PlayFly()
    {
        // Integrates the arc step by step with gravity 9.8, clamping height at 0, and returns to
        // Run once FlyTime has elapsed.
        CurFlyTime -= Time.deltaTime;
        if (CurFlyTime <= 0)
        {
            SetState(SoldierState.Run);
        }
        else
        {
            FlyPos = transform.position;
            // Velocity is updated before position within each frame.
            FlyVerticalSpeed += -9.8f * Time.deltaTime;
            FlyPos += FlyDic * FlySpeed * Time.deltaTime;
            FlyPos.y = FlyPos.y + FlyVerticalSpeed * Time.deltaTime;
            if (FlyPos.y < 0)
            {
                FlyPos.y = 0;
            }
            transform.position = FlyPos;
            UploadTransform();
        }
    }


    /// <summary>
    /// 爆炸
    /// </summary>
    public void Bomb()
    {
        // The bomb effect is moved under FlagGameManager so it stays when this unit is pooled.
        // Nulling PSObj makes a second call do nothing, and the bomb models under ZhaDanPosObj are
        // removed.
        if (PSObj != null)
        {
            PSObj.transform.parent = FlagGameManager.Instance.transform;
            PSObj.SetActive(true);
            PSObj = null;
            foreach (Transform tf in ZhaDanPosObj.transform)
            {
                Destroy(tf.gameObject);
            }
            GameManager.Instance.ShakeCamera();
        }
    }

    /// <summary>
    /// 播放枪锻音效
    /// </summary>
    protected void PlayGun_AS()
    {
        // Nothing is played while the SFX volume is zero.
        if (AudioPlayManager.SFXVolume == 0)
        {
            return;
        }

        if (AS_Gun != null)
        {
            AS_Gun.Play();
        }
    }

    /// <summary>
    /// 停止枪开枪音效
    /// </summary>
    protected void StopGun_AS()
    {
        if (AudioPlayManager.SFXVolume == 0)
        {
            return;
        }

        if (AS_Gun != null)
        {
            AS_Gun.Stop();
        }
    }
    /// <summary>
    /// 上报位置
    /// </summary>
    protected void UploadTransform()
    {
        // Sent on every local movement frame with position and Euler rotation as strings.
        NetworkManager.SendMessage(new Dictionary<string, object>()
        {
            ["actionId"] = "10057",
            ["objUid"] = SoldierInfo.UUID,
            ["pos"] = GameManager.Instance.Vector3ToString(transform.position),
            ["rot"] = GameManager.Instance.Vector3ToString(transform.eulerAngles)
        });
    }
    /// <summary>
    /// 上报到达
    /// </summary>
    protected void UploadEnterFlag()
    {
        // Sent once, when Run reaches the flag end point.
        NetworkManager.SendMessage(new Dictionary<string, object>()
        {
            ["actionId"] = "10065",
            ["objUid"] = SoldierInfo.UUID,
        });
    }

    /// <summary>
    /// HasBomb holds a skill level id or "0". The blast radius comes from that row's m_SkillR
    /// divided by 100 and scaled by 20, and enemy ids inside it are sent with the unit's position.
    /// </summary>
    protected void C_SBomb()
    {
        if (SoldierInfo.HasBomb.Equals("0"))
        {
            return;
        }
        SkillLvTableGenerate skillLv = DataGenerateManager<SkillLvTableGenerate>.GetData(SoldierInfo.HasBomb);
        List<string> soldierIds = new List<string>();
        soldierIds = GameManager.Instance.SelectEnemySoldierId(SoldierInfo.IsSelf, transform.position, skillLv.m_SkillR / 100 * 20);
        NetworkManager.SendMessage(new Dictionary<string, object>()
        {
            ["actionId"] = "10089",
            ["objUid"] = SoldierInfo.UUID,
            ["targetUid"] = soldierIds,
            ["skillLevelID"] = SoldierInfo.HasBomb,
            ["pos"] = GameManager.Instance.Vector3ToString(transform.position),
        });
    }

    /// <summary>
    /// Called every 8 s by InvokeRepeating; it only changes the Animator while the unit is Idle.
    /// </summary>
    private void PlayAnim()
    {
        if (m_State.Equals(SoldierState.Idle))
        {
            m_Animator.SetInteger("State", 10);
        }
    }

    /// <summary>
    /// Puts the Animator back to the Idle value, again only while the unit is Idle.
    /// </summary>
    public void EndAnim()
    {
        if (m_State.Equals(SoldierState.Idle))
        {
            m_Animator.SetInteger("State", (int)SoldierState.Idle);
        }
    }

    /// <summary>
    /// A particle tagged Bullet spawns a hit effect at HitPos that is destroyed after 0.2 s.
    /// </summary>
    private void OnParticleCollision(GameObject other)
    {
        if (other.CompareTag("Bullet"))
        {
            GameObject HitBaoZha = GameObjectManager.CreateGameObject("HitBaoZha", null);
            HitBaoZha.name = "HitBaoZha";
            HitBaoZha.transform.position = HitPos.transform.position;
            Destroy(HitBaoZha, 0.2f);
        }
    }

    protected void PlayDeathPS()
    {
        // Turning the collider off stops further hits while the unit dies; Recover turns it on
        // again.
        transform.GetComponent<CapsuleCollider>().enabled = false;
        // The effect is parented to FlagGameManager at DeathPS's world position, so it outlives
        // the sinking unit and is destroyed after 2 s.
        GameObject ps = Instantiate(DeathPS, FlagGameManager.Instance.transform);
        ps.transform.position = DeathPS.transform.position;
        ps.SetActive(true);
        Destroy(ps, 2);
        Invoke("DestroyObj", 0.6f);
    }

    private void DestroyObj()
    {
        // Sinks the unit one unit down, then queues it back into SoldierPoolManager in the
        // callback.
        AnimSystem.Move(gameObject, transform.position, transform.position - Vector3.up, 0f, 0.6f, true,
            callBackFunc: (object[] obj) =>
            {
                SoldierPoolManager.Instance.EnqueuePoolUnit(this);
            });
    }

    /// <summary>
    /// Records the remote target and takes one step at once; Vector3.MoveTowards never passes the
    /// target.
    /// </summary>
    public void MoveTowards(Vector3 target)
    {
        m_target = target;
        transform.position = Vector3.MoveTowards(transform.position, m_target, SoldierInfo.MoveSpeed * Time.deltaTime);
    }
    protected void MoveTowards()
    {
        // Per-frame follow for remote units; local or AI units move themselves, and a zero target
        // means none has been received.
        if (SoldierInfo.IsSelf || GameManager.Instance.IsAI || m_target.Equals(Vector3.zero))
        {
            return;
        }
        transform.position = Vector3.MoveTowards(transform.position, m_target, SoldierInfo.MoveSpeed * Time.deltaTime);
    }
}
