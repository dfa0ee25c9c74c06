using UnityEngine;

public class Unit10001 : Unit
{
	/// <summary>
	/// Cancels the repeating SoldierAttackSpeed call that SelfState schedules for attacks.
	/// </summary>
	private void OnDestroy()
	{
		CancelInvoke("SoldierAttackSpeed");
	}

	/// <summary>
	/// Runs every frame. Nothing happens while a ClearingWindow instance exists, while SoldierInfo
	/// is missing, or while the network is not connected. The HP bar and movement update before the
	/// state dispatch, so they keep running under Frozen and RunAway.
	/// </summary>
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
		_ = SoldierLvTable.m_AttackAngle;
		if (UIRoot)
		{
			// Turns the overhead UI toward the main camera so it stays readable from the player's
			// view.
			UIRoot.transform.LookAt(Camera.main.transform);
		}
		UpdateHPProgress();
		MoveTowards();
		// Death is checked before the buff checks, so a dead unit finishes dying even while
		// Frozen. Frozen skips all state handling, and RunAway replaces it.
		if (m_State == SoldierState.Death)
		{
			Death();
			return;
		}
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
	/// Handles every state change. Death is written straight to m_State and the animator. A request
	/// with no HP left becomes Death. Repeating the current state, or passing None, can only
	/// restart the attack animation. A new state goes to SelfState when this side controls the unit
	/// (own unit or AI game) and to OtherState otherwise.
	/// </summary>
	public override void SetState(SoldierState state, Unit other = null)
	{
		if (state == SoldierState.Death)
		{
			m_State = state;
			m_Animator.SetInteger("State", (int)state);
			return;
		}
		// A unit at or below zero HP is switched to Death instead of the requested state.
		if (SoldierInfo.CurHp <= 0f)
		{
			SetState(SoldierState.Death);
			return;
		}
		if (state == m_State || state == SoldierState.None)
		{
			if (state.Equals(SoldierState.Attack))
			{
				// An existing Enemy is kept; other only fills an empty target slot.
				if (other != null && Enemy == null)
				{
					Enemy = other;
				}
				if (Enemy != null)
				{
					// Writing a different value first means the following Attack write changes the
					// parameter even when it already holds Attack.
					if (m_Animator.GetInteger("State").Equals((int)SoldierState.Attack))
					{
						m_Animator.SetInteger("State", 9);
					}
					m_Animator.SetInteger("State", (int)SoldierState.Attack);
				}
			}
		}
		else
		{
			// While a throw is in flight (isAttack is set by BeginThrow and cleared by OnAttack),
			// EndAttack requests are dropped.
			if (isAttack && state.Equals(SoldierState.EndAttack))
			{
				return;
			}
			if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
			{
				SelfState(state, other);
				return;
			}
			OtherState(state, other);
		}
	}

