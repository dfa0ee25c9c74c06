/*
 * Runs one networked unit each frame from its state and active buff, and turns requested state
 * changes into animator values and outgoing network messages. Update stops early while a
 * ClearingWindow exists or the network is not Connected, and a Frozen or RunAway buff takes over
 * before the per-state handlers run. SetState is the single entry for changes: units where
 * SoldierInfo.IsSelf or GameManager.Instance.IsAI holds go through SelfState, which may delay
 * Fire, and Fire sends the state and then applies it; other units go through OtherState, which
 * applies the state locally. A repeating SoldierAttackSpeed call re-sends the attack while the
 * state stays Attack. The buff methods keep SoldierBuffs, m_BuffType, SlowDown and the frozen skin
 * texture matched to the AddBuff and RemoveBuff calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 石山人
/// </summary>
public class Unit20001 : Unit
{
    /// <summary>
    /// Cancels the repeating SoldierAttackSpeed call that SelfState starts with InvokeRepeating.
    /// </summary>
    private void OnDestroy()
    {
        CancelInvoke("SoldierAttackSpeed");
    }

    private void Update()
    {
        if (ClearingWindow.Instance != null)
        {
            return;
        }
        
        if (SoldierInfo == null || !NetworkDataManager.Instance.networkState.Equals(NetworkState.Connected))
        {
            return;
        }
        // The cast uses Unity's object truth test, so a destroyed UIRoot is skipped just like a
        // null one.
        if ((bool)UIRoot)
        {
            UIRoot.transform.LookAt(Camera.main.transform);
        }

        // The HP bar and movement update before the Death and buff checks, so they still run for
        // dead and frozen units.
        UpdateHPProgress();
        MoveTowards();
        if(m_State == SoldierState.Death)
        {
            Death();
            return;
        }
        // Frozen ends the frame with no state handler, and RunAway runs RunAway in place of the
        // state handler. Every other buff type falls through to the state switch.
        switch (m_BuffType)
        {
            case BuffType.None:
                break;
            case BuffType.Captive:
                break;
            case BuffType.Frozen:
                
                return;
            case BuffType.Dizziness:
                break;
            case BuffType.RunAway:
                RunAway();
                return;
            case BuffType.SlowDown:
                break;
            case BuffType.DropBlood:
                break;
            default:
                break;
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
            default:
                break;
        }
    }
    /// <summary>
    /// 开始攻击
    /// </summary>
    private void BeginAttack()
    {
    }
    /// <summary>
    /// 结束攻击
    /// </summary>
    private void EndAttack()
    {

    }
    /// <summary>
    /// 晕眩
    /// </summary>
    private void Dizziness()
    {

    }
    /// <summary>
    /// Entry point for state changes. Death is applied directly to the animator with no network
    /// message; everything else is routed to SelfState for local or AI-controlled units and to
    /// OtherState for remote units.
    /// </summary>
    public override void SetState(SoldierState state, Unit other = null)
    {
        if (state == SoldierState.Death)
        {
            m_State = state;
            m_Animator.SetInteger("State", (int)state);
            return;
        }
        // A unit at zero or below HP is forced into Death instead of the requested state.
        if (SoldierInfo.CurHp <= 0)
        {
            // The recursive call takes the Death branch and returns at once. For example, a Run
            // request at CurHp 0 leaves the unit in Death.
            SetState(SoldierState.Death);
            return;
        }
        // A repeat of the current state, or None, causes no transition. A repeated Attack only
        // retriggers the attack animation.
        if (state == m_State || state == SoldierState.None)
        {
            if (state.Equals(SoldierState.Attack))
            {
                // An attacker passed with a repeated Attack is adopted only when no Enemy is set
                // yet. An existing Enemy is kept.
                if (other != null && Enemy == null)
                {
                    Enemy = other;
                }
                if (Enemy != null)
                {
                    // When the animator already holds Attack, the parameter is set to 9 and then
                    // back to Attack, so its value changes even though the target value is the
                    // same. With no Enemy the animator is not touched.
                    if (m_Animator.GetInteger("State").Equals((int)SoldierState.Attack))
                    {
                        m_Animator.SetInteger("State", 9);
                    }
                    m_Animator.SetInteger("State", (int)SoldierState.Attack);
                }
               
            }
            return;
        }
        // While isAttack is set, an EndAttack request is dropped. BeginThrow sets the flag and
        // OnAttack clears it.
        if (isAttack && state.Equals(SoldierState.EndAttack))
        {
            return;
        }
        if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
        {
            SelfState(state, other);
        }
        else
        {
            OtherState(state, other);
        }
    }
    private void SelfState(SoldierState state,Unit other = null)
    {
        if (!state.Equals(SoldierState.Attack))
        {
            // Any request other than Attack stops the repeating attack call before the new state
            // is handled.
            CancelInvoke("SoldierAttackSpeed");
        }
        switch (state)
        {
            case SoldierState.Run:
                // Run and Idle move toward the flag or turn to face it only while soldierNearState
                // is None.
                if (soldierNearState.Equals(SoldierNearState.None))
                {
                    MoveToFlag();
                }
                break;
            case SoldierState.Idle:
                if (soldierNearState.Equals(SoldierNearState.None))
                {
                    transform.eulerAngles = Vector3.up * GetRotateAngle(FlagManager.Instance.transform.position - transform.position);
                    UploadTransform();
                }
                break;
            case SoldierState.Attack:
                // Attack proceeds only when GameManager reports a target for this unit. That
                // target replaces Enemy, the unit turns toward it, and the repeating call restarts
                // after 0.01 s. Example: FightBack false with AttackSpeed 1.5 runs
                // SoldierAttackSpeed at 0.01 s and then every 1.5 s.
                if (GameManager.Instance.IsHaveSoldierUnit(this))
                {
                    Enemy = GameManager.Instance.GetSoldierUnit(this);
                    transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
                    UploadTransform();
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
            default:
                break;
        }
        // Fire runs only when the state differs from m_StateTemp, so a repeated request sends no
        // message. BeginAttack delays Fire by Random.Range(0, rangeAttack), so during that delay
        // m_StateTemp already holds BeginAttack while m_State keeps the old value.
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
    /// 攻击时，上传事件
    /// </summary>
    private void Fire()
    {
        // The message carries m_StateTemp rather than a parameter, so a delayed call sends
        // whatever state was stored last, which may have changed since the Invoke was scheduled.
        Dictionary<string, object> dict = new Dictionary<string, object>()
        { 
                { "actionId", "10165" },
                { "soldierId", SoldierInfo.UUID },
                { "state", (int)m_StateTemp },
            };
        // A missing or destroyed Enemy fails this Unity truth test and is sent as an empty
        // enemyUid.
        if (Enemy)
        {
            dict.Add("enemyUid", Enemy.SoldierInfo.UUID);
        }
        else
        {
            dict.Add("enemyUid", "");
        }
        NetworkManager.SendMessage(dict);
        // The animator and m_State are updated only after the message is sent.
        m_Animator.SetInteger("State", (int)m_StateTemp);
        m_State = m_StateTemp;
    }
    /// <summary>
    /// 对方单位的状态接收值
    /// </summary>
    /// <param name="state"></param>
    /// <param name="other"></param>
    private void OtherState(SoldierState state,Unit other = null)
    {
        switch (state)
        {
            case SoldierState.Attack:
                // A remote Attack with no attacker given is dropped entirely, with no animator
                // change.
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
            default:
                break;
        }
        if(GameManager.Instance.IsAI)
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
            // The received state goes straight to the animator and m_State, with no delay and no
            // message.
            m_Animator.SetInteger("State", (int)state);
            m_State = state;
        }
    }
    /// <summary>
    /// 对方单位攻击动作
    /// </summary>
    private void OtherFire()
    {
        // Does the same as the end of Fire, without the network message.
        m_Animator.SetInteger("State", (int)m_StateTemp);
        m_State = m_StateTemp;
    }
    /// <summary>
    /// 单位死亡时，设置状态
    /// </summary>
    public void OnDead()
    {
        CancelInvoke("SoldierAttackSpeed");
        GameManager.Instance.RemoveSoldierData(SoldierInfo.UUID, false);
        // Takes this unit out of its target's Enemys list so the target no longer keeps it as an
        // attacker.
        if (Enemy && Enemy.Enemys.Contains(this))
        {
            Enemy.Enemys.Remove(this);
        }
        PlayDeathPS();
    }
    public void OnAttack()
    {
        // Runs 0.8 s after the latest Throw. Clearing isAttack lets EndAttack requests through
        // again, and in Attack state the parameter is set to 9 as on the repeated-attack path in
        // SetState.
        CancelInvoke("OnAttack");
        isAttack = false;
        if(m_State.Equals(SoldierState.Attack))
        {
            m_Animator.SetInteger("State", 9);
        }
    }
    public void OnBeginAttack()
    {
        // Goes through SetState, so the HP check, the repeat check and the routing all apply.
        SetState(SoldierState.Attack);
    }
    public void OnEndAttack()
    {
        SetState(SoldierState.Idle);
    }
    public void BeginThrow()
    {
        isAttack = true;
    }
    public void Throw()
    {
        // With no Enemy nothing happens, and isAttack stays set from BeginThrow.
        if (Enemy!= null)
        {
            // Cancelling first leaves only one pending OnAttack, timed from the latest throw.
            CancelInvoke("OnAttack");
            Invoke("OnAttack", 0.8f);
            transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
            GameObject obj = GameObjectManager.CreateGameObject("FX_kuaiqiangxiaozi",null);
            obj.transform.position = Gun.transform.position; 
            // The spawned object is placed at Gun and handed the target and this unit through its
            // Bullet component. Gun_AS is stopped and then played so it restarts.
            obj.transform.GetComponent<Bullet>().Attack(Enemy, this);
            StopGun_AS();
            PlayGun_AS();
        }
    }
     
    /// <summary>
    /// 暂停播放动画
    /// </summary>
    public void StopAnim()
    {
        // Disabling the animator freezes the current pose. BuffState uses this for Frozen.
        m_Animator.enabled = false;
    }
    /// <summary>
    /// 继续播放动画
    /// </summary>
    public void ContinuePlayAnim()
    {
        // SelfState and OtherState call this on Death, and BuffState calls it for any buff type
        // other than Frozen.
        m_Animator.enabled = true;
    }
    /// <summary>
    /// 攻速
    /// </summary>
    private void SoldierAttackSpeed()
    {
        // While a ClearingWindow exists the call is skipped, but the repeating call itself keeps
        // running.
        if (ClearingWindow.Instance != null)
        {
            return;
        }
        if (m_State.Equals(SoldierState.Attack))
        {
            // The attack is re-sent only for a unit this client controls, against an Enemy on the
            // other side (IsSelf differs) whose HP is above 0.
            if ((SoldierInfo.IsSelf || GameManager.Instance.IsAI) && Enemy && Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp > 0)
            {
                NetworkManager.SendMessage(new Dictionary<string, object>()
                {
                    { "actionId", "10165" },
                    { "soldierId", SoldierInfo.UUID },
                    { "state", (int)SoldierState.Attack },
                    { "enemyUid", Enemy.SoldierInfo.UUID }
                });
                // m_State is already Attack here, so SetState takes the repeat branch and only
                // replays the attack animation.
                SetState(SoldierState.Attack, Enemy);
            }
        }
        else
        {
            // Leaving Attack makes the repeating call cancel itself on its next run.
            CancelInvoke("SoldierAttackSpeed");
        }
    }

    public void CreatePS(string psId)
    {
    }
    public void DestroyPS()
    {
        // Clearing the reference makes a second call do nothing.
        if (PSObj != null)
        {
            Destroy(PSObj);
            PSObj = null;
        }
    }
    /// <summary>
    /// Buff time arrives in milliseconds and is divided by 1000, so 3000 becomes 3 s. Adding the
    /// same buff id again only extends its item. A new id creates a SoldierBuffItem under
    /// BuffContent and applies its effect. m_BuffType changes only from None or Captive, so if
    /// Frozen is active and Dizziness is added, it stays Frozen.
    /// </summary>
    public override void AddBuff(string buffId, string skillLvId, float time)
    {
        DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
        BuffTableGenerate buffTableGenerate = DataGenerateManager<BuffTableGenerate>.GetData(buffId);

        // GameManager.Captive and the Idle request run every time a Captive buff arrives, even
        // when that id is already present.
        if (BuffType.Captive.Equals((BuffType)buffTableGenerate.m_Type))
        {
            {
                GameManager.Instance.Captive(SoldierInfo.UUID);
                SetState(SoldierState.Idle);
            }
        }
        if (SoldierBuffs.ContainsKey(buffId))
        {
            SoldierBuffs[buffId].AddTime(time / 1000f);
        }
        else
        {
            SoldierBuffItem item = Instantiate(Original, BuffContent).GetComponent<SoldierBuffItem>();
            item.buffId = buffId;
            item.NameText.text = buffTableGenerate.m_Name;
            item.InitTime(time / 1000f, this, buffTableGenerate);
            AddBuffPS(buffTableGenerate);
            SoldierBuffs.Add(buffId, item);
            if (m_BuffType.Equals(BuffType.None) || m_BuffType.Equals(BuffType.Captive))
            {
                m_BuffType = (BuffType)buffTableGenerate.m_Type;
            }
        }
        BuffState();
    }
    public override void RemoveBuff(string buffId)
    {
        // An unknown id is ignored. Removing a Captive buff returns before m_BuffType is
        // recomputed and before BuffState runs.
        if (SoldierBuffs.ContainsKey(buffId))
        {
            Destroy(SoldierBuffs[buffId].gameObject);
            SoldierBuffs.Remove(buffId);
            BuffTableGenerate buffTableGen = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
            RemoveBuffPS(buffTableGen);
            if (BuffType.Captive.Equals((BuffType)buffTableGen.m_Type))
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
            
            // With buffs remaining, the active type is chosen with priority Frozen over Dizziness
            // over RunAway. Otherwise the last remaining buff's type is used.
            if (SoldierBuffs.Count == 0)
            {
                m_BuffType = BuffType.None;
            }
            else
            {
                // Example: remaining SlowDown then Dizziness. The first loop finds no Frozen, and
                // the second loop breaks on Dizziness, so Dizziness is used. With SlowDown and
                // DropBlood left, the result depends on the Dictionary's enumeration order.
                foreach (KeyValuePair<string, SoldierBuffItem> kvp in SoldierBuffs)
                {
                    buffTableGen = DataGenerateManager<BuffTableGenerate>.GetData(kvp.Key);
                    if (BuffType.Frozen.Equals((BuffType)buffTableGen.m_Type))
                    {
                        m_BuffType = BuffType.Frozen;
                        break;
                    }
                    else
                    {
                        m_BuffType = (BuffType)buffTableGen.m_Type;
                    }
                }
                if (!m_BuffType.Equals(BuffType.Frozen))
                {
                    foreach (KeyValuePair<string, SoldierBuffItem> kvp in SoldierBuffs)
                    {
                        buffTableGen = DataGenerateManager<BuffTableGenerate>.GetData(kvp.Key);
                        if (BuffType.Dizziness.Equals((BuffType)buffTableGen.m_Type))
                        {
                            m_BuffType = BuffType.Dizziness;
                            break;
                        }
                        else
                        {
                            m_BuffType = (BuffType)buffTableGen.m_Type;
                        }
                    }
                    if (!m_BuffType.Equals(BuffType.Dizziness))
                    {
                        foreach (KeyValuePair<string, SoldierBuffItem> kvp in SoldierBuffs)
                        {
                            buffTableGen = DataGenerateManager<BuffTableGenerate>.GetData(kvp.Key);
                            if (BuffType.RunAway.Equals((BuffType)buffTableGen.m_Type))
                            {
                                m_BuffType = BuffType.RunAway;
                                break;
                            }
                            else
                            {
                                m_BuffType = (BuffType)buffTableGen.m_Type;
                            }
                        }
                    }
                }
            }

            BuffState();
        }
    }
    private void BuffState()
    {
        // Frozen only stops the animator. Dizziness is requested through SetState, so the HP and
        // routing checks apply. RunAway writes m_State, m_StateTemp and the animator directly with
        // no message while the unit heads home.
        if (!m_BuffType.Equals(BuffType.Frozen))
        {
            ContinuePlayAnim();
            if (m_BuffType.Equals(BuffType.Dizziness))
            {
                SetState(SoldierState.Dizziness);
            }
            else if (m_BuffType.Equals(BuffType.RunAway))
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
    private void RestoreAnimState()
    {
        // The animator is set from m_State after the switch in every case, with no network
        // message.
        switch (m_State)
        {
            case SoldierState.Idle:
                // Idle turns the unit back toward the flag and uploads the transform, but only for
                // units this client controls.
                if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
                {
                    transform.eulerAngles = Vector3.up * GetRotateAngle(FlagManager.Instance.transform.position - transform.position);
                    UploadTransform();
                }
                break;
            case SoldierState.Dizziness:
                // Dizziness becomes Idle within SoldierLvTable.m_RMax of the flag and Run beyond
                // it. Example: m_RMax 5 at distance 3 gives Idle. m_StateTemp is synced so the
                // next SetState comparison sees the new state.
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
            default:
                break;
        }
        m_Animator.SetInteger("State", (int)m_State);
    }
    /// <summary>
    /// buff增加特殊效果
    /// </summary>
    /// <param name="buffTable"></param>
    private void AddBuffPS(BuffTableGenerate buffTable)
    {
        // Effects apply only while BuffPS has no entry for the buff's type. Nothing is added to
        // BuffPS here.
        if (!BuffPS.ContainsKey((BuffType)buffTable.m_Type))
        {
            switch ((BuffType)buffTable.m_Type)
            {
                case BuffType.None:
                    break;
                case BuffType.Captive:
                    break;
                case BuffType.Frozen:
                    // The current texture is saved in OriginalSkin so RemoveBuffPS can put it
                    // back.
                    OriginalSkin = SoldierRenderer.material.mainTexture;
                    SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
                    break;
                case BuffType.Dizziness:
                    break;
                case BuffType.RunAway:
                    break;
                case BuffType.SlowDown:
                    // Each call halves the factor, so two new SlowDown ids take it from 1 to 0.5
                    // to 0.25.
                    SlowDown /= 2;
                    break;
                case BuffType.DropBlood:
                    break;
            }
        }
    }
    /// <summary>
    /// 移除buff特殊效果
    /// </summary>
    /// <param name="buffTable"></param>
    private void RemoveBuffPS(BuffTableGenerate buffTable)
    {
        // Any tracked effect object for the type is destroyed, and the per-type cleanup below then
        // runs whether or not one existed.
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
                var ice = transform.Find("Skill_Res_12001");
                if (ice != null)
                {
                    Destroy(ice.gameObject);
                }
                break;
            case BuffType.Dizziness:
                var dizziness = transform.Find("Skill_Res_14001");
                if (dizziness != null)
                {
                    Destroy(dizziness.gameObject);
                }
                break;
            case BuffType.RunAway:
                break;
            case BuffType.SlowDown:
                // The factor returns to 1 however many halvings were applied.
                SlowDown = 1;
                break;
            case BuffType.DropBlood:
                if (buffTable.m_Name.Equals("嗜咬者"))
                {
                    // Unity defers Destroy to the end of the frame, so destroying the children of
                    // HeadTF does not disturb this enumeration.
                    foreach (Transform child in HeadTF) {
                        Destroy (child.gameObject);
                    }
                }
                break;
        }
    }
    
}
