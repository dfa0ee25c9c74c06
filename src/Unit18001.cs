/*
 * A networked soldier unit advanced each frame by a state machine, with all transitions going
 * through SetState. For units this client owns, and for every unit in AI games, SelfState picks a
 * target and starts a repeating attack timer. It then reports the pending state to the server in
 * Fire before updating the animator; remote units take the state directly. Animation callbacks
 * (BeginThrow, Throw, Throw2, OnAttack, OnDead) launch projectiles from two gun objects and
 * restore them. Buffs kept in SoldierBuffs decide m_BuffType, which can freeze the animator, force
 * Dizziness or send the unit fleeing home.
 */
using System.Collections.Generic;
using UnityEngine;

public class Unit18001 : Unit
{
	/// <summary>
	/// Second weapon object: hidden while its projectile from Throw2 is out, and shown again by
	/// OnAttack or BeginThrow.
	/// </summary>
	[SerializeField]
	protected GameObject Gun2;

	private void Start()
	{
		Gun2.layer = 0;
		Gun.layer = 0;
	}

	private void OnDestroy()
	{
		// Stops the repeating attack timer that SelfState starts.
		CancelInvoke("SoldierAttackSpeed");
	}

	private void Update()
	{
		// Nothing advances while a ClearingWindow is open, before SoldierInfo is set, or while the
		// network is not Connected.
		if (ClearingWindow.Instance != null || SoldierInfo == null || !NetworkDataManager.Instance.networkState.Equals(NetworkState.Connected))
		{
			return;
		}
		_ = SoldierLvTable.m_AttackAngle;
		if ((bool)UIRoot)
		{
			UIRoot.transform.LookAt(Camera.main.transform);
		}
		// HP bar and movement update before any buff check, so they still run for frozen or
		// fleeing units.
		UpdateHPProgress();
		MoveTowards();
		// Death is handled ahead of the buff checks, so a frozen unit still runs its death logic.
		if (m_State == SoldierState.Death)
		{
			Death();
			return;
		}
		// Frozen skips every state handler, and RunAway replaces them with RunAway() each frame.
		if (m_BuffType != BuffType.Frozen)
		{
			if (m_BuffType == BuffType.RunAway)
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
		// BeginAttack and EndAttack last one frame here: the next Update moves the unit on to
		// Attack or Idle.
		SetState(SoldierState.Attack);
	}

	private void EndAttack()
	{
		SetState(SoldierState.Idle);
	}

	private void Dizziness()
	{
	}

	/// <summary>
	/// Death bypasses every other rule and sends nothing to the server. Asking again for the
	/// current state, or for None, has an effect only for Attack, where a missing Enemy may be
	/// filled from other and the animator is set back to Attack.
	/// </summary>
	public override void SetState(SoldierState state, Unit other = null)
	{
		if (state == SoldierState.Death)
		{
			m_State = state;
			m_Animator.SetInteger("State", (int)state);
			return;
		}
		// A soldier at zero or negative HP is forced into Death instead of the requested state.
		if (SoldierInfo.CurHp <= 0f)
		{
			SetState(SoldierState.Death);
			return;
		}
		if (state == m_State || state == SoldierState.None)
		{
			if (state.Equals(SoldierState.Attack))
			{
				// An incoming target is taken only when none is held, so an existing Enemy is
				// kept.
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
		}
		else if (!isAttack || !state.Equals(SoldierState.EndAttack))
		{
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
		// Leaving for any state other than Attack stops the repeating attack timer.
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
				// Idle turns the unit's yaw toward the flag before calling UploadTransform.
				base.transform.eulerAngles = Vector3.up * GetRotateAngle(FlagManager.Instance.transform.position - base.transform.position);
				UploadTransform();
			}
			break;
		case SoldierState.Attack:
			// Attack goes ahead only when GameManager has a soldier for this unit, and that
			// soldier replaces any Enemy passed in.
			if (GameManager.Instance.IsHaveSoldierUnit(this))
			{
				Enemy = GameManager.Instance.GetSoldierUnit(this);
				base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
				UploadTransform();
				if (IsInvoking("SoldierAttackSpeed"))
				{
					CancelInvoke("SoldierAttackSpeed");
				}
				// The timer first fires after 0.01 s and then once per interval. With AttackSpeed
				// 1.5 it fires at 0.01 s, 1.51 s, 3.01 s and so on. FightBack uses the table's
				// normal speed instead.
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
		// m_StateTemp holds the pending state, and only a change triggers Fire. BeginAttack delays
		// Fire by a random time in [0, rangeAttack], which staggers attack starts across units.
		if (m_StateTemp != state)
		{
			m_StateTemp = state;
			if (state.Equals(SoldierState.BeginAttack))
			{
				Invoke("Fire", Random.Range(0f, rangeAttack));
			}
			else
			{
				Fire();
			}
		}
	}

	/// <summary>
	/// Sends action 10165 with this soldier's UUID, the pending state and the target's UUID, or a
	/// blank enemyUid when there is no target. Only after that do the animator and m_State change,
	/// so for owned units m_State lags behind the request until Fire runs.
	/// </summary>
	private void Fire()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{
				"actionId",
				"10165"
			},
			{
				"soldierId",
				SoldierInfo.UUID
			},
			{
				"state",
				(int)m_StateTemp
			}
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
			// Attack without a target is ignored completely: the method returns before any state
			// or animator change.
			if (!(other == null))
			{
				Enemy = other;
				break;
			}
			return;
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
					Invoke("OtherFire", Random.Range(0f, rangeAttack));
				}
				else
				{
					OtherFire();
				}
			}
		}
		else
		{
			// Remote units mirror the requested state at once, with no message and no delay.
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
	/// Stops the attack timer, removes the soldier's data as not alive and takes this unit out of
	/// its target's Enemys list before the death effect.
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

	public void OnAttack()
	{
		// Cancelling the pending call keeps the 0.8 s call scheduled by Throw from running again
		// after a direct call.
		CancelInvoke("OnAttack");
		// Clearing isAttack lets SetState accept EndAttack again.
		isAttack = false;
		if (m_State.Equals(SoldierState.Attack))
		{
			m_Animator.SetInteger("State", 9);
		}
		Gun.SetActive(true);
		Gun2.SetActive(true);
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
		// Set here and cleared in OnAttack. While it is true, SetState ignores EndAttack.
		isAttack = true;
		Gun.SetActive(true);
		Gun2.SetActive(true);
	}

	public void Throw()
	{
		if (Enemy != null)
		{
			// Restarting the 0.8 s timer makes each throw schedule exactly one OnAttack, which
			// re-shows both guns.
			CancelInvoke("OnAttack");
			Invoke("OnAttack", 0.8f);
			base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
			Gun.SetActive(false);
			// The projectile starts at the hidden gun's position and receives the target and this
			// unit as its source.
			GameObject bullet = GameObjectManager.CreateGameObject("fx-18001");
			bullet.transform.position = Gun.transform.position;
			bullet.transform.GetComponent<Weapon_18001>().Attack(Enemy, this);
			StopGun_AS();
			PlayGun_AS();
		}
	}

	/// <summary>
	/// Same as Throw for Gun2 and the fx-18002 effect, but it schedules no OnAttack. Gun2 comes
	/// back through the call scheduled by Throw, or through BeginThrow.
	/// </summary>
	public void Throw2()
	{
		if (Enemy != null)
		{
			base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
			Gun2.SetActive(false);
			GameObject bullet = GameObjectManager.CreateGameObject("fx-18002");
			bullet.transform.position = Gun2.transform.position;
			bullet.transform.GetComponent<Weapon_18001>().Attack(Enemy, this);
		}
	}

	public void StopAnim()
	{
		// A disabled Animator holds the current pose, and BuffState uses this for Frozen.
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
		if (m_State.Equals(SoldierState.Attack))
		{
			// Each tick sends Attack again only for owned or AI units whose target is on the other
			// side (IsSelf differs) and still has HP. SetState then takes the same-state branch
			// and sets the animator back to Attack.
			if ((SoldierInfo.IsSelf || GameManager.Instance.IsAI) && (bool)Enemy && Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp > 0f)
			{
				NetworkManager.SendMessage(new Dictionary<string, object>
				{
					{
						"actionId",
						"10165"
					},
					{
						"soldierId",
						SoldierInfo.UUID
					},
					{
						"state",
						(int)SoldierState.Attack
					},
					{
						"enemyUid",
						Enemy.SoldierInfo.UUID
					}
				});
				SetState(SoldierState.Attack, Enemy);
			}
		}
		else
		{
			// The timer cancels itself once the unit has left Attack, covering state changes that
			// skipped SelfState.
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
		DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
		BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
		// Captive notifies GameManager and idles the unit. The buff is also stored like any other.
		if (BuffType.Captive.Equals((BuffType)data.m_Type))
		{
			GameManager.Instance.Captive(SoldierInfo.UUID);
			SetState(SoldierState.Idle);
		}
		if (SoldierBuffs.ContainsKey(buffId))
		{
			// A repeated buffId only extends the existing timer. Times arrive in milliseconds:
			// 3000 becomes 3 s.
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
			// A new buff's type takes over only when the current type is None or Captive.
			// Otherwise the earlier type stays until RemoveBuff recomputes it.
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
		if (!SoldierBuffs.ContainsKey(buffId))
		{
			return;
		}
		UnityEngine.Object.Destroy(SoldierBuffs[buffId].gameObject);
		SoldierBuffs.Remove(buffId);
		BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
		RemoveBuffPS(data);
		if (BuffType.Captive.Equals((BuffType)data.m_Type))
		{
			GameManager.Instance.Captive(SoldierInfo.UUID);
			SetState(SoldierState.Idle);
			// Removing Captive returns before m_BuffType is recomputed.
			return;
		}
		if (m_BuffType.Equals(BuffType.RunAway))
		{
			// Ending a flee sends the unit back toward the flag in Run.
			MoveToFlag();
			SetState(SoldierState.Run);
		}
		if (SoldierBuffs.Count == 0)
		{
			m_BuffType = BuffType.None;
		}
		else
		{
			// The current buff type is rebuilt with priority Frozen, then Dizziness, then fleeing;
			// otherwise the last remaining buff decides.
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
				// Example: with SlowDown and Dizziness left, the Frozen pass ends on the last
				// entry's type, and this pass then settles on Dizziness.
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

	/// <summary>
	/// Applies m_BuffType: Frozen stops the animator, and any other type restarts it first.
	/// </summary>
	private void BuffState()
	{
		if (!m_BuffType.Equals(BuffType.Frozen))
		{
			ContinuePlayAnim();
			if (m_BuffType.Equals(BuffType.Dizziness))
			{
				SetState(SoldierState.Dizziness);
			}
			else if (m_BuffType.Equals(BuffType.RunAway))
			{
				// Fleeing sets Run directly on m_State, m_StateTemp and the animator. This
				// bypasses SetState, so no message goes to the server.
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
	/// Runs after a buff clears, so an Idle or stunned unit's animation matches its situation.
	/// </summary>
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
			// A unit left in Dizziness becomes Idle within m_RMax of the player's flag position
			// and Run otherwise. With m_RMax 5, a distance of 3 gives Idle and 7 gives Run.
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
		// Nothing is applied when BuffPS already has an entry for this buff type.
		if (BuffPS.ContainsKey((BuffType)buffTable.m_Type))
		{
			return;
		}
		switch ((BuffType)buffTable.m_Type)
		{
		case BuffType.Frozen:
			// The original texture is saved so that RemoveBuffPS can restore it.
			OriginalSkin = SoldierRenderer.material.mainTexture;
			SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
			break;
		case BuffType.SlowDown:
			// Halves the SlowDown factor, for example from 1 to 0.5.
			SlowDown /= 2f;
			break;
		}
	}

	private void RemoveBuffPS(BuffTableGenerate buffTable)
	{
		// Destroys the stored effect for the buff type, then undoes the visuals for each type.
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
			// Head children are removed only for the DropBlood buff with this exact name.
			if (!buffTable.m_Name.Equals("嗜咬者"))
			{
				break;
			}
			foreach (Transform item in HeadTF)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
			break;
		case BuffType.SlowDown:
			// Resets the factor to 1 rather than undoing a single halving.
			SlowDown = 1f;
			break;
		}
	}
}
