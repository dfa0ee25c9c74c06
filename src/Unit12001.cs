/*
 * Runs one soldier unit's per-frame state machine, its throw effects and its buffs. Update
 * dispatches on m_State unless ClearingWindow.Instance exists, the network is not connected, or a
 * Frozen or RunAway buff takes over. SetState is the entry point for state changes. Locally owned
 * units go through SelfState, which starts the repeating SoldierAttackSpeed timer and sends state
 * messages through Fire. Other units go through OtherState and only update the animator.
 * BeginThrow, Throw and OnAttack turn the shared effect lists on and off, and buff changes
 * recompute m_BuffType, which BuffState turns into animator and state changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit12001 : Unit
{
	/// <summary>
	/// Effect objects for a throw. BeginThrow shows them; OnAttack, or any SetState to a non-Attack
	/// state, hides them again.
	/// </summary>
	[SerializeField]
	private List<GameObject> PSs = new List<GameObject>();
	[SerializeField]
	private List<ParticleSystem> Dankes = new List<ParticleSystem>();
	[SerializeField]
	private GameObject EnemyHit;

	/// <summary>
	/// Cancels the repeating attack timer that SelfState starts.
	/// </summary>
	private void OnDestroy()
	{
		CancelInvoke("SoldierAttackSpeed");
	}

	private void Update()
	{
		// Nothing runs while ClearingWindow.Instance exists or the network is not connected, so
		// the unit holds still at those times.
		if (ClearingWindow.Instance != null)
		{
			return;
		}
		if (SoldierInfo == null || !NetworkDataManager.Instance.networkState.Equals(NetworkState.Connected))
		{
			return;
		}
		if ((bool)UIRoot)
		{
			UIRoot.transform.LookAt(Camera.main.transform);
		}
		UpdateHPProgress();
		MoveTowards();
		// Death is checked before the buff checks, so a frozen or fleeing unit still runs its
		// death logic.
		if (m_State == SoldierState.Death)
		{
			Death();
		}
		else
		{
			// Frozen skips the state machine entirely, and RunAway replaces it with RunAway on
			// every frame.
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
			case SoldierState.None:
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
		// Death goes straight to m_State and the animator, bypassing the same-state check and the
		// ownership routing.
		if (state == SoldierState.Death)
		{
			m_State = state;
			m_Animator.SetInteger("State", (int)state);
			return;
		}
		// Any other request on a unit with no HP left becomes Death. For example, SetState(Run) at
		// CurHp 0 turns into SetState(Death).
		if (SoldierInfo.CurHp <= 0f)
		{
			SetState(SoldierState.Death);
			return;
		}
		// Repeating the current state, or requesting None, is ignored, with one exception. A
		// repeated Attack with an enemy sets the animator to 9 first if it already holds Attack,
		// so that Attack is written again after a different value.
		if (state == m_State || state == SoldierState.None)
		{
			if (state.Equals(SoldierState.Attack))
			{
				// An incoming target is only adopted when no enemy is set yet.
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
		// While isAttack is set (from BeginThrow until OnAttack), EndAttack requests are dropped
		// so the throw is not cut short.
		if (isAttack && state.Equals(SoldierState.EndAttack))
		{
			return;
		}
		// Leaving Attack hides the throw effects, the same cleanup OnAttack does.
		if (state != SoldierState.Attack)
		{
			foreach (ParticleSystem danke in Dankes)
			{
				ParticleSystem.EmissionModule emission = danke.emission;
				emission.enabled = false;
			}
			foreach (GameObject pS in PSs)
			{
				pS.SetActive(false);
			}
			EnemyHit.SetActive(false);
		}
		// Units marked IsSelf, or every unit in AI games, decide and broadcast their state; all
		// others only mirror it.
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
		// Any state other than Attack stops the repeating attack timer.
		if (!state.Equals(SoldierState.Attack))
		{
			CancelInvoke("SoldierAttackSpeed");
		}
		switch (state)
		{
		case SoldierState.Run:
			// Run and Idle only move or turn the unit when soldierNearState is None.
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
			// Attack needs a target from GameManager. Without one no timer starts, but the state
			// is still committed below.
			if (GameManager.Instance.IsHaveSoldierUnit(this))
			{
				Enemy = GameManager.Instance.GetSoldierUnit(this);
				base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
				UploadTransform();
				if (IsInvoking("SoldierAttackSpeed"))
				{
					CancelInvoke("SoldierAttackSpeed");
				}
				// FightBack uses the level table's normal attack speed as the repeat interval
				// instead of the soldier's own AttackSpeed. The first tick comes after 0.01
				// seconds.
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
		case SoldierState.BeginAttack:
		case SoldierState.EndAttack:
		case SoldierState.Roll:
		case SoldierState.Dizziness:
			break;
		}
		// m_StateTemp holds the pending state, and only a change calls Fire, so repeated requests
		// send no duplicate message. BeginAttack waits a random delay between 0 and rangeAttack
		// first; for example, rangeAttack 2 gives up to 2 seconds. m_State keeps its old value
		// until Fire runs.
		if (m_StateTemp != state)
		{
			m_StateTemp = state;
			if (state.Equals(SoldierState.BeginAttack))
			{
				Invoke("Fire", UnityEngine.Random.Range(0f, base.rangeAttack));
			}
			else
			{
				Fire();
			}
		}
	}

	/// <summary>
	/// Sends the pending state with the enemy's UUID, or an empty one when there is no enemy, then
	/// commits m_StateTemp to the animator and to m_State. m_StateTemp is read when Fire runs, so a
	/// delayed call sends whatever is pending at that moment.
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
			// Other units accept Attack only when a target is given; without one the request is
			// dropped.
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
					Invoke("OtherFire", UnityEngine.Random.Range(0f, base.rangeAttack));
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

	private void OtherFire()
	{
		m_Animator.SetInteger("State", (int)m_StateTemp);
		m_State = m_StateTemp;
	}

	/// <summary>
	/// Removing this unit from Enemy.Enemys stops the target from keeping it as an attacker after
	/// death.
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
	/// Ends one throw. Clearing isAttack lets SetState accept EndAttack requests again, and an
	/// ongoing Attack sets the animator to 9, the same value SetState writes before re-entering
	/// Attack.
	/// </summary>
	public void OnAttack()
	{
		CancelInvoke("OnAttack");
		isAttack = false;
		if (m_State.Equals(SoldierState.Attack))
		{
			m_Animator.SetInteger("State", 9);
		}
		foreach (ParticleSystem danke in Dankes)
		{
			ParticleSystem.EmissionModule emission = danke.emission;
			emission.enabled = false;
		}
		foreach (GameObject pS in PSs)
		{
			pS.SetActive(false);
		}
		EnemyHit.SetActive(false);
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
	/// Effects only appear when the enemy is alive, and EnemyHit is moved to the enemy's HitPos.
	/// The gun sound restarts in either case.
	/// </summary>
	public void BeginThrow()
	{
		isAttack = true;
		if (Enemy != null && Enemy.SoldierInfo.CurHp > 0f)
		{
			foreach (ParticleSystem danke in Dankes)
			{
				ParticleSystem.EmissionModule emission = danke.emission;
				emission.enabled = true;
			}
			foreach (GameObject pS in PSs)
			{
				pS.SetActive(true);
			}
			EnemyHit.transform.position = Enemy.HitPos.transform.position;
			EnemyHit.SetActive(true);
		}
		StopGun_AS();
		PlayGun_AS();
	}

	public void Throw()
	{
		if (Enemy != null)
		{
			// Each Throw reschedules OnAttack 0.8 seconds ahead, so back-to-back throws push the
			// cleanup later instead of stacking it.
			CancelInvoke("OnAttack");
			Invoke("OnAttack", 0.8f);
			base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
			// Only the owning side reports the hit, and only against a living unit of the other
			// side. skillid is 1 when FightBack is set and 0 otherwise.
			if ((SoldierInfo.IsSelf || GameManager.Instance.IsAI) && (bool)Enemy && Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp > 0f)
			{
				List<string> list = new List<string>();
				if (!list.Contains(Enemy.SoldierInfo.UUID))
				{
					list.Add(Enemy.SoldierInfo.UUID);
				}
				NetworkManager.SendMessage(new Dictionary<string, object>
				{
					{ "actionId", "10061" },
					{ "objUid", SoldierInfo.UUID },
					{ "targetUid", list },
					{ "playerId", SoldierInfo.PlayerId },
					{ "skillid", Convert.ToInt32(FightBack) }
				});
				list.Clear();
				list = null;
			}
		}
	}

	public void StopAnim()
	{
		if (m_Animator.enabled)
		{
			m_Animator.enabled = false;
		}
	}

	public void ContinuePlayAnim()
	{
		if (!m_Animator.enabled)
		{
			m_Animator.enabled = true;
		}
	}

	/// <summary>
	/// On each tick in Attack, the owning side sends Attack again and calls SetState(Attack). That
	/// takes the same-state branch and restarts the attack animation. Once m_State leaves Attack,
	/// the timer cancels itself.
	/// </summary>
	private void SoldierAttackSpeed()
	{
		if (ClearingWindow.Instance != null)
		{
			return;
		}
		if (m_State.Equals(SoldierState.Attack))
		{
			if ((SoldierInfo.IsSelf || GameManager.Instance.IsAI) && ((bool)Enemy && Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp > 0f))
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

	public void DestroyPS()
	{
		if (PSObj != null)
		{
			UnityEngine.Object.Destroy(PSObj);
			PSObj = null;
		}
	}

	/// <summary>
	/// Buff times arrive in milliseconds and are divided by 1000, so 3000 becomes 3 seconds. A
	/// repeated buffId extends the existing item, and its effects are not applied again.
	/// </summary>
	public override void AddBuff(string buffId, string skillLvId, float time)
	{
		DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
		BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
		if (BuffType.Captive.Equals((BuffType)data.m_Type))
		{
			// Captive calls GameManager.Captive and resets the unit to Idle, both when the buff is
			// added and when it is removed.
			GameManager.Instance.Captive(SoldierInfo.UUID);
			SetState(SoldierState.Idle);
		}
		if (SoldierBuffs.ContainsKey(buffId))
		{
			SoldierBuffs[buffId].AddTime(time / 1000f);
		}
		else
		{
			SoldierBuffItem soldierBuffItem = UnityEngine.Object.Instantiate(Original, BuffContent).GetComponent<SoldierBuffItem>();
			soldierBuffItem.buffId = buffId;
			soldierBuffItem.NameText.text = data.m_Name;
			soldierBuffItem.InitTime(time / 1000f, this, data);
			AddBuffPS(data);
			SoldierBuffs.Add(buffId, soldierBuffItem);
			// A newer buff only takes the active type when the current one is None or Captive, so
			// an active Frozen, Dizziness or RunAway is not replaced.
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
		// The buff's UI item is destroyed before the active type is recomputed.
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
		// When a fleeing unit loses a buff, it is first sent back toward the flag. BuffState below
		// may override this if another RunAway buff remains.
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
			// The active type is picked by priority: Frozen, then Dizziness, then RunAway. When
			// none match, the last buff type seen is used.
			foreach (KeyValuePair<string, SoldierBuffItem> soldierBuff in SoldierBuffs)
			{
				// Example with buffs in the order SlowDown, Dizziness: this pass ends on Dizziness
				// as the last type seen, and the next pass finds Dizziness and stops there.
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
						// Example with RunAway, SlowDown: this pass hits RunAway first and breaks,
						// so RunAway stays active.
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
		// Frozen stops the animator. Any other type restarts it and then picks Dizziness, RunAway
		// or a restored state.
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
				// RunAway sets m_State and m_StateTemp directly instead of calling SetState, so no
				// state message is sent and no ownership check runs.
				m_State = (m_StateTemp = SoldierState.Run);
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
			// Leaving Dizziness picks Idle within m_RMax of the flag, and Run otherwise.
			// m_StateTemp is synced so that a later SetState sees no pending change.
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
		// Effects are skipped when BuffPS already holds this type. Frozen saves the current
		// texture before swapping in the ice texture. SlowDown halves the factor, for example from
		// 1 to 0.5.
		if (BuffPS.ContainsKey((BuffType)buffTable.m_Type))
		{
			return;
		}
		switch ((BuffType)buffTable.m_Type)
		{
		case BuffType.Frozen:
			OriginalSkin = SoldierRenderer.material.mainTexture;
			SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
			break;
		case BuffType.SlowDown:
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
		{
			// Only a DropBlood buff with exactly this name destroys the children of HeadTF.
			if (!buffTable.m_Name.Equals("嗜咬者"))
			{
				break;
			}
			foreach (Transform item in HeadTF)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
			break;
		}
		case BuffType.SlowDown:
			// Removing SlowDown resets the factor to 1 rather than doubling it back.
			SlowDown = 1f;
			break;
		case BuffType.None:
		case BuffType.Captive:
		case BuffType.RunAway:
			break;
		}
	}
}