	/// <summary>
	/// Applies the side effects of states this side controls, then commits the state through Fire,
	/// which also reports it to the server. Attack takes its target from GameManager rather than
	/// from other, faces that target, and starts a fresh repeating SoldierAttackSpeed timer.
	/// </summary>
	private void SelfState(SoldierState state, Unit other = null)
	{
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
			if (GameManager.Instance.IsHaveSoldierUnit(this))
			{
				Enemy = GameManager.Instance.GetSoldierUnit(this);
				base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
				UploadTransform();
				// InvokeRepeating adds a new schedule on each call, so the old one is cancelled
				// first to keep a single attack timer.
				if (IsInvoking("SoldierAttackSpeed"))
				{
					CancelInvoke("SoldierAttackSpeed");
				}
				if (FightBack)
				{
					// The first tick comes after 0.01 s. Fight-back uses the table's normal attack
					// interval; otherwise the soldier's own AttackSpeed is used.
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
		// Fire runs only when the state differs from the last recorded m_StateTemp, so a repeated
		// request sends no message. BeginAttack waits a random time between 0 and rangeAttack
		// seconds.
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
	/// Sends the soldier's UUID, m_StateTemp and the enemy's UUID (an empty string without an
	/// Enemy), then applies m_StateTemp to the animator and m_State. It reads m_StateTemp when it
	/// runs, so a delayed call commits whatever state was recorded last, not necessarily
	/// BeginAttack.
	/// </summary>
	private void Fire()
	{
		System.Collections.Generic.Dictionary<string, object> param = new System.Collections.Generic.Dictionary<string, object>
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
		// Unity's bool conversion is false both for null and for a destroyed object.
		if ((bool)Enemy)
		{
			param.Add("enemyUid", Enemy.SoldierInfo.UUID);
		}
		else
		{
			param.Add("enemyUid", "");
		}
		NetworkManager.SendMessage(param);
		m_Animator.SetInteger("State", (int)m_StateTemp);
		m_State = m_StateTemp;
	}

	/// <summary>
	/// Handles units controlled elsewhere. An Attack request without a target is ignored entirely.
	/// Outside AI mode the state is applied to the animator and m_State at once, with no network
	/// message.
	/// </summary>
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
			m_Animator.SetInteger("State", (int)state);
			m_State = state;
		}
	}

	/// <summary>
	/// Commits the recorded m_StateTemp locally, without a network message.
	/// </summary>
	private void OtherFire()
	{
		m_Animator.SetInteger("State", (int)m_StateTemp);
		m_State = m_StateTemp;
	}

	/// <summary>
	/// Clears this unit's attack timer, removes its data from GameManager, and takes it out of its
	/// target's Enemys list before the death effect plays.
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

	/// <summary>
	/// Runs 0.8 s after the latest Throw. It clears isAttack so that EndAttack requests are
	/// accepted again.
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

	/// <summary>
	/// Sets isAttack, which blocks EndAttack in SetState until OnAttack runs.
	/// </summary>
	public void BeginThrow()
	{
		isAttack = true;
	}

	/// <summary>
	/// Does nothing without an Enemy. Rescheduling OnAttack on each throw pushes the 0.8 s window
	/// back, so rapid throws keep isAttack set. The bullet is spawned at Gun and is given both the
	/// target and this shooter.
	/// </summary>
	public void Throw()
	{
		if (Enemy != null)
		{
			CancelInvoke("OnAttack");
			Invoke("OnAttack", 0.8f);
			base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
			GameObject bullet = GameObjectManager.CreateGameObject("FX_kuaiqiangxiaozi");
			bullet.transform.position = Gun.transform.position;
			bullet.transform.GetComponent<Bullet>().Attack(Enemy, this);
			StopGun_AS();
			PlayGun_AS();
		}
	}

	/// <summary>
	/// Frozen uses this to hold the current pose.
	/// </summary>
	public void StopAnim()
	{
		m_Animator.enabled = false;
	}

	public void ContinuePlayAnim()
	{
		m_Animator.enabled = true;
	}

	/// <summary>
	/// Repeating attack tick. While in Attack, the controlling side sends an Attack message against
	/// a living enemy on the other side. It then calls SetState(Attack), which only restarts the
	/// animation because the state is unchanged. Once the unit leaves Attack, the tick cancels its
	/// own timer.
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
				NetworkManager.SendMessage(new System.Collections.Generic.Dictionary<string, object>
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
			Object.Destroy(PSObj);
			PSObj = null;
		}
	}

	/// <summary>
	/// Durations arrive in milliseconds; for example, time 3000 becomes 3 seconds. A buff id
	/// already present only gains time. A new id creates a UI item under BuffContent and applies
	/// its visual effect. It becomes the active type only when the current type is None or Captive,
	/// so a SlowDown added while Frozen leaves Frozen active. BuffState then applies whichever type
	/// is active.
	/// </summary>
	public override void AddBuff(string buffId, string skillLvId, float time)
	{
		DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
		BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
		if (BuffType.Captive.Equals((BuffType)data.m_Type))
		{
			GameManager.Instance.Captive(SoldierInfo.UUID);
			SetState(SoldierState.Idle);
		}
		if (SoldierBuffs.ContainsKey(buffId))
		{
			SoldierBuffs[buffId].AddTime(time / 1000f);
		}
		else
		{
			SoldierBuffItem component = Object.Instantiate(Original, BuffContent).GetComponent<SoldierBuffItem>();
			component.buffId = buffId;
			component.NameText.text = data.m_Name;
			component.InitTime(time / 1000f, this, data);
			AddBuffPS(data);
			SoldierBuffs.Add(buffId, component);
			if (m_BuffType == BuffType.None || m_BuffType == BuffType.Captive)
			{
				m_BuffType = (BuffType)data.m_Type;
			}
		}
		BuffState();
	}

