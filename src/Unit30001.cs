/*
 * Drives one unit's per-frame state machine, reports its state changes over the network and
 * applies buffs to it. Update runs only while no ClearingWindow exists and the network is
 * connected; it refreshes HP and movement, then dispatches on m_State unless the unit is Frozen,
 * with RunAway taking over from the switch. Every state change goes through SetState, which routes
 * locally driven units (own units, or any unit in an AI game) to SelfState, which sends a message
 * and applies the state in Fire. Other units go to OtherState, which only sets the animator. While
 * attacking, a repeating SoldierAttackSpeed timer re-sends the attack and re-enters SetState, and
 * AddBuff and RemoveBuff keep SoldierBuffs and m_BuffType, which BuffState turns into animation.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;



public class Unit30001 : Unit
{
    /// <summary>
    /// Shown only while a throw runs: BeginThrow activates it, and OnAttack or any SetState to a
    /// state other than Attack hides it again.
    /// </summary>
    [SerializeField]
    private ParticleSystem attackPs;
    /// <summary>
    /// Stops the repeating attack timer so SoldierAttackSpeed is no longer invoked on this
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        CancelInvoke("SoldierAttackSpeed");
    }

    private void Update()
    {
        // All frame logic halts while a ClearingWindow instance exists; SoldierAttackSpeed checks
        // the same condition.
        if(ClearingWindow.Instance!=null)
        {
            return;
        }

        // Nothing runs until SoldierInfo is set and the network state is Connected.
        if (SoldierInfo == null || !NetworkDataManager.Instance.networkState.Equals(NetworkState.Connected))
        {
            return;
        }
       
        if (UIRoot)
        {
            UIRoot.transform.LookAt(Camera.main.transform);
        }
      
        // HP progress and movement update every frame, even for Frozen or dead units; only the
        // state handlers below are gated by buffs.
        UpdateHPProgress();
        MoveTowards();
        // Death is checked first, so a dead unit runs Death whatever its buff; a Frozen unit runs
        // no state handler at all.
        if (m_State == SoldierState.Death)
        {
            Death();
        }else if(m_BuffType != BuffType.Frozen)
        {
            // RunAway overrides m_State, and the early return skips the switch entirely.
            if(m_BuffType == BuffType.RunAway)
            {
                RunAway();
                return;
            }
            switch (m_State)
            {
                case SoldierState.None:
                    break;
                case SoldierState.Run:
                    Run();
                    break;
                case SoldierState.Idle:
                    Idle();
                    break;
                case SoldierState.BeginAttack:
                    BeginAttack();
                    break;
                case SoldierState.Attack:
                    Attack();
                    break;
                case SoldierState.EndAttack:
                    EndAttack();
                    break;
                case SoldierState.Death:
                    Death();
                    break;
                case SoldierState.Roll:
                    Roll();
                    break;
                case SoldierState.Dizziness:
                    Dizziness();
                    break;
            }
        }
    }

    /// <summary>
    /// These per-frame handlers move straight on (BeginAttack to Attack, EndAttack to Idle) through
    /// SetState, so the same routing and messaging applies.
    /// </summary>
    void BeginAttack()
    {
        SetState(SoldierState.Attack);
    }
    void EndAttack()
    {
        SetState(SoldierState.Idle);
    }

    void Dizziness() { }

    /// <summary>
    /// Rules are applied in order: Death is taken at once, otherwise zero HP redirects to Death, a
    /// repeated state only restarts the attack, and a running throw blocks EndAttack.
    /// </summary>
    public override void SetState(SoldierState state, Unit other = null)
    {
        // Death skips SelfState and OtherState, so no message is sent from here and m_StateTemp
        // keeps its old value.
        if (state.Equals(SoldierState.Death))
        {
            m_State = state;
            m_Animator.SetInteger("State", (int)state);
            return;
        }

        // Zero or negative HP forces Death instead of the requested state.
        if(SoldierInfo.CurHp<=0)
        {
            SetState(SoldierState.Death);
            return;
        }

        // Requesting the current state or None changes nothing, except that a repeated Attack
        // restarts the attack animation; SoldierAttackSpeed relies on this when it calls
        // SetState(Attack, Enemy) each tick.
        if (state == m_State || state == SoldierState.None)
        {
            if (state.Equals(SoldierState.Attack))
            {
                // The other unit fills Enemy only when no target is set; an existing target is
                // kept.
                if (other != null && Enemy == null)
                {
                    Enemy = other;
                }
                if (Enemy != null)
                {
                    // If the animator already holds Attack, State is first written as 9 and then
                    // as Attack again.
                    if (m_Animator.GetInteger("State").Equals((int)SoldierState.Attack))
                    {
                        m_Animator.SetInteger("State", 9);
                    }
                    m_Animator.SetInteger("State", (int)SoldierState.Attack);
                }
            }
            return;
        }
        else if (isAttack)
        {
            if (state.Equals(SoldierState.EndAttack))
            {
                return;
            }
        }
        if (!state.Equals(SoldierState.Attack))
        {
            this.attackPs.gameObject.SetActive(false);
        }
        // Own units and every unit in an AI game report their changes to the server; all others
        // only mirror states locally.
        if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
        {
            SelfState(state, other);
        }
        else
        {
            OtherState(state, other);
        }
    }

    private void SelfState(SoldierState state, Unit other = null)
    {
        // Leaving Attack always stops the repeating attack timer.
        if (!state.Equals(SoldierState.Attack))
        {
            CancelInvoke("SoldierAttackSpeed");
        }
        switch (state)
        {
            case SoldierState.Run:
                // Run and Idle move or turn the unit only when soldierNearState is None; the state
                // itself is still applied below.
                if(soldierNearState.Equals(SoldierNearState.None))
                {
                    MoveToFlag();
                }
              
                break;
            case SoldierState.Idle:
                if (soldierNearState.Equals(SoldierNearState.None))
                {
                    // Faces the flag by rotating about Y by GetRotateAngle of the vector to
                    // FlagManager, then uploads the new transform.
                    transform.eulerAngles = (Vector3.up * GetRotateAngle(FlagManager.Instance.transform.position - transform.position));
                    UploadTransform();
                }              
                break;
            case SoldierState.Attack:
                // Enemy is taken from GameManager, not from the other argument; if GameManager has
                // no target for this unit, no timer is started.
                if (GameManager.Instance.IsHaveSoldierUnit(this))
                {
                    Enemy = GameManager.Instance.GetSoldierUnit(this);
                    transform.eulerAngles = (Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position));
                    UploadTransform();
                    // Cancelling first keeps two repeating timers from stacking; the first tick
                    // comes after 0.01 s, then one per interval, which is m_AttackSpeedNormal when
                    // FightBack is set and SoldierInfo.AttackSpeed otherwise.
                    if (IsInvoking("SoldierAttackSpeed"))
                    {
                        CancelInvoke("SoldierAttackSpeed");
                    }
                    if (FightBack)
                    {
                        InvokeRepeating("SoldierAttackSpeed", 0.01f, SoldierLvTable.m_AttackSpeedNormal);
                    }
                    else
                    {
                        InvokeRepeating("SoldierAttackSpeed", 0.01f, SoldierInfo.AttackSpeed);
                    }
                }
                break;
            case SoldierState.Death:
                ContinuePlayAnim();
                break;
            case SoldierState.None:
                break;
            case SoldierState.Roll:
                break;
            case SoldierState.Dizziness:
                break;
        }

        // A message and an animator change happen only when the state differs from m_StateTemp,
        // the last state sent; BeginAttack waits a random Random.Range(0, rangeAttack) delay,
        // other states fire at once.
        if (m_StateTemp != state)
        {
            m_StateTemp = state;
            if (state.Equals(SoldierState.BeginAttack))
            {
                Invoke("Fire", Random.Range(0, rangeAttack));
            }
            else
            {
                Fire();
            }
        }
    }

    /// <summary>
    /// Sends m_StateTemp as it is at call time, which after a delayed BeginAttack may be a newer
    /// state; m_State changes only here, so it keeps its old value until Fire runs.
    /// </summary>
    private void Fire()
    {
        Dictionary<string, object> textDic = new Dictionary<string, object>
        {
            { "actionId", "10165" },
            { "soldierId", SoldierInfo.UUID },
            { "state", (int)m_StateTemp }
        };
        // Unity's object truth test also treats a destroyed Enemy as absent, so an empty enemyUid
        // is sent.
        if (Enemy)
        {
            textDic.Add("enemyUid", Enemy.SoldierInfo.UUID);
        }
        else
        {
            textDic.Add("enemyUid", "");
        }
        NetworkManager.SendMessage(textDic);
        m_Animator.SetInteger("State", (int)m_StateTemp);
        m_State = m_StateTemp;
    }

    /// <summary>
    /// Handles units not driven locally: it records the attacker's target and applies the state
    /// without sending anything.
    /// </summary>
    private void OtherState(SoldierState state, Unit other = null)
    {
        switch (state)
        {
            case SoldierState.Attack:
                // An Attack with no other unit returns before the animator or m_State change.
                if (other == null)
                {
                    return;
                }
                Enemy = other;
                break;
            case SoldierState.Death:
                ContinuePlayAnim();
                break;
            case SoldierState.None:
                break;
            case SoldierState.Run:
                break;
            case SoldierState.Idle:
                break;
            case SoldierState.BeginAttack:
                break;
            case SoldierState.Roll:
                break;
            case SoldierState.Dizziness:
                break;
        }
        if (GameManager.Instance.IsAI)
        {
            if (m_StateTemp != state)
            {
                m_StateTemp = state;
                if (state.Equals(SoldierState.BeginAttack))
                {
                    Invoke("OtherFire", Random.Range(0, rangeAttack));
                }
                else
                {
                    OtherFire();
                }
            }
        }
        else
        {
            // Remote units take the requested state at once, with no delay and no comparison
            // against m_StateTemp.
            m_Animator.SetInteger("State", (int)state);
            m_State = state;
        }
    }

    /// <summary>
    /// Mirrors Fire without the network message.
    /// </summary>
    private void OtherFire()
    {
        m_Animator.SetInteger("State", (int)m_StateTemp);
        m_State = m_StateTemp;
    }

    /// <summary>
    /// Stops the attack timer, drops this unit's data from GameManager by UUID, removes it from its
    /// enemy's Enemys list, then plays the death effect.
    /// </summary>
    public void OnDead()
    {
        CancelInvoke("SoldierAttackSpeed");
        
        GameManager.Instance.RemoveSoldierData(SoldierInfo.UUID, false);

        if (Enemy && Enemy.Enemys.Contains(this))
        {
            Enemy.Enemys.Remove(this);
        }
        PlayDeathPS();
    }

    /// <summary>
    /// Ends a throw; Throw schedules it 0.8 s ahead. It clears isAttack so EndAttack is accepted
    /// again and, if still in Attack, writes 9 to the animator State.
    /// </summary>
    public void OnAttack()
    {
        CancelInvoke("OnAttack");
        this.attackPs.gameObject.SetActive(false);
        isAttack = false;
        if (this.m_State.Equals(SoldierState.Attack))
        {
            m_Animator.SetInteger("State", 9);
        }
        
    }

    public void OnBeginAttack()
    {
        this.SetState(SoldierState.Attack);
    }

    public void OnEndAttack()
    {
        this.SetState(SoldierState.Idle);
    }

    /// <summary>
    /// Marks a throw as running and restarts the gun audio by stopping before playing.
    /// </summary>
    public void BeginThrow()
    {
        isAttack = true;
        this.attackPs.gameObject.SetActive(true);
        StopGun_AS();
        PlayGun_AS();
    }

    /// <summary>
    /// Does nothing without an Enemy; otherwise it replaces any pending OnAttack with one 0.8 s
    /// away and turns toward the enemy before a locally driven unit reports the hit.
    /// </summary>
    public void Throw()
    {
        if (Enemy!=null)
        {
            CancelInvoke("OnAttack");
            Invoke("OnAttack", 0.8f);
            this.transform.eulerAngles = (Vector3.up * GetRotateAngle(Enemy.transform.position - this.transform.position));
            if (this.SoldierInfo.IsSelf || GameManager.Instance.IsAI)
            {
                // A hit is reported only for an enemy on the other side that still has HP above
                // zero.
                if (Enemy && Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp>0)
                {
                    List<string> targetList = new List<string>();
                    // A nonzero m_AttackAngle adds the sector raycast targets; for an angle of 80
                    // the second argument is 10. The chosen enemy is added only if missing, so it
                    // appears once, and with angle 0 the list holds just the enemy.
                    if (SoldierLvTable.m_AttackAngle != 0)
                    {
                        targetList = GameManager.RaycastSector(transform, SoldierLvTable.m_AttackAngle, SoldierLvTable.m_AttackAngle/8, 10);
                    }
                    if (!targetList.Contains(Enemy.SoldierInfo.UUID))
                    {
                        targetList.Add(Enemy.SoldierInfo.UUID);
                    }
                    // skillid carries FightBack as 1 for true or 0 for false.
                    NetworkManager.SendMessage(new Dictionary<string, object>
                    {
                        { "actionId", "10061" },
                        { "objUid", SoldierInfo.UUID },
                        { "targetUid", targetList },
                        { "playerId", SoldierInfo.PlayerId },
                        { "skillid", System.Convert.ToInt32(FightBack) }
                    });
                    targetList.Clear();
                    targetList = null;
                }
            }
        }
    }

    public void StopAnim()
    {
        m_Animator.enabled = false;
    }

    public void ContinuePlayAnim()
    {
        m_Animator.enabled = true;
    }

    /// <summary>
    /// One tick of the attack timer: while in Attack, a locally driven unit with a living enemy on
    /// the other side re-sends Attack and restarts the animation through SetState; once the state
    /// has left Attack, the timer cancels itself.
    /// </summary>
    void SoldierAttackSpeed()
    {
        if (ClearingWindow.Instance != null)
        {
            return;
        }
        if (m_State.Equals(SoldierState.Attack))
        {
            if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
            {
                if (Enemy && Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp > 0)
                {
                    NetworkManager.SendMessage(new Dictionary<string, object>
                {
                    { "actionId", "10165" },
                    { "soldierId", SoldierInfo.UUID },
                    { "state", (int)SoldierState.Attack },
                    { "enemyUid", Enemy.SoldierInfo.UUID }
                });
                    SetState(SoldierState.Attack, Enemy);
                }
            }
        }
        else
        {
            // A ClearingWindow return above skips this, so the timer keeps ticking during
            // clearing.
            CancelInvoke("SoldierAttackSpeed");
        }

    }

    public void CreatePS(string psId)
    {

    }

    /// <summary>
    /// Nulling PSObj after Destroy makes a second call do nothing.
    /// </summary>
    public void DestroyPS()
    {
        if (PSObj != null)
        {
            Destroy(PSObj);
            PSObj = null;
        }
    }

    /// <summary>
    /// Buff time arrives in milliseconds and is divided by 1000, so 3000 gives 3 s. A known buffId
    /// only extends its item; a new one gets a UI item under BuffContent, a visual change and a
    /// dictionary entry.
    /// </summary>
    public override void AddBuff(string buffId, string skillLvId, float time)
    {
        DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
        BuffTableGenerate buffTable = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
        if (BuffType.Captive.Equals((BuffType)buffTable.m_Type))
        {
            // GameManager.Captive is called with the same UUID both when a Captive buff is added
            // and when it is removed, and the unit is set to Idle each time.
            GameManager.Instance.Captive(SoldierInfo.UUID);
            SetState(SoldierState.Idle);
        }
        if (SoldierBuffs.ContainsKey(buffId))
        {
            SoldierBuffs[buffId].AddTime(time / 1000);
        }
        else
        {
            SoldierBuffItem soldierBuffItem = Instantiate(Original, BuffContent).GetComponent<SoldierBuffItem>();
            soldierBuffItem.buffId = buffId;
            soldierBuffItem.NameText.text = buffTable.m_Name;
            soldierBuffItem.InitTime(time / 1000, this, buffTable);
            AddBuffPS(buffTable);
            SoldierBuffs.Add(buffId, soldierBuffItem);
            // m_BuffType is overwritten only when it is None or Captive, so with Frozen active,
            // adding Dizziness leaves it Frozen.
            if (m_BuffType.Equals(BuffType.None) || m_BuffType == BuffType.Captive)
                m_BuffType = (BuffType)buffTable.m_Type;
        }
        BuffState();
    }

    /// <summary>
    /// Unknown buffIds are ignored. Removing a Captive buff returns before m_BuffType is recomputed
    /// and before BuffState runs.
    /// </summary>
    public override void RemoveBuff(string buffId)
    {
        if (SoldierBuffs.ContainsKey(buffId))
        {
            Destroy(SoldierBuffs[buffId].gameObject);
            SoldierBuffs.Remove(buffId);
            BuffTableGenerate buffTable = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
            RemoveBuffPS(buffTable);
            if (BuffType.Captive.Equals((BuffType)buffTable.m_Type))
            {
                GameManager.Instance.Captive(SoldierInfo.UUID);
                SetState(SoldierState.Idle);
                return;
            }
            else if (m_BuffType.Equals(BuffType.RunAway))
            {
                MoveToFlag();
                SetState(SoldierState.Run);
            }
            // The active type is picked again by priority: Frozen, then Dizziness, then RunAway.
            // If none of these is present, it falls to the type of the last buff checked.
            if (SoldierBuffs.Count == 0)
            {
                m_BuffType = BuffType.None;
            }
            else
            {
                // Example: with SlowDown and Dizziness left, the Frozen pass ends on whichever was
                // checked last and the Dizziness pass then picks Dizziness; with only SlowDown
                // left, each pass ends on SlowDown.
                foreach (var item in SoldierBuffs)
                {
                    buffTable = DataGenerateManager<BuffTableGenerate>.GetData(item.Key);
                    if (BuffType.Frozen.Equals((BuffType)buffTable.m_Type))
                    {
                        m_BuffType = BuffType.Frozen;
                        break;
                    }
                    else
                        m_BuffType = (BuffType)buffTable.m_Type;
                }
                if (!m_BuffType.Equals(BuffType.Frozen))
                {
                    foreach (var item in SoldierBuffs)
                    {
                        buffTable = DataGenerateManager<BuffTableGenerate>.GetData(item.Key);
                        if (BuffType.Dizziness.Equals((BuffType)buffTable.m_Type))
                        {
                            m_BuffType = BuffType.Dizziness;
                            break;
                        }
                        else
                            m_BuffType = (BuffType)buffTable.m_Type;
                    }
                    if (!m_BuffType.Equals(BuffType.Dizziness))
                    {
                        foreach (var item in SoldierBuffs)
                        {
                            buffTable = DataGenerateManager<BuffTableGenerate>.GetData(item.Key);
                            if (BuffType.RunAway.Equals((BuffType)buffTable.m_Type))
                            {
                                m_BuffType = BuffType.RunAway;
                                break;
                            }
                            else
                                m_BuffType = (BuffType)buffTable.m_Type;
                        }
                    }
                }
            }
            BuffState();
        }
    }

    /// <summary>
    /// Frozen stops the animator. Any other type re-enables it, and RunAway writes Run straight
    /// into m_State, m_StateTemp and the animator, bypassing SetState, so no message is sent.
    /// </summary>
    void BuffState()
    {
        if(!m_BuffType.Equals(BuffType.Frozen))
        {
            ContinuePlayAnim();
            if (m_BuffType.Equals(BuffType.Dizziness))
            {
                SetState(SoldierState.Dizziness);
            }
            else if(m_BuffType.Equals(BuffType.RunAway))
            {
                MoveToHome();
                m_State = SoldierState.Run;
                m_StateTemp = SoldierState.Run;
                m_Animator.SetInteger("State", (int)m_State);
            }
            else
            {
                RestoreAnimState();
            }
            
        }
        else
        {
            StopAnim();
        }
    }

    /// <summary>
    /// Dizziness becomes Idle within m_RMax of the flag and Run beyond it, and m_StateTemp is
    /// synced; for an m_RMax of 5, a distance of 3 gives Idle and 7 gives Run.
    /// </summary>
    void RestoreAnimState()
    {
        switch (m_State)
        {
            case SoldierState.Idle:
                if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
                {
                    transform.eulerAngles = (Vector3.up * GetRotateAngle(FlagManager.Instance.transform.position - transform.position));
                    UploadTransform();
                }
                break;
            case SoldierState.Dizziness:
                if ((transform.position - PlayerManager.GetInstance().FlagPos).magnitude < SoldierLvTable.m_RMax)
                {
                    m_State = SoldierState.Idle;
                }
                else
                {
                    m_State = SoldierState.Run;
                }              
                m_StateTemp = m_State;
                break;
            case SoldierState.Run:
                break;
        }
        m_Animator.SetInteger("State", (int)m_State);
    }

    /// <summary>
    /// 添加BUFF特效
    /// </summary>
    void AddBuffPS(BuffTableGenerate buffTable)
    {
        // Visuals change only while BuffPS has no entry for the type. Frozen saves the current
        // texture before swapping it, and SlowDown halves SlowDown on each call that reaches here,
        // from 1 to 0.5 to 0.25.
        if (!BuffPS.ContainsKey((BuffType)buffTable.m_Type))
        {
            switch ((BuffType)buffTable.m_Type)
            {
                case BuffType.None:
                    break;
                case BuffType.Captive:
                    break;
                case BuffType.Frozen:
                    OriginalSkin = SoldierRenderer.material.mainTexture;
                    SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
                    break;
                case BuffType.SlowDown:
                    SlowDown /= 2;
                    break;
                case BuffType.Dizziness:
                    break;
                case BuffType.RunAway:
                    break;
                case BuffType.DropBlood:
                    break;
            }
        }
    }

    /// <summary>
    /// 移除BUFF特效
    /// </summary>
    void RemoveBuffPS(BuffTableGenerate buffTable)
    {
       

        // The BuffPS entry is destroyed for any type. Frozen restores the saved texture, and
        // SlowDown resets to 1 however many times it was halved.
        if (BuffPS.ContainsKey((BuffType)buffTable.m_Type))
        {
            Destroy(BuffPS[(BuffType)buffTable.m_Type]);
            BuffPS.Remove((BuffType)buffTable.m_Type);
        }
        switch ((BuffType)buffTable.m_Type)
        {
            case BuffType.None:
                break;
            case BuffType.Captive:
                break;
            case BuffType.Frozen:
                SoldierRenderer.material.mainTexture = OriginalSkin;
                Transform ice = transform.Find("Skill_Res_12001");
                if (ice != null)
                {
                    Destroy(ice.gameObject);
                }
                break;
            case BuffType.SlowDown:
                SlowDown = 1;
                break;
            case BuffType.Dizziness:
                Transform dizziness = transform.Find("Skill_Res_14001");
                if (dizziness != null)
                {
                    Destroy(dizziness.gameObject);
                }
                break;
            case BuffType.RunAway:
                break;
            case BuffType.DropBlood:
                if (buffTable.m_Name.Equals("嗜咬者"))
                {
                    // Destroys every child under HeadTF.
                    foreach (Transform item in HeadTF)
                    {
                        Destroy(item.gameObject);
                    }
                }

                break;
        }
    }
}
