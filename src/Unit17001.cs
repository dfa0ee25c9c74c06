/*
 * Runs one unit type's per-frame state machine, keeps its state in step with the server, fires its
 * ranged shot and applies its buffs. Update advances the current SoldierState each frame. It does
 * not when a ClearingWindow exists or the connection is down, and a Frozen or RunAway buff
 * overrides it. SetState sends own and AI-driven units through SelfState, which posts action 10165
 * via Fire before changing the animator; other units go through OtherState. An Attack state
 * repeats through the SoldierAttackSpeed timer. AddBuff and RemoveBuff maintain SoldierBuffs and
 * m_BuffType, and BuffState then turns that type into animation and movement.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Unit17001 : Unit
{
	private void OnDestroy()
	{
		// Stops the repeating attack timer started in SelfState so it cannot tick on a destroyed
		// unit.
		CancelInvoke("SoldierAttackSpeed");
	}

	private void Update()
	{
		// The same guard appears in SoldierAttackSpeed, so both per-frame logic and attack ticks
		// pause while a ClearingWindow exists.
		if (ClearingWindow.Instance != null)
		{
			return;
		}
		if (SoldierInfo == null || !NetworkDataManager.Instance.networkState.Equals(NetworkState.Connected))
		{
			return;
		}
		_ = SoldierLvTable.m_AttackAngle;
		if ((bool)UIRoot)
		{
			UIRoot.transform.LookAt(Camera.main.transform);
		}
		// HP display and movement update every frame before any state or buff check, so they keep
		// running even while the unit is Frozen or dying.
		UpdateHPProgress();
		MoveTowards();
		if (m_State == SoldierState.Death)
		{
			Death();
			return;
		}
		// Frozen halts the state machine entirely and RunAway replaces it with RunAway(), so
		// neither reaches the switch below.
		if (m_BuffType == BuffType.Frozen)
		{
			return;
		}
		if (m_BuffType == BuffType.RunAway)
		{
			RunAway();
			return;
		}
		switch (m_State)
		{
		default:
			return;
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
		if (state == SoldierState.Death)
		{
			m_State = state;
			// Death bypasses the HP check and SelfState, so it is applied locally and is not sent
			// to the server here.
			m_Animator.SetInteger("State", (int)state);
			return;
		}
		// At zero HP the unit is switched to Death instead of the requested state.
		if (SoldierInfo.CurHp <= 0f)
		{
			SetState(SoldierState.Death);
			return;
		}
		// Asking for the current state again, or for None, does nothing unless it is Attack. A
		// repeated Attack restarts the attack animation.
		if (state == m_State || state == SoldierState.None)
		{
			if (!state.Equals(SoldierState.Attack))
			{
				return;
			}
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
		else
		{
			// isAttack is set by BeginThrow and cleared by OnAttack, so EndAttack requests are
			// dropped while a throw is in progress.
			if (isAttack && state.Equals(SoldierState.EndAttack))
			{
				return;
			}
			// Own units and every unit in AI mode are driven locally and report to the server; the
			// rest only mirror states.
			if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
			{
				SelfState(state, other);
			}
			else
			{
				OtherState(state, other);
			}
		}
	}

	private void SelfState(SoldierState state, Unit other = null)
	{
		switch (state)
		{
		case SoldierState.Run:
			// Run and Idle only move or re-face the unit when soldierNearState is None.
			if (soldierNearState.Equals(SoldierNearState.None))
			{
				MoveToFlag();
			}
			break;
		case SoldierState.Idle:
			if (soldierNearState.Equals(SoldierNearState.None))
			{
				base.transform.eulerAngles = Vector3.up * GetRotateAngle(FlagManager.Instance.transform.position - base.transform.position);
				UploadTransform();
			}
			break;
		case SoldierState.Attack:
			if (GameManager.Instance.IsHaveSoldierUnit(this))
			{
				// The enemy comes from GameManager; the other argument is not used in SelfState.
				Enemy = GameManager.Instance.GetSoldierUnit(this);
				base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
				UploadTransform();
				// The old timer is cancelled first so only one attack timer runs. The first tick
				// comes after 0.01s, then every interval: with AttackSpeed 1.5 the ticks fall at
				// 0.01, 1.51, 3.01 seconds.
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
		}
		// A state equal to m_StateTemp is not sent again. m_State changes only inside Fire, so
		// during the random BeginAttack delay of 0 to rangeAttack seconds, m_State still holds the
		// previous state.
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
		// Fire reads m_StateTemp when it runs, so a delayed call sends the latest requested state.
		// enemyUid is an empty string when there is no enemy.
		Dictionary<string, object> dictionary = new Dictionary<string, object> { { "actionId", "10165" }, { "soldierId", SoldierInfo.UUID }, { "state", (int)m_StateTemp } };
		if ((bool)Enemy)
		{
			dictionary.Add("enemyUid", Enemy.SoldierInfo.UUID);
		}
		else
		{
			dictionary.Add("enemyUid", "");
		}
		NetworkManager.SendMessage(dictionary);
		m_Animator.SetInteger("State", (int)m_StateTemp);
		m_State = m_StateTemp;
	}

	private void OtherState(SoldierState state, Unit other = null)
	{
		switch (state)
		{
		case SoldierState.Attack:
			// An Attack without a target is ignored completely, including the animator update.
			if (other == null)
			{
				return;
			}
			Enemy = other;
			break;
		case SoldierState.Death:
			ContinuePlayAnim();
			break;
		}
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
			// Mirrored units take the state straight into the animator and m_State without any
			// message.
			m_Animator.SetInteger("State", (int)state);
			m_State = state;
		}
	}

	private void OtherFire()
	{
		m_Animator.SetInteger("State", (int)m_StateTemp);
		m_State = m_StateTemp;
	}

	/// <summary>
	/// The unit is removed with isLife false and taken out of its enemy's Enemys list before the
	/// death effect plays.
	/// </summary>
	public void OnDead()
	{
		CancelInvoke("SoldierAttackSpeed");
		GameManager.Instance.RemoveSoldierData(SoldierInfo.UUID, isLife: false);
		if ((bool)Enemy && Enemy.Enemys.Contains(this))
		{
			Enemy.Enemys.Remove(this);
		}
		PlayDeathPS();
	}

	/// <summary>
	/// OnAttack ends a throw. Throw schedules it 0.8s later, and the cancel clears any pending copy
	/// when it is called some other way.
	/// </summary>
	public void OnAttack()
	{
		isAttack = false;
		if (m_State.Equals(SoldierState.Attack))
		{
			m_Animator.SetInteger("State", 9);
		}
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

	public void Throw()
	{
		// Each throw pushes OnAttack back to 0.8s after the latest shot. The unit turns to face
		// the enemy, spawns a projectile at Gun and hands it the enemy and this unit.
		if (Enemy != null)
		{
			CancelInvoke("OnAttack");
			Invoke("OnAttack", 0.8f);
			base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
			GameObject bullet = GameObjectManager.CreateGameObject("fx-guangpao-dandao");
			bullet.transform.position = Gun.transform.position;
			bullet.transform.GetComponent<Weapon_17001>().Attack(Enemy, this);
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
	/// Each tick re-sends the attack and calls SetState(Attack). Because the state already equals
	/// m_State, SetState replays the attack animation instead of going through SelfState. The
	/// attack is only sent while the enemy is on the other side and alive.
	/// </summary>
	private void SoldierAttackSpeed()
	{
		if (ClearingWindow.Instance != null)
		{
			return;
		}
		if (m_State.Equals(SoldierState.Attack))
		{
			if ((SoldierInfo.IsSelf || GameManager.Instance.IsAI) && (bool)Enemy && Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp > 0f)
			{
				NetworkManager.SendMessage(new Dictionary<string, object>
				{
					{ "actionId", "10165" },
					{ "soldierId", SoldierInfo.UUID },
					{ "state", (int)SoldierState.Attack },
					{ "enemyUid", Enemy.SoldierInfo.UUID }
				});
				SetState(SoldierState.Attack);
			}
		}
		else
		{
			// Outside Attack the timer cancels itself, so leaving Attack by any path ends the
			// repetition.
			CancelInvoke("SoldierAttackSpeed");
		}
	}

	public void CreatePS(string psId)
	{
	}

	public void DestroyPS()
	{
		if (PSObj != null)
		{
			UnityEngine.Object.Destroy(PSObj);
			PSObj = null;
		}
	}

	public override void AddBuff(string buffId, string skillLvId, float time)
	{
		// The returned skill level data is not used.
		DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
		BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
		if (BuffType.Captive.Equals((BuffType)data.m_Type))
		{
			GameManager.Instance.Captive(SoldierInfo.UUID);
			SetState(SoldierState.Idle);
		}
		if (SoldierBuffs.ContainsKey(buffId))
		{
			// Buff time is in milliseconds: 3000 adds 3 seconds to the existing item. A repeated
			// buff does not change m_BuffType.
			SoldierBuffs[buffId].AddTime(time / 1000f);
		}
		else
		{
			SoldierBuffItem component = UnityEngine.Object.Instantiate(Original, BuffContent).GetComponent<SoldierBuffItem>();
			component.buffId = buffId;
			component.NameText.text = data.m_Name;
			component.InitTime(time / 1000f, this, data);
			AddBuffPS(data);
			SoldierBuffs.Add(buffId, component);
			// A new buff only takes over m_BuffType from None or Captive, so an earlier active
			// type keeps priority on add.
			if (m_BuffType == BuffType.None || m_BuffType == BuffType.Captive)
			{
				m_BuffType = (BuffType)data.m_Type;
			}
		}
		BuffState();
	}

	public override void RemoveBuff(string buffId)
	{
		if (!SoldierBuffs.ContainsKey(buffId))
		{
			return;
		}
		// Removing a Captive buff returns early, skipping the m_BuffType recompute and BuffState.
		UnityEngine.Object.Destroy(SoldierBuffs[buffId].gameObject);
		SoldierBuffs.Remove(buffId);
		BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
		RemoveBuffPS(data);
		if (BuffType.Captive.Equals((BuffType)data.m_Type))
		{
			GameManager.Instance.Captive(SoldierInfo.UUID);
			SetState(SoldierState.Idle);
			return;
		}
		// Reads m_BuffType before it is recomputed, so removing any buff while RunAway is active
		// sends the unit back toward the flag.
		if (m_BuffType.Equals(BuffType.RunAway))
		{
			MoveToFlag();
			SetState(SoldierState.Run);
		}
		if (SoldierBuffs.Count <= 0)
		{
			m_BuffType = BuffType.None;
		}
		else
		{
			// Recomputes the type with priority Frozen, then Dizziness, then RunAway. With none of
			// these present, the type of the last enumerated buff is used: buffs SlowDown and
			// Dizziness give Dizziness.
			foreach (KeyValuePair<string, SoldierBuffItem> soldierBuff in SoldierBuffs)
			{
				data = DataGenerateManager<BuffTableGenerate>.GetData(soldierBuff.Key);
				if (BuffType.Frozen.Equals((BuffType)data.m_Type))
				{
					m_BuffType = BuffType.Frozen;
					break;
				}
				m_BuffType = (BuffType)data.m_Type;
			}
			if (!m_BuffType.Equals(BuffType.Frozen))
			{
				foreach (KeyValuePair<string, SoldierBuffItem> soldierBuff2 in SoldierBuffs)
				{
					data = DataGenerateManager<BuffTableGenerate>.GetData(soldierBuff2.Key);
					if (BuffType.Dizziness.Equals((BuffType)data.m_Type))
					{
						m_BuffType = BuffType.Dizziness;
						break;
					}
					m_BuffType = (BuffType)data.m_Type;
				}
				if (!m_BuffType.Equals(BuffType.Dizziness))
				{
					foreach (KeyValuePair<string, SoldierBuffItem> soldierBuff3 in SoldierBuffs)
					{
						data = DataGenerateManager<BuffTableGenerate>.GetData(soldierBuff3.Key);
						if (BuffType.RunAway.Equals((BuffType)data.m_Type))
						{
							m_BuffType = BuffType.RunAway;
							break;
						}
						m_BuffType = (BuffType)data.m_Type;
					}
				}
			}
		}
		BuffState();
	}

	private void BuffState()
	{
		// Frozen stops the animator. Any other type re-enables it first, so a thaw resumes
		// animation.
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
				// RunAway sets the state and animator directly, without SetState, so no state
				// message is sent.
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
		switch (m_State)
		{
		case SoldierState.Idle:
			if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
			{
				base.transform.eulerAngles = Vector3.up * GetRotateAngle(FlagManager.Instance.transform.position - base.transform.position);
				UploadTransform();
			}
			break;
		case SoldierState.Dizziness:
			// After dizziness the unit idles if it is within m_RMax of the flag, and otherwise
			// runs: with m_RMax 5 and distance 3 it returns to Idle.
			if ((base.transform.position - PlayerManager.GetInstance().FlagPos).magnitude < SoldierLvTable.m_RMax)
			{
				m_State = SoldierState.Idle;
			}
			else
			{
				m_State = SoldierState.Run;
			}
			m_StateTemp = m_State;
			break;
		}
		m_Animator.SetInteger("State", (int)m_State);
	}

	private void AddBuffPS(BuffTableGenerate buffTable)
	{
		if (BuffPS.ContainsKey((BuffType)buffTable.m_Type))
		{
			return;
		}
		switch ((BuffType)buffTable.m_Type)
		{
		case BuffType.Frozen:
			// The original texture is saved so RemoveBuffPS can restore it when the freeze ends.
			OriginalSkin = SoldierRenderer.material.mainTexture;
			SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
			break;
		case BuffType.SlowDown:
			// Each slowdown added halves SlowDown, so 1 becomes 0.5 and then 0.25.
			SlowDown /= 2f;
			break;
		}
	}

	private void RemoveBuffPS(BuffTableGenerate buffTable)
	{
		if (BuffPS.ContainsKey((BuffType)buffTable.m_Type))
		{
			UnityEngine.Object.Destroy(BuffPS[(BuffType)buffTable.m_Type]);
			BuffPS.Remove((BuffType)buffTable.m_Type);
		}
		switch ((BuffType)buffTable.m_Type)
		{
		case BuffType.Frozen:
		{
			SoldierRenderer.material.mainTexture = OriginalSkin;
			Transform ice = base.transform.Find("Skill_Res_12001");
			if (ice != null)
			{
				UnityEngine.Object.Destroy(ice.gameObject);
			}
			break;
		}
		case BuffType.Dizziness:
		{
			Transform dizziness = base.transform.Find("Skill_Res_14001");
			if (dizziness != null)
			{
				UnityEngine.Object.Destroy(dizziness.gameObject);
			}
			break;
		}
		case BuffType.DropBlood:
			// Only the buff with this exact name clears the children of HeadTF; other DropBlood
			// buffs do nothing here.
			if (!buffTable.m_Name.Equals("嗜咬者"))
			{
				break;
			}
			{
				foreach (Transform item in HeadTF)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
				break;
			}
		case BuffType.SlowDown:
			// Resets to 1 no matter how many halvings were applied.
			SlowDown = 1f;
			break;
		}
	}
}
