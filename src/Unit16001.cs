/*
 * Drives one soldier unit in a networked battle. Update runs a per-frame state machine, SetState
 * filters each requested change, and SelfState or OtherState applies it depending on whether this
 * client controls the unit (its own soldier or AI mode). Controlled units send each new state
 * through Fire and, while attacking, resend attack messages on a repeating timer. The public
 * callbacks BeginThrow, Throw and OnAttack toggle isAttack and the PSobj object. Buffs are kept in
 * a dictionary keyed by buff id, and the single m_BuffType chosen from them decides whether the
 * unit is frozen, dizzy, fleeing or back to normal animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit16001 : Unit
{
	[SerializeField]
	private GameObject PSobj;

	private void OnDestroy()
	{
		// Cancels the repeating attack timer started in SelfState.
		CancelInvoke("SoldierAttackSpeed");
	}

	private void Update()
	{
		// No state runs while a ClearingWindow instance exists, before SoldierInfo is set, or
		// while the network is not connected.
		if (ClearingWindow.Instance != null)
		{
			return;
		}
		if (SoldierInfo == null)
		{
			return;
		}
		if (!NetworkDataManager.Instance.networkState.Equals(NetworkState.Connected))
		{
			return;
		}
		_ = SoldierLvTable.m_AttackAngle;
		if ((bool)UIRoot)
		{
			UIRoot.transform.LookAt(Camera.main.transform);
		}
		// HP bar and movement run before the death and Frozen checks, so they still update while
		// the unit is frozen.
		UpdateHPProgress();
		MoveTowards();
		if (m_State.Equals(SoldierState.Death))
		{
			Death();
			return;
		}
		// Frozen skips all state handling, and RunAway replaces the state machine entirely.
		if (!m_BuffType.Equals(BuffType.Frozen))
		{
			if (m_BuffType.Equals(BuffType.RunAway))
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
				break;
			}
		}
	}

	/// <summary>
	/// BeginAttack and EndAttack last one frame: the next Update moves the unit on to Attack or
	/// Idle.
	/// </summary>
	private void BeginAttack()
	{
		SetState(SoldierState.Attack);
	}

	private void EndAttack()
	{
		SetState(SoldierState.Idle);
	}

	private void Dizziness()
	{
	}

	public override void SetState(SoldierState state, Unit other = null)
	{
		// Death skips every other check and sends no network message; it only sets the field and
		// the animator.
		if (state == SoldierState.Death)
		{
			m_State = state;
			m_Animator.SetInteger("State", (int)state);
		}
		else
		{
			// Once HP is at or below zero, Death is applied instead of the requested state.
			if (SoldierInfo.CurHp <= 0f)
			{
				SetState(SoldierState.Death);
				return;
			}
			// Repeating the current state (or asking for None) changes nothing, except for Attack,
			// which sets the animator to 9 and back to Attack so the State value visibly changes.
			if (state == m_State || state == SoldierState.None)
			{
				if (state.Equals(SoldierState.Attack))
				{
					// A passed target only fills an empty Enemy; an existing target is kept.
					if (other != null && Enemy == null)
					{
						Enemy = other;
					}
					if ((bool)Enemy)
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
			// Between BeginThrow and OnAttack, isAttack is true and EndAttack requests are
			// dropped.
			if (isAttack && state.Equals(SoldierState.EndAttack))
			{
				return;
			}
			if (state != SoldierState.Attack)
			{
				PSobj.SetActive(false);
			}
			// Controlled units go through SelfState, which sends network messages; other units
			// only mirror the state locally.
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
		// The attack timer is cancelled for every state but Attack; for Attack it is restarted
		// below.
		if (!state.Equals(SoldierState.Attack))
		{
			CancelInvoke("SoldierAttackSpeed");
		}
		switch (state)
		{
		case SoldierState.Run:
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
			// Attack only acts when GameManager has a target for this unit, and that target
			// replaces Enemy whatever other was passed. The first tick comes after 0.01 s, then
			// repeats at the level table's normal speed when FightBack is set, else at
			// SoldierInfo.AttackSpeed.
			if (GameManager.Instance.IsHaveSoldierUnit(this))
			{
				Enemy = GameManager.Instance.GetSoldierUnit(this);
				base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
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
		}
		// m_StateTemp holds the last state sent, so repeating it sends nothing. BeginAttack is
		// sent after a random delay between 0 and rangeAttack seconds, and m_State keeps its old
		// value until Fire runs.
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

	/// <summary>
	/// Fire reads m_StateTemp when it runs, so a delayed call sends whatever state was recorded
	/// last, not the one it was scheduled for. The enemyUid key is always present.
	/// </summary>
	private void Fire()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{ "actionId", "10165" },
			{ "soldierId", SoldierInfo.UUID },
			{ "state", (int)m_StateTemp }
		};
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
			// Applies the state directly to the animator and m_State with no network message.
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
	/// Removes this soldier's data, detaches it from its enemy's Enemys list, then plays the death
	/// effect.
	/// </summary>
	public void OnDead()
	{
		CancelInvoke("SoldierAttackSpeed");
		GameManager.Instance.RemoveSoldierData(SoldierInfo.UUID, false);
		if ((bool)Enemy && Enemy.Enemys.Contains(this))
		{
			Enemy.Enemys.Remove(this);
		}
		PlayDeathPS();
	}

	public void OnAttack()
	{
		// Runs 0.8 s after Throw; cancelling first keeps a second pending call from running.
		CancelInvoke("OnAttack");
		isAttack = false;
		if (m_State.Equals(SoldierState.Attack))
		{
			// The animator moves off the Attack value only if the unit is still in Attack.
			m_Animator.SetInteger("State", 9);
		}
		PSobj.SetActive(false);
	}

	public void OnBeginAttack()
	{
	}

	public void OnEndAttack()
	{
	}

	public void BeginThrow()
	{
		isAttack = true;
	}

	/// <summary>
	/// Each throw cancels any pending OnAttack and schedules a new one, so quick throws push the
	/// reset back. It turns toward Enemy, shows PSobj, and restarts playback through StopGun_AS
	/// then PlayGun_AS.
	/// </summary>
	public void Throw()
	{
		if (Enemy != null)
		{
			CancelInvoke("OnAttack");
			Invoke("OnAttack", 0.8f);
			base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
			PSobj.SetActive(true);
			StopGun_AS();
			PlayGun_AS();
		}
	}

	/// <summary>
	/// Frozen disables the Animator through this method; ContinuePlayAnim turns it back on for
	/// Death and for any other buff state.
	/// </summary>
	public void StopAnim()
	{
		m_Animator.enabled = false;
	}

	public void ContinuePlayAnim()
	{
		m_Animator.enabled = true;
	}

	private void SoldierAttackSpeed()
	{
		if (ClearingWindow.Instance != null)
		{
			return;
		}
		// The timer cancels itself once the unit leaves Attack.
		if (m_State.Equals(SoldierState.Attack))
		{
			// It fires only for controlled units whose Enemy exists, is on the other side (IsSelf
			// differs) and has HP above zero. SetState then takes the same-state path and replays
			// the attack animation.
			if ((SoldierInfo.IsSelf || GameManager.Instance.IsAI) && (bool)Enemy && Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp > 0f)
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
		else
		{
			CancelInvoke("SoldierAttackSpeed");
		}
	}

	public void CreatePS(string psId)
	{
	}

	/// <summary>
	/// Clearing the reference makes a second call do nothing.
	/// </summary>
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
		DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
		BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
		// Captive calls GameManager.Captive and sets Idle both when added and when removed.
		if (BuffType.Captive.Equals((BuffType)data.m_Type))
		{
			GameManager.Instance.Captive(SoldierInfo.UUID);
			SetState(SoldierState.Idle);
		}
		// A known buff id only gets more time; durations come in milliseconds, so 3000 adds 3 s.
		if (SoldierBuffs.ContainsKey(buffId))
		{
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
			// A new buff only becomes the active type when the current one is None or Captive, so
			// an existing Frozen or Dizziness stays in charge.
			if (m_BuffType == BuffType.None || m_BuffType == BuffType.Captive)
			{
				m_BuffType = (BuffType)data.m_Type;
			}
		}
		BuffState();
	}

	public override void RemoveBuff(string buffId)
	{
		// Unknown ids are ignored.
		if (SoldierBuffs.ContainsKey(buffId))
		{
			UnityEngine.Object.Destroy(SoldierBuffs[buffId].gameObject);
			SoldierBuffs.Remove(buffId);
			BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
			RemoveBuffPS(data);
			// Removing Captive returns early, before m_BuffType is recomputed and before BuffState
			// runs.
			if (BuffType.Captive.Equals((BuffType)data.m_Type))
			{
				GameManager.Instance.Captive(SoldierInfo.UUID);
				SetState(SoldierState.Idle);
				return;
			}
			// Leaving RunAway sends the unit back toward the flag in Run.
			if (m_BuffType.Equals(BuffType.RunAway))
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
				// The active type is chosen by priority: Frozen first, then Dizziness, then
				// RunAway. Otherwise the type of the last enumerated buff is used.
				Dictionary<string, SoldierBuffItem>.Enumerator enumerator = SoldierBuffs.GetEnumerator();
				// Example: if SlowDown and Dizziness remain, the first pass finds no Frozen, and
				// the second stops at Dizziness, which becomes active.
				while (enumerator.MoveNext())
				{
					data = DataGenerateManager<BuffTableGenerate>.GetData(enumerator.Current.Key);
					if (BuffType.Frozen.Equals((BuffType)data.m_Type))
					{
						m_BuffType = BuffType.Frozen;
						break;
					}
					m_BuffType = (BuffType)data.m_Type;
				}
				if (!m_BuffType.Equals(BuffType.Frozen))
				{
					Dictionary<string, SoldierBuffItem>.Enumerator enumerator2 = SoldierBuffs.GetEnumerator();
					while (enumerator2.MoveNext())
					{
						data = DataGenerateManager<BuffTableGenerate>.GetData(enumerator2.Current.Key);
						if (BuffType.Dizziness.Equals((BuffType)data.m_Type))
						{
							m_BuffType = BuffType.Dizziness;
							break;
						}
						m_BuffType = (BuffType)data.m_Type;
					}
					if (!m_BuffType.Equals(BuffType.Dizziness))
					{
						Dictionary<string, SoldierBuffItem>.Enumerator enumerator3 = SoldierBuffs.GetEnumerator();
						while (enumerator3.MoveNext())
						{
							data = DataGenerateManager<BuffTableGenerate>.GetData(enumerator3.Current.Key);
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
	}

	private void BuffState()
	{
		// RunAway sets the fields and animator directly instead of calling SetState, so no network
		// message is sent and the state filter is bypassed.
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
		// Idle turns controlled units back to face the flag. Dizziness becomes Idle when the unit
		// is nearer the flag than m_RMax, else Run; with m_RMax 5, a distance of 3 gives Idle. No
		// message is sent.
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
		// An effect already stored in BuffPS for this type skips all setup.
		if (BuffPS.ContainsKey((BuffType)buffTable.m_Type))
		{
			return;
		}
		switch ((BuffType)buffTable.m_Type)
		{
		case BuffType.Frozen:
			// The current texture is saved so RemoveBuffPS can put it back.
			OriginalSkin = SoldierRenderer.material.mainTexture;
			SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
			break;
		case BuffType.SlowDown:
			// Halves the speed factor: 1 becomes 0.5. Removal resets it to 1 rather than doubling
			// it.
			SlowDown /= 2f;
			break;
		case BuffType.None:
		case BuffType.Captive:
		case BuffType.Dizziness:
		case BuffType.RunAway:
		case BuffType.DropBlood:
			break;
		}
	}

	private void RemoveBuffPS(BuffTableGenerate buffTable)
	{
		// Destroys and drops any BuffPS effect stored for this type before undoing the type's
		// other changes.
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
			if ((bool)ice)
			{
				UnityEngine.Object.Destroy(ice.gameObject);
			}
			break;
		}
		case BuffType.Dizziness:
		{
			Transform dizziness = base.transform.Find("Skill_Res_14001");
			if ((bool)dizziness)
			{
				UnityEngine.Object.Destroy(dizziness.gameObject);
			}
			break;
		}
		case BuffType.DropBlood:
			// Only the DropBlood buff with exactly this name destroys every child of HeadTF.
			if (!buffTable.m_Name.Equals("嗜咬者"))
			{
				break;
			}
			{
				foreach (object item in HeadTF)
				{
					UnityEngine.Object.Destroy(((Transform)item).gameObject);
				}
				break;
			}
		case BuffType.SlowDown:
			SlowDown = 1f;
			break;
		case BuffType.None:
		case BuffType.Captive:
		case BuffType.RunAway:
			break;
		}
	}
}
