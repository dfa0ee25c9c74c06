/*
 * Runs one soldier unit as a per-frame state machine whose state changes are either reported to
 * the server or mirrored from it. Update stops early while a clearing window exists, while soldier
 * info is missing or while the network is not connected. It then refreshes the HP bar and
 * movement, lets the Frozen and RunAway buffs override the normal state, and otherwise dispatches
 * on m_State. SetState sends own or AI-driven soldiers through SelfState, which reports changes
 * via Fire and repeats attacks on the SoldierAttackSpeed timer, and sends other soldiers through
 * OtherState, which only applies animation. AddBuff and RemoveBuff keep SoldierBuffs and
 * m_BuffType in step, and BuffState applies the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class Unit21001 : Unit
{
    void OnDestroy()
    {
        // Stops the repeating attack timer that SelfState starts with InvokeRepeating.
        CancelInvoke("SoldierAttackSpeed");
    }

    private void Update()
    {
        // While a clearing window instance exists the unit does nothing at all; SoldierAttackSpeed
        // checks the same condition.
        if (ClearingWindow.Instance != null) return;

        if (SoldierInfo == null) return;
        if (!NetworkDataManager.Instance.networkState.Equals(NetworkState.Connected))
        {
            return;
        }

        float m_AttackAngle = SoldierLvTable.m_AttackAngle;
        // Turns the UI root toward the main camera each frame so the HP display follows the view.
        if(UIRoot)
        UIRoot.transform.LookAt(Camera.main.transform);
        UpdateHPProgress();
        MoveTowards();
        // Death is checked before the buff checks, so a frozen or fleeing soldier still runs its
        // death handling.
        if (m_State == SoldierState.Death)
        {
            Death();
        }
        else
        {
            // Frozen skips every state handler, and RunAway replaces them, so buffs take priority
            // over m_State.
            if (m_BuffType == BuffType.Frozen)
                return;
            else if (m_BuffType == BuffType.RunAway)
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
    private void BeginAttack()
    {

    }
    private void EndAttack()
    {

    }
    private void Dizziness()
    {
            
    }
    public override void SetState(SoldierState state, Unit other = null)
    {
        // Death bypasses every other check and both the self and other paths, and is written
        // straight to the state and the animator.
        if (state == SoldierState.Death)
        {
            m_State = state;
            m_Animator.SetInteger("State", (int)state);
            return;
        }
        // Any other request on a soldier with zero or negative HP becomes a Death request.
        if (SoldierInfo.CurHp <= 0)
        {
            SetState(SoldierState.Death);
            return;
        }
        // Same-state and None requests change nothing, except a repeated Attack. That Attack
        // adopts `other` only when no enemy is held, then cycles the animator parameter through
        // None back to Attack. SoldierAttackSpeed calls this branch on every tick.
        if (state == m_State || state == SoldierState.None)
        {
            if (state.Equals(SoldierState.Attack))
            {
                if (other != null && Enemy == null)
                {
                    Enemy = other;
                }
                if (Enemy != null)
                {
                    if (m_Animator.GetInteger("State").Equals((int)SoldierState.Attack))
                    {
                        m_Animator.SetInteger("State", (int)SoldierState.None);
                    }

                    m_Animator.SetInteger("State", (int)SoldierState.Attack);
                }
            }
            return;
        }
        // isAttack is set by BeginThrow and cleared by OnAttack, so EndAttack requests are dropped
        // while a throw is under way.
        if (isAttack && state.Equals(SoldierState.EndAttack))
        {
            return;
        }

        // Own soldiers, and every soldier in AI mode, are driven locally and reported; the rest
        // only mirror received states.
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
        // Any state other than Attack ends the repeating attack ticks.
        if (!state.Equals(SoldierState.Attack))
        {
            CancelInvoke("SoldierAttackSpeed");
        }
        switch (state)
        {
            case SoldierState.Run:
                {
                    if (soldierNearState.Equals(SoldierNearState.None))
                    {
                        MoveToFlag();
                    }
                }
                break;
            case SoldierState.Idle:
                {
                    if (soldierNearState.Equals(SoldierNearState.None))
                    {
                        transform.eulerAngles = Vector3.up * GetRotateAngle(FlagManager.Instance.transform.position - transform.position);
                        UploadTransform();
                    }
                }
                break;
            case SoldierState.Attack:
                // The target comes from GameManager rather than the `other` argument. Without a
                // target the switch does nothing here, but the state change below is still
                // reported.
                if (GameManager.Instance.IsHaveSoldierUnit(this))
                {
                    Enemy = GameManager.Instance.GetSoldierUnit(this);
                    transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
                    UploadTransform();
                    if (IsInvoking("SoldierAttackSpeed"))
                    {
                        CancelInvoke("SoldierAttackSpeed");
                    }
                    // The timer is restarted so that only one tick chain runs. Its interval is the
                    // level table's normal speed when fighting back and SoldierInfo.AttackSpeed
                    // otherwise; the first tick comes after 0.01 s.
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

        // Only a change of requested state is reported. BeginAttack is staggered by a random
        // delay: with rangeAttack 0.5, Fire runs somewhere between 0 and 0.5 s later.
        if (m_StateTemp != state)
        {
            m_StateTemp = state;
            if (state.Equals(SoldierState.BeginAttack))
            {
                Invoke("Fire", UnityEngine.Random.Range(0f, rangeAttack));
            }
            else
            {
                Fire();
            }
        }
    }
    private void Fire()
    {
        // The message carries m_StateTemp as it is when Fire actually runs. After a delayed Invoke
        // that may differ from the state that scheduled it.
        Dictionary<string, object> dic = new Dictionary<string, object>
        {
            { "actionId", "10165" },
            { "soldierId", SoldierInfo.UUID },
            { "state", (int)m_StateTemp },
        };
        if (Enemy)
        {
            dic.Add("enemyUid", Enemy.SoldierInfo.UUID);
        }
        else
        {
            // With no enemy the enemy field is still sent, as an empty string.
            dic.Add("enemyUid", "");
        }

        NetworkManager.SendMessage(dic);
        // m_State changes only after the message is sent, so Update keeps running the old state
        // until then.
        m_Animator.SetInteger("State", (int)m_StateTemp);
        m_State = m_StateTemp;
    }
    private void OtherState(SoldierState state, Unit other = null)
    {
        switch (state)
        {
            case SoldierState.Attack:
                // An Attack without a target returns at once, leaving both the state and the
                // animator unchanged.
                if (other == null)
                {
                    return;
                }
                Enemy = other;
                break;
            case SoldierState.Death:
                {
                    ContinuePlayAnim();
                }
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
        // In AI mode this copies SelfState's change detection and random BeginAttack delay, but
        // sends no message. Otherwise the received state is applied immediately.
        if (GameManager.Instance.IsAI)
        {
            if (m_StateTemp != state)
            {
                m_StateTemp = state;
                if (state.Equals(SoldierState.BeginAttack))
                {
                    Invoke("OtherFire", UnityEngine.Random.Range(0f, rangeAttack));
                }
                else
                {
                    OtherFire();
                }
            }
        }
        else
        {
            m_Animator.SetInteger("State", (int)state);
            m_State = state;
        }
    }
    /// <summary>
    /// The local counterpart of Fire, applying m_StateTemp without any network traffic.
    /// </summary>
    private void OtherFire()
    {
        m_Animator.SetInteger("State", (int)m_StateTemp);
        m_State = m_StateTemp;
    }
    /// <summary>
    /// Stops the attack ticks and removes this soldier's data through GameManager. It also takes
    /// this unit out of its enemy's Enemys list before playing the death effect.
    /// </summary>
    public void OnDead()
    {
        CancelInvoke("SoldierAttackSpeed");
        GameManager.Instance.RemoveSoldierData(SoldierInfo.UUID, false);
        if (Enemy)
        {
            if (Enemy.Enemys.Contains(this))
            {
                Enemy.Enemys.Remove(this);
            }
        }
        PlayDeathPS();
    }
    /// <summary>
    /// Runs 0.8 s after the latest Throw. It ends the throw window and, if still attacking, parks
    /// the animator at None so the next Attack request sets it afresh.
    /// </summary>
    public void OnAttack()
    {
        CancelInvoke("OnAttack");
        isAttack = false;
        if (m_State.Equals(SoldierState.Attack))
        {
            m_Animator.SetInteger("State", (int)SoldierState.None);
        }
    }
    public void OnBeginAttack()
    {
        SetState(SoldierState.Attack);
    }
    public void OnEndAttack()
    {
        SetState(SoldierState.Idle);
    }
    /// <summary>
    /// Opens the throw window that blocks EndAttack in SetState.
    /// </summary>
    public void BeginThrow()
    {
        isAttack = true;
    }

    /// <summary>
    /// Each throw pushes the OnAttack reset back to 0.8 s from now, so rapid throws keep isAttack
    /// set. The unit turns to the enemy and spawns a bullet at the gun, and Bullet.Attack receives
    /// both the target and this shooter.
    /// </summary>
    public void Throw()
    {
        if (Enemy == null)
        {
            return;
        }
        CancelInvoke("OnAttack");
        Invoke("OnAttack", 0.8f);
        transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
        GameObject bullet = GameObjectManager.CreateGameObject("FX_kuaiqiangxiaozi", null);
        bullet.transform.position = Gun.transform.position;
        bullet.transform.GetComponent<Bullet>().Attack(Enemy, this);

        StopGun_AS();
        PlayGun_AS();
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
    /// Runs on the InvokeRepeating interval and stops itself once the state leaves Attack.
    /// </summary>
    private void SoldierAttackSpeed()
    {
        if (ClearingWindow.Instance != null) return;

        if (m_State.Equals(SoldierState.Attack))
        {
            if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
            {
                // Attacks are reported only by locally driven units, against a living enemy whose
                // IsSelf differs from this soldier's. SetState then takes the same-state Attack
                // branch to replay the animation.
                if (Enemy && (Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf) && Enemy.SoldierInfo.CurHp > 0)
                {
                    NetworkManager.SendMessage(new Dictionary<string, object>
                    {
                        { "actionId", "10165" },
                        { "soldierId", SoldierInfo.UUID },
                        { "state", (int)SoldierState.Attack },
                        { "enemyUid", Enemy.SoldierInfo.UUID },
                    });
                    SetState(SoldierState.Attack, Enemy);
                }
            }
        }
        else
        {
            CancelInvoke("SoldierAttackSpeed");
        }
    }
    public void CreatePS(string psId)
    {
    }
    /// <summary>
    /// Clearing PSObj after destroying it makes repeated calls do nothing.
    /// </summary>
    public void DestroyPS()
    {
        if (PSObj != null)
        {
            Destroy(PSObj);
            PSObj = null;
        }
    }

    public override void AddBuff(string buffId, string skillLvId, float time)
    {
        DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
        BuffTableGenerate buffTable = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
        // A Captive buff is handed to GameManager.Captive and forces Idle; RemoveBuff makes the
        // same call when the buff ends.
        if (BuffType.Captive.Equals((BuffType)buffTable.m_Type))
        {
            GameManager.Instance.Captive(SoldierInfo.UUID);
            SetState(SoldierState.Idle);
        }
        // Buff times arrive in milliseconds: 3000 becomes 3 s. A buff that is already present only
        // has time added, with no new UI item or effect.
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
            // Only None or Captive is overwritten, so an active Frozen is not replaced by a later
            // SlowDown, for example.
            if (m_BuffType == BuffType.None || m_BuffType == BuffType.Captive)
            {
                m_BuffType = (BuffType)buffTable.m_Type;
            }
        }
        // Runs after every add, including a time extension, so the buff effect is applied again.
        BuffState();
    }
    public override void RemoveBuff(string buffId)
    {
        if (SoldierBuffs.ContainsKey(buffId))
        {
            Destroy(SoldierBuffs[buffId].gameObject);
            SoldierBuffs.Remove(buffId);
            BuffTableGenerate buffTable = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
            RemoveBuffPS(buffTable);
            // Removing Captive returns before the recomputation and BuffState, so m_BuffType keeps
            // its current value.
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
            if (SoldierBuffs.Count == 0)
            {
                m_BuffType = BuffType.None;
            }
            else
            {
                // The three passes give priority Frozen, then Dizziness, then RunAway. A pass that
                // finds none leaves the type of the last enumerated buff. With {SlowDown,
                // Dizziness} left, the first pass ends on one of those types and the second
                // settles on Dizziness.
                foreach (KeyValuePair<string, SoldierBuffItem> buff in SoldierBuffs)
                {
                    buffTable = DataGenerateManager<BuffTableGenerate>.GetData(buff.Key);
                    if (BuffType.Frozen.Equals((BuffType)buffTable.m_Type))
                    {
                        m_BuffType = BuffType.Frozen;
                        break;
                    }
                    else
                    {
                        m_BuffType = (BuffType)buffTable.m_Type;
                    }
                }
                if (!m_BuffType.Equals(BuffType.Frozen))
                {
                    foreach (KeyValuePair<string, SoldierBuffItem> buff in SoldierBuffs)
                    {
                        buffTable = DataGenerateManager<BuffTableGenerate>.GetData(buff.Key);
                        if (BuffType.Dizziness.Equals((BuffType)buffTable.m_Type))
                        {
                            m_BuffType = BuffType.Dizziness;
                            break;
                        }
                        else
                        {
                            m_BuffType = (BuffType)buffTable.m_Type;
                        }
                    }
                    if (!m_BuffType.Equals(BuffType.Dizziness))
                    {
                        foreach (KeyValuePair<string, SoldierBuffItem> buff in SoldierBuffs)
                        {
                            buffTable = DataGenerateManager<BuffTableGenerate>.GetData(buff.Key);
                            if (BuffType.RunAway.Equals((BuffType)buffTable.m_Type))
                            {
                                m_BuffType = BuffType.RunAway;
                                break;
                            }
                            else
                            {
                                m_BuffType = (BuffType)buffTable.m_Type;
                            }
                        }
                    }
                }
            }
            BuffState();
        }
    }

    /// <summary>
    /// Frozen halts the animator outright; every other type re-enables it before applying its own
    /// effect.
    /// </summary>
    private void BuffState()
    {
        if (!BuffType.Frozen.Equals(m_BuffType))
        {
            ContinuePlayAnim();
            if (m_BuffType.Equals(BuffType.Dizziness))
            {
                SetState(SoldierState.Dizziness);
            }
            else if (m_BuffType.Equals(BuffType.RunAway))
            {
                // RunAway sets the state fields directly instead of calling SetState, so no state
                // message is sent for the flight.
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
    /// Re-applies m_State to the animator after a buff ends, first correcting states that no longer
    /// fit.
    /// </summary>
    private void RestoreAnimState()
    {
        switch (m_State)
        {
            case SoldierState.Idle:
                {
                    if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
                    {
                        transform.eulerAngles = Vector3.up * GetRotateAngle(FlagManager.Instance.transform.position - transform.position);
                        UploadTransform();
                    }
                }
                break;
            case SoldierState.Dizziness:
                {
                    // A soldier coming out of Dizziness stands if it is within m_RMax of the flag
                    // and runs otherwise. With m_RMax 5 and a distance of 3, it goes to Idle.
                    if ((transform.position - PlayerManager.GetInstance().FlagPos).magnitude < SoldierLvTable.m_RMax)
                    {
                        m_State = SoldierState.Idle;
                    }
                    else
                    {
                        m_State = SoldierState.Run;
                    }
                    m_StateTemp = m_State;
                }
                break;
            case SoldierState.Run:
                {

                }
                break;
        }
        m_Animator.SetInteger("State", (int)m_State);
    }

    private void AddBuffPS(BuffTableGenerate buffTable)
    {
        // Effects are applied only when BuffPS holds no object for this buff type.
        if (!BuffPS.ContainsKey((BuffType)buffTable.m_Type))
        {
            switch (buffTable.m_Type)
            {
                case (int)BuffType.Frozen:
                    // The current texture is saved first so RemoveBuffPS can put it back.
                    OriginalSkin = SoldierRenderer.material.mainTexture;
                    SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
                    break;
                case (int)BuffType.SlowDown:
                    // Halves the SlowDown factor, for example from 1 to 0.5.
                    SlowDown /= 2;
                    break;
            }
        }
    }
    private void RemoveBuffPS(BuffTableGenerate buffTable)
    {
        // Destroys and forgets any effect object stored for this type before the per-type cleanup
        // below.
        if (BuffPS.ContainsKey((BuffType)buffTable.m_Type))
        {
            Destroy(BuffPS[(BuffType)buffTable.m_Type]);
            BuffPS.Remove((BuffType)buffTable.m_Type);
        }

        switch (buffTable.m_Type)
        {
            case (int)BuffType.Frozen:
                {
                    SoldierRenderer.material.mainTexture = OriginalSkin;
                    // Removes the named child effect object, if one exists.
                    Transform ice = transform.Find("Skill_Res_12001");
                    if (ice != null)
                    {
                        Destroy(ice.gameObject);
                    }
                }
                break;
            case (int)BuffType.Dizziness:
                {
                    Transform dizziness = transform.Find("Skill_Res_14001");
                    if (dizziness != null)
                    {
                        Destroy(dizziness.gameObject);
                    }
                }
                break;
            case (int)BuffType.DropBlood:
                // Only a DropBlood buff with this exact name removes every child under HeadTF.
                if (buffTable.m_Name.Equals("嗜咬者"))
                {
                    foreach (var item in HeadTF)
                    {
                        Destroy(((Transform)item).gameObject);
                    }
                }
                break;
            case (int)BuffType.SlowDown:
                // Resets the factor to 1 rather than doubling it back.
                SlowDown = 1;
                break;
        }
    }
}