	/// <summary>
	/// Unknown ids are ignored. Captive removal notifies GameManager and returns to Idle without
	/// recomputing m_BuffType or calling BuffState.
	/// </summary>
	public override void RemoveBuff(string buffId)
	{
		if (SoldierBuffs.ContainsKey(buffId))
		{
			Object.Destroy(SoldierBuffs[buffId].gameObject);
			SoldierBuffs.Remove(buffId);
			BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
			RemoveBuffPS(data);
			if (BuffType.Captive.Equals((BuffType)data.m_Type))
			{
				GameManager.Instance.Captive(SoldierInfo.UUID);
				SetState(SoldierState.Idle);
			}
			else
			{
				// Leaving RunAway sends the unit back toward the flag before the new active buff
				// is chosen.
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
					// RunAway. Otherwise a buff's own type is used.
					foreach (System.Collections.Generic.KeyValuePair<string, SoldierBuffItem> soldierBuff in SoldierBuffs)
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
						foreach (System.Collections.Generic.KeyValuePair<string, SoldierBuffItem> soldierBuff2 in SoldierBuffs)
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
							// If no RunAway is found either, m_BuffType ends as the type of the
							// last buff in enumeration order.
							foreach (System.Collections.Generic.KeyValuePair<string, SoldierBuffItem> soldierBuff3 in SoldierBuffs)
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
		}
	}

	/// <summary>
	/// Frozen stops the animator. Every other type resumes it. Dizziness goes through SetState.
	/// RunAway heads home and forces Run into m_State, m_StateTemp and the animator without a
	/// message; setting m_StateTemp too keeps SelfState's change check in step. Any other type
	/// restores the animation.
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
	/// A unit left in Dizziness becomes Idle when it is closer than m_RMax to the flag and Run
	/// otherwise; for example, distance 3 with m_RMax 5 gives Idle. The animator is rewritten with
	/// m_State in every case.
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

	/// <summary>
	/// Acts only when BuffPS has no entry for the type. Frozen saves the current texture in
	/// OriginalSkin so RemoveBuffPS can restore it. SlowDown halves the speed factor, for example 1
	/// becomes 0.5.
	/// </summary>
	private void AddBuffPS(BuffTableGenerate buffTable)
	{
		if (!BuffPS.ContainsKey((BuffType)buffTable.m_Type))
		{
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
	}

	/// <summary>
	/// Destroys any effect object stored for the type, then reverses the per-type change. Child
	/// effects are found by name, and a DropBlood buff with the given name clears every child of
	/// HeadTF.
	/// </summary>
	private void RemoveBuffPS(BuffTableGenerate buffTable)
	{
		if (BuffPS.ContainsKey((BuffType)buffTable.m_Type))
		{
			Object.Destroy(BuffPS[(BuffType)buffTable.m_Type]);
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
				Object.Destroy(ice.gameObject);
			}
			break;
		}
		case BuffType.Dizziness:
		{
			Transform dizziness = base.transform.Find("Skill_Res_14001");
			if (dizziness != null)
			{
				Object.Destroy(dizziness.gameObject);
			}
			break;
		}
		case BuffType.DropBlood:
			if (buffTable.m_Name.Equals("嗜咬者"))
			{
				foreach (Transform item in HeadTF)
				{
					Object.Destroy(item.gameObject);
				}
			}
			break;
		case BuffType.SlowDown:
			// Restores the full factor 1 regardless of how many times AddBuffPS halved it.
			SlowDown = 1f;
			break;
		}
	}
}
