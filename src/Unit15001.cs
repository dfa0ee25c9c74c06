/*
 * Runs one kind of soldier each frame. Update turns the HP bar toward the camera, refreshes HP and
 * movement, then lets a Frozen or RunAway buff take over before the state handlers run. SetState
 * sends soldiers that are local or run by the AI through SelfState, which picks a target,
 * schedules the repeating SoldierAttackSpeed tick and sends the state over the network via Fire.
 * Other soldiers go through OtherState. m_StateTemp holds the pending state, which Fire or
 * OtherFire later copies into m_State and the animator. AddBuff and RemoveBuff keep SoldierBuffs
 * and m_BuffType up to date, and BuffState then applies the chosen buff's effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit15001 : Unit
{
    /// <summary>
    /// Stops the repeating attack tick so it cannot run after this component is gone.
    /// </summary>
    private void OnDestroy()
    {
        CancelInvoke("SoldierAttackSpeed");
    }

    private void Update()
    {
        // Nothing runs while a ClearingWindow instance exists; SoldierAttackSpeed makes the same
        // check.
        if (ClearingWindow.Instance != null) return;
        // 判断士兵信息是否存在并且网络是否连接
        if (SoldierInfo == null || !NetworkDataManager.Instance.networkState.Equals(NetworkState.Connected)) return;
        int attackAngle = SoldierLvTable.m_AttackAngle;
        // 血条面板朝向
        if (UIRoot)
            UIRoot.transform.LookAt(Camera.main.transform);

        // 刷新血条
        UpdateHPProgress();

        // 匀速移动
        MoveTowards();
        // Death is checked before the buff switch, so a frozen or fleeing soldier still runs
        // Death.
        if (m_State == SoldierState.Death)
        {
            Death();
        }
        else
        {
            // Frozen stops all state handling, and RunAway takes the place of the normal state
            // machine until the buff is removed.
            switch (m_BuffType)
            {
                case BuffType.Frozen:
                    return;
                case BuffType.RunAway:
                    RunAway();
                    return;
            }

            // BeginAttack, EndAttack and Dizziness have empty handlers, so those states rely only
            // on the animator value and on invoked callbacks.
            switch (m_State)
            {
                case SoldierState.Run:
                    Run();
                    return;
                case SoldierState.Idle:
                    Idle();
                    return;
                case SoldierState.BeginAttack:
                    BeginAttack();
                    return;
                case SoldierState.Attack:
                    Attack();
                    return;
                case SoldierState.EndAttack:
                    EndAttack();
                    return;
                case SoldierState.Death:
                    Death();
                    return;
                case SoldierState.Roll:
                    Roll();
                    return;
                case SoldierState.Dizziness:
                    Dizziness();
                    return;
                default:
                    return;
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

    /// <summary>
    /// Death is applied at once, with no HP check, no ownership branch and no network message. For
    /// example, a request for Run with CurHp at 0 recurses here and ends up setting m_State and the
    /// animator to Death.
    /// </summary>
    public override void SetState(SoldierState state, Unit other = null)
    {
        if (state == SoldierState.Death)
        {
            m_State = state;
            m_Animator.SetInteger("State", (int)state);
            return;
        }

        // A unit with no HP left is sent to Death instead of the requested state.
        if (SoldierInfo.CurHp <= 0)
        {
            SetState(SoldierState.Death);
            return;
        }

        //当前状态和目标状态相同时 如果状态为Attack就打断当前Attack
        if (state == m_State || state == SoldierState.None)
        {
            // Asking again for Attack restarts the attack animation. If the animator already holds
            // Attack, State is first set to 9 and then back to Attack, so the parameter changes
            // value.
            if (state.Equals(SoldierState.Attack))
            {
                // A passed unit only fills an empty Enemy and never replaces an existing one.
                // Without any Enemy the repeated request does nothing.
                if (other != null && Enemy == null)
                {
                    Enemy = other;
                }

                if (Enemy != null)
                {
                    if (m_Animator.GetInteger("State").Equals((int)SoldierState.Attack))
                    {
                        m_Animator.SetInteger("State", 9);
                    }

                    m_Animator.SetInteger("State", (int)SoldierState.Attack);
                }
            }

            return;
        }

        // While isAttack is true (set by BeginThrow, cleared by OnAttack), EndAttack requests are
        // dropped.
        if (isAttack && state.Equals(SoldierState.EndAttack)) return;

        // Local soldiers, and every soldier while the game is in AI mode, take the SelfState path;
        // all others take OtherState.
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
        // Any state other than Attack stops the repeating attack tick, so it never outlives the
        // Attack state.
        if (!state.Equals(SoldierState.Attack) && IsInvoking("SoldierAttackSpeed"))
            CancelInvoke("SoldierAttackSpeed");
        switch (state)
        {
            case SoldierState.Run:
                {
                    // Run and Idle only act when soldierNearState is None. Otherwise just the
                    // state change below happens.
                    if (soldierNearState.Equals(SoldierNearState.None))
                        MoveToFlag();
                    break;
                }
            case SoldierState.Idle:
                {
                    if (soldierNearState.Equals(SoldierNearState.None))
                    {
                        // Turns the soldier to face the flag, using the angle of the direction
                        // vector, then uploads the new transform.
                        transform.eulerAngles = Vector3.up * GetRotateAngle(FlagManager.Instance.transform.position - transform.position);
                        UploadTransform();
                    }

                    break;
                }
            case SoldierState.BeginAttack:
                {
                    break;
                }
            case SoldierState.Attack:
                {
                    // The target comes from GameManager, not from the passed unit. If GameManager
                    // has no target for this soldier, nothing is scheduled, but the state change
                    // below still happens.
                    if (GameManager.Instance.IsHaveSoldierUnit(this))
                    {
                        Enemy = GameManager.Instance.GetSoldierUnit(this);
                        transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
                        UploadTransform();
                        // The old schedule is cancelled first so only one tick runs. The first
                        // tick comes after 0.01 s, then repeats every m_AttackSpeedNormal seconds
                        // when FightBack is set, or every SoldierInfo.AttackSpeed seconds
                        // otherwise.
                        if (IsInvoking("SoldierAttackSpeed"))
                        {
                            CancelInvoke("SoldierAttackSpeed");
                        }

                        if (FightBack)
                            InvokeRepeating("SoldierAttackSpeed", 0.01f, SoldierLvTable.m_AttackSpeedNormal);
                        else
                            InvokeRepeating("SoldierAttackSpeed", 0.01f, SoldierInfo.AttackSpeed);
                    }

                    break;
                }
            case SoldierState.EndAttack:
                {
                    break;
                }
            case SoldierState.Death:
                {
                    ContinuePlayAnim();
                    break;
                }
            default:
                {
                    break;
                }
        }

        // A message is sent only when the requested state differs from m_StateTemp, so repeated
        // identical requests send nothing. m_State itself does not change until Fire runs.
        if (m_StateTemp != state)
        {
            m_StateTemp = state;
            // BeginAttack delays Fire by a random 0 to rangeAttack seconds (1.3 s, say, when
            // rangeAttack is 2). Fire reads m_StateTemp when it runs, so a state stored in the
            // meantime is the one sent.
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
        // The message carries the state last stored by SelfState. enemyUid is sent as an empty
        // string when there is no enemy.
        var sdata = new Dictionary<string, object>
            {
                {"actionId", "10165"},
                {"soldierId", SoldierInfo.UUID},
                {"state", (int) m_StateTemp}
            };
        if (Enemy)
        {
            sdata.Add("enemyUid", Enemy.SoldierInfo.UUID);
        }
        else
        {
            sdata.Add("enemyUid", "");
        }

        // The message goes out first, then the animator and m_State take the stored state.
        NetworkManager.SendMessage(sdata);
        m_Animator.SetInteger("State", (int) m_StateTemp);
        m_State = m_StateTemp;
    }

    /// <summary>
    /// Attack without a unit is ignored completely, so neither Enemy nor the state changes.
    /// </summary>
    private void OtherState(SoldierState state, Unit other = null)
    {
        switch (state)
        {
            case SoldierState.Attack:
                {
                    if (other == null)
                    {
                        return;
                    }

                    Enemy = other;
                    break;
                }
            case SoldierState.Death:
                {
                    ContinuePlayAnim();
                    break;
                }
        }

        // In AI mode this uses the same deferred and de-duplicated path as SelfState but sends no
        // message, with OtherFire applying m_StateTemp. Otherwise the state reaches the animator
        // and m_State at once.
        if (GameManager.Instance.IsAI)
        {
            if (m_StateTemp != state)
            {
                m_StateTemp = state;
                if (state.Equals(SoldierState.BeginAttack))
                {
                    Invoke("OtherFire", UnityEngine.Random.Range(0f, rangeAttack));
                    return;
                }

                OtherFire();
            }
        }
        else
        {
            m_Animator.SetInteger("State", (int) state);
            m_State = state;
        }
    }

    /// <summary>
    /// 其他人
    /// </summary>
    private void OtherFire()
    {
        m_Animator.SetInteger("State", (int) m_StateTemp);
        m_State = m_StateTemp;
    }

    /// <summary>
    /// Stops the attack tick, removes this soldier's data from GameManager, removes it from its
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
    /// Ends the throw window opened by BeginThrow. If still in Attack, State is set to 9. The
    /// cancel covers direct calls that come before the scheduled one.
    /// </summary>
    public void OnAttack()
    {
        isAttack = false;
        if (m_State.Equals(SoldierState.Attack)) m_Animator.SetInteger("State", 9);
        CancelInvoke("OnAttack");
    }

    public void OnBeginAttack()
    {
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

    /// <summary>
    /// Each throw pushes OnAttack back to 0.8 s after the latest throw. It faces the enemy, spawns
    /// a muzzle effect that is destroyed after 0.5 s, and hands the enemy and this shooter to the
    /// new bullet's Bullet component.
    /// </summary>
    public void Throw()
    {
        if (Enemy != null)
        {
            CancelInvoke("OnAttack");
            Invoke("OnAttack", 0.8f);
            transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
            var muzzle = GameObjectManager.CreateGameObject("FX-paokou", null);
            muzzle.transform.position = Gun.transform.position;
            Destroy(muzzle, 0.5f);
            var bullet = GameObjectManager.CreateGameObject("fx-huopaoshouzidan", null);
            bullet.transform.position = Gun.transform.position;
            bullet.transform.GetComponent<Bullet>().Attack(Enemy, this);
            StopGun_AS();
            PlayGun_AS();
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
    /// Each tick, while in Attack, a local or AI-run soldier with a living enemy on the other side
    /// sends an Attack message and asks for Attack again. Because the state is unchanged, that
    /// takes SetState's restart branch and replays the attack animation. Leaving Attack makes the
    /// tick cancel itself.
    /// </summary>
    private void SoldierAttackSpeed()
    {
        if (ClearingWindow.Instance != null) return;
        if (m_State.Equals(SoldierState.Attack))
        {
            if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
            {
                if (Enemy && Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp > 0f)
                {
                    NetworkManager.SendMessage(new Dictionary<string, object>
                            {
                                {"actionId", "10165"},
                                {"soldierId", SoldierInfo.UUID},
                                {"state", (int) SoldierState.Attack},
                                {"enemyUid", Enemy.SoldierInfo.UUID}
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

    /// <summary>
    /// 生成士兵头上的特效
    /// </summary>
    public void CreatePS(string psId)
    {
    }

    /// <summary>
    /// 删除粒子特效
    /// </summary>
    public void DestroyPS()
    {
        // Clears PSObj after destroying it, so a second call does nothing.
        if (PSObj != null)
        {
            Destroy(PSObj);
            PSObj = null;
        }
    }

    /// <summary>
    /// 添加BUFF
    /// </summary>
    /// <param name="buffId"></param>
    /// <param name="skillLvId"></param>
    /// <param name="time"></param>
    public override void AddBuff(string buffId, string skillLvId, float time)
    {
        DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
        var buffTable = DataGenerateManager<BuffTableGenerate>.GetData(buffId);

        //士兵是俘虏
        if (BuffType.Captive.Equals((BuffType) buffTable.m_Type))
        {
            // Adding a Captive buff calls GameManager.Captive with this UUID and puts the soldier
            // into Idle. The buff is still recorded below.
            GameManager.Instance.Captive(SoldierInfo.UUID);
            SetState(SoldierState.Idle);
        }

        //判断是否已存在相同BUFF
        if (SoldierBuffs.ContainsKey(buffId))
        {
            // The same buff id only extends the existing item. time is in milliseconds, so 3000
            // adds 3 s. No new UI item or effect is created.
            SoldierBuffs[buffId].AddTime(time / 1000f);
        }
        else
        {
            var soldierBuffItem = Instantiate(Original, BuffContent)
                .GetComponent<SoldierBuffItem>();
            soldierBuffItem.buffId = buffId;
            soldierBuffItem.NameText.text = buffTable.m_Name;
            soldierBuffItem.InitTime(time / 1000f, this, buffTable);
            AddBuffPS(buffTable);
            SoldierBuffs.Add(buffId, soldierBuffItem);
            // m_BuffType is replaced only when it is None or Captive. For example, adding SlowDown
            // while Frozen keeps Frozen.
            if (m_BuffType == BuffType.None || m_BuffType == BuffType.Captive)
            {
                m_BuffType = (BuffType) buffTable.m_Type;
            }
        }

        // Runs for both new and extended buffs, so the current buff type is applied again either
        // way.
        BuffState();
    }

    /// <summary>
    /// 移除BUFF
    /// </summary>
    /// <param name="buffId"></param>
    public override void RemoveBuff(string buffId)
    {
        // Unknown ids are ignored.
        if (SoldierBuffs.ContainsKey(buffId))
        {
            Destroy(SoldierBuffs[buffId].gameObject);
            SoldierBuffs.Remove(buffId);
            var buffData = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
            RemoveBuffPS(buffData);
            // Removing Captive calls GameManager.Captive again and sets Idle. It returns before
            // m_BuffType is recomputed and before BuffState runs.
            if (BuffType.Captive.Equals((BuffType) buffData.m_Type))
            {
                GameManager.Instance.Captive(SoldierInfo.UUID);
                SetState(SoldierState.Idle);
                return;
            }

            // This checks the type in force before the recount, so a soldier that was fleeing
            // heads back to the flag in Run.
            if (m_BuffType.Equals(BuffType.RunAway))
            {
                MoveToFlag();
                SetState(SoldierState.Run);
            }

            //如果BUFF删完 状态类型变为None
            if (SoldierBuffs.Count != 0)
            {
                //自己不用冰冻判断是否有其他可以替代的状态
                foreach (var kv in SoldierBuffs)
                {
                    //替代状态_冰冻类型
                    buffData = DataGenerateManager<BuffTableGenerate>.GetData(kv.Key);
                    if (BuffType.Frozen.Equals((BuffType) buffData.m_Type))
                    {
                        m_BuffType = BuffType.Frozen;
                        break;
                    }

                    m_BuffType = (BuffType) buffData.m_Type;
                }

                // The passes follow the priority Frozen, then Dizziness, then RunAway. When a pass
                // finds none, m_BuffType ends as the type of the last entry enumerated. For
                // example, {SlowDown, DropBlood} gives the type of whichever comes last.
                if (!m_BuffType.Equals(BuffType.Frozen))
                {
                    //自己不用眩晕判断是否有其他可以替代的状态
                    foreach (var kv2 in SoldierBuffs)
                    {
                        //替代状态_眩晕类型
                        buffData = DataGenerateManager<BuffTableGenerate>.GetData(kv2.Key);
                        if (BuffType.Dizziness.Equals((BuffType) buffData.m_Type))
                        {
                            m_BuffType = BuffType.Dizziness;
                            break;
                        }

                        m_BuffType = (BuffType) buffData.m_Type;
                    }

                    if (!m_BuffType.Equals(BuffType.Dizziness))
                    {
                        //自己不用落荒判断是否有其他可以替代的状态
                        foreach (var kv3 in SoldierBuffs)
                        {
                            //替代状态_落荒类型
                            buffData = DataGenerateManager<BuffTableGenerate>.GetData(kv3.Key);
                            if (BuffType.RunAway.Equals((BuffType) buffData.m_Type))
                            {
                                m_BuffType = BuffType.RunAway;
                                break;
                            }

                            m_BuffType = (BuffType) buffData.m_Type;
                        }
                    }
                }
            }
            else
            {
                // With no buffs left, no buff type is in force.
                m_BuffType = BuffType.None;
            }

            BuffState();
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// BUFF状态结算
    /// </summary>
    private void BuffState()
    {
        //如果不是冰冻状态
        if (!m_BuffType.Equals(BuffType.Frozen))
        {
            // Every type except Frozen turns the animator back on. Frozen turns it off, which
            // pauses the animation, and Update also returns early.
            ContinuePlayAnim();
            //如果是眩晕状态
            if (m_BuffType.Equals(BuffType.Dizziness))
            {
                SetState(SoldierState.Dizziness);
            }
            //落荒状态
            else if (m_BuffType.Equals(BuffType.RunAway))
            {
                // The state fields and animator are set directly, not through SetState, so no
                // network message is sent for this Run.
                MoveToHome();
                m_State = SoldierState.Run;
                m_StateTemp = SoldierState.Run;
                m_Animator.SetInteger("State", (int) m_State);
            }
            else
            {
                //恢复动画状态
                RestoreAnimState();
            }
        }
        else
        {
            StopAnim();
        }
    }

    /// <summary>
    /// 恢复动画状态
    /// </summary>
    private void RestoreAnimState()
    {
        switch (m_State)
        {
            //战前待机
            case SoldierState.Idle:
                {
                    if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
                    {
                        transform.eulerAngles = Vector3.up *
                                                GetRotateAngle(FlagManager.Instance.transform.position - transform.position);
                        UploadTransform();
                    }

                    break;
                }
            //挨打
            case SoldierState.Dizziness:
                {
                    // After dizziness the soldier goes Idle if it is within m_RMax of the flag,
                    // otherwise Run. For example, at distance 3 with m_RMax 5 it goes Idle.
                    if ((transform.position - PlayerManager.GetInstance().FlagPos).magnitude < SoldierLvTable.m_RMax)
                        m_State = SoldierState.Idle;
                    else
                        m_State = SoldierState.Run;
                    m_StateTemp = m_State;
                    break;
                }
            //跑
            case SoldierState.Run:
                {
                    break;
                }
        }

        // Always pushes m_State to the animator, including states the switch above leaves alone.
        m_Animator.SetInteger("State", (int) m_State);
    }

    /// <summary>
    /// 添加BUFF效果
    /// </summary>
    /// <param name="buffTable"></param>
    private void AddBuffPS(BuffTableGenerate buffTable)
    {
        // Applies the effect only when BuffPS has no entry for this type. Frozen saves the current
        // texture in OriginalSkin so removal can restore it.
        if (!BuffPS.ContainsKey((BuffType) buffTable.m_Type))
        {
            switch ((BuffType) buffTable.m_Type)
            {
                case BuffType.Captive:
                {
                    break;
                }
                case BuffType.Frozen:
                    OriginalSkin = SoldierRenderer.material.mainTexture;
                    SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
                    break;
                case BuffType.SlowDown:
                    // Each new SlowDown id halves the value again, 1 to 0.5 to 0.25. Removing any
                    // SlowDown sets it straight back to 1.
                    SlowDown /= 2;
                    break;
            }
        }
    }

    /// <summary>
    /// 移除BUFF效果
    /// </summary>
    /// <param name="buffTable"></param>
    private void RemoveBuffPS(BuffTableGenerate buffTable)
    {
        if (BuffPS.ContainsKey((BuffType) buffTable.m_Type))
        {
            Destroy(BuffPS[(BuffType) buffTable.m_Type]);
            BuffPS.Remove((BuffType) buffTable.m_Type);
        }

        // These effects are undone by buff type whether or not BuffPS held an entry. Frozen
        // restores the saved texture and destroys a child found by name; Dizziness does the same
        // with another child.
        switch ((BuffType) buffTable.m_Type)
        {
            case BuffType.Frozen:
                SoldierRenderer.material.mainTexture = OriginalSkin;
                var tansChuang = transform.Find("Skill_Res_12001");
                if (tansChuang != null)
                {
                    Destroy(tansChuang.gameObject);
                }

                break;
            case BuffType.Dizziness:
                var chuizi = transform.Find("Skill_Res_14001");
                if (chuizi != null)
                {
                    Destroy(chuizi.gameObject);
                }

                break;
            case BuffType.DropBlood:
                // Only a DropBlood buff with exactly this m_Name clears every child under HeadTF.
                if (buffTable.m_Name.Equals("嗜咬者"))
                {
                    foreach (Transform item in HeadTF)
                    {
                        Destroy(item.gameObject);
                    }
                }

                break;
            case BuffType.SlowDown:
                SlowDown = 1;
                break;
        }
    }
}
