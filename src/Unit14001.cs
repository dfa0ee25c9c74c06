/*
 * Runs one soldier unit that targets only units on its own side whose hit points are below
 * maximum. Each frame, unless the clearing window is open or the connection is down, Update
 * refreshes the HP bar and movement, then runs the handler for the current state. A Frozen buff
 * blocks that handler and a RunAway buff replaces it. When this client owns the unit or runs AI,
 * Idle and Attack choose targets and SetState sends state changes to the server through SelfState
 * and Fire; other units only mirror states locally through OtherState. AddBuff and RemoveBuff keep
 * SoldierBuffs keyed by buff id, choose one active m_BuffType, and BuffState applies it to the
 * animator and movement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unit14001 : Unit
{
	[SerializeField]
	private GameObject fireObjPS;

	/// <summary>
	/// Stops the repeating attack timer that SelfState starts with InvokeRepeating.
	/// </summary>
	private void OnDestroy()
	{
		CancelInvoke("SoldierAttackSpeed");
	}

	/// <summary>
	/// Nothing runs while the clearing window is open or the connection is not Connected.
	/// </summary>
	private void Update()
	{
		if (ClearingWindow.Instance != null)
		{
			return;
		}
		checked
		{
			// Also returns until SoldierInfo has been assigned.
			if (SoldierInfo == null || !NetworkDataManager.Instance.networkState.Equals(NetworkState.Connected))
			{
				return;
			}
			if (null != UIRoot)
			{
				UIRoot.transform.LookAt(Camera.main.transform);
			}
			// HP bar and movement update every frame, even while the unit is Frozen or dead.
			UpdateHPProgress();
			MoveTowards();
			// Death is checked before the buff test, so a frozen unit still runs its death
			// handling.
			if (m_State.Equals(SoldierState.Death))
			{
				Death();
			}
			else if (m_BuffType != BuffType.Frozen)
			{
				// RunAway takes over from the state machine completely until RemoveBuff picks
				// another type.
				if (m_BuffType == BuffType.RunAway)
				{
					RunAway();
					return;
				}
				// None falls to default and does nothing; only Dizziness leaves the switch to
				// reach the empty Dizziness handler.
				switch (m_State)
				{
				default:
					return;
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
					break;
				}
				Dizziness();
			}
		}
	}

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

	protected override void Idle()
	{
		// Only the owner or an AI game makes decisions; other copies wait for states from the
		// network.
		if (!SoldierInfo.IsSelf && !GameManager.Instance.IsAI)
		{
			return;
		}
		checked
		{
			// Not chasing: first return to m_EndPos. A zero m_EndPos counts as unset and becomes
			// the current position, yet this frame still switches to Run. At 0.3 units away the
			// unit runs; at 0.2 it looks for a target.
			if (soldierNearState.Equals(SoldierNearState.None))
			{
				if ((base.transform.position - m_EndPos).magnitude > 0.25f)
				{
					if (m_EndPos.Equals(Vector3.zero))
					{
						m_EndPos = base.transform.position;
					}
					SetState(SoldierState.Run);
				}
				else
				{
					if (!GameManager.Instance.IsHaveSoldierUnit(this))
					{
						return;
					}
					Enemy = GameManager.Instance.GetSoldierUnit(this);
					base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
					UploadTransform();
					// Within attack range the unit attacks at once; otherwise it stores a
					// flattened chase direction in m_Dic and marks itself as chasing.
					if ((base.transform.position - Enemy.transform.position).magnitude < SoldierLvTable.m_AttackDistance)
					{
						soldierNearState = SoldierNearState.None;
						SetState(SoldierState.BeginAttack);
						return;
					}
					m_Dic = (Enemy.transform.position - base.transform.position).normalized;
					m_Dic.y = 0f;
					soldierNearState = SoldierNearState.Run;
					SetState(SoldierState.Run);
				}
			}
			else if (Enemy == null || Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf || Enemy.SoldierInfo.CurHp >= Enemy.SoldierInfo.MaxHp || Enemy.m_State.Equals(SoldierState.Death) || Enemy.m_State.Equals(SoldierState.Roll))
			{
				// While chasing, a target that is gone, on the other side, at full hit points,
				// dead or rolling is replaced. When GameManager has no candidate, the chase is
				// dropped.
				if (!GameManager.Instance.IsHaveSoldierUnit(this))
				{
					soldierNearState = SoldierNearState.None;
					return;
				}
				Enemy = GameManager.Instance.GetSoldierUnit(this);
				base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
				UploadTransform();
				if ((base.transform.position - Enemy.transform.position).magnitude < SoldierLvTable.m_AttackDistance)
				{
					soldierNearState = SoldierNearState.None;
					SetState(SoldierState.BeginAttack);
					return;
				}
				m_Dic = (Enemy.transform.position - base.transform.position).normalized;
				m_Dic.y = 0f;
				soldierNearState = SoldierNearState.Run;
				SetState(SoldierState.Run);
			}
			else
			{
				// A valid target while chasing moves on to BeginAttack without checking distance
				// again.
				SetState(SoldierState.BeginAttack);
			}
		}
	}

	protected override void Attack()
	{
		if (!SoldierInfo.IsSelf && !GameManager.Instance.IsAI)
		{
			return;
		}
		checked
		{
			// Attack only acts when the target is no longer valid; a valid target is left to the
			// repeating timer.
			if (Enemy == null || Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf || Enemy.SoldierInfo.CurHp >= Enemy.SoldierInfo.MaxHp || Enemy.m_State.Equals(SoldierState.Death) || Enemy.m_State.Equals(SoldierState.Roll))
			{
				if (!GameManager.Instance.IsHaveSoldierUnit(this))
				{
					SetState(SoldierState.EndAttack);
					soldierNearState = SoldierNearState.None;
				}
				else
				{
					Enemy = GameManager.Instance.GetSoldierUnit(this);
					base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
					UploadTransform();
					// A new target in range keeps the Attack state unchanged, without calling
					// SetState.
					if ((base.transform.position - Enemy.transform.position).magnitude < SoldierLvTable.m_AttackDistance)
					{
						soldierNearState = SoldierNearState.None;
						return;
					}
					m_Dic = (Enemy.transform.position - base.transform.position).normalized;
					m_Dic.y = 0f;
					soldierNearState = SoldierNearState.Run;
					SetState(SoldierState.Run);
				}
			}
		}
	}

	/// <summary>
	/// Death is applied at once and skips all other handling. Any other state gives way to Death
	/// when hit points are at or below zero, and a repeated Attack only restarts the attack
	/// animation.
	/// </summary>
	public override void SetState(SoldierState state, Unit other = null)
	{
		checked
		{
			if (state.Equals(SoldierState.Death))
			{
				m_State = state;
				m_Animator.SetInteger("State", (int)state);
				return;
			}
			// A non-Death request at zero or negative hit points is turned into Death by
			// recursion, which takes the first branch.
			if (SoldierInfo.CurHp <= 0f)
			{
				SetState(SoldierState.Death);
				return;
			}
			if (!state.Equals(m_State) && state != SoldierState.None)
			{
				// BeginThrow sets isAttack and OnAttack clears it; between the two, EndAttack
				// requests are dropped.
				if (isAttack && state.Equals(SoldierState.EndAttack))
				{
					return;
				}
				// The fire effect is hidden on every real change away from Attack.
				if (!state.Equals(SoldierState.Attack))
				{
					fireObjPS.SetActive(false);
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
			else if (state.Equals(SoldierState.Attack))
			{
				// Repeated Attack adopts the given unit only when there is no current target.
				if (other != null && Enemy == null)
				{
					Enemy = other;
				}
				if (Enemy != null)
				{
					// Writing 9 before Attack makes sure the animator integer actually changes
					// value, even when it already held Attack.
					if (m_Animator.GetInteger("State").Equals((int)SoldierState.Attack))
					{
						m_Animator.SetInteger("State", 9);
					}
					m_Animator.SetInteger("State", (int)SoldierState.Attack);
				}
			}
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
			// A run back to the flag only starts when not chasing a target.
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
			// Attack chooses the target again through GameManager rather than using the caller's
			// unit.
			if (GameManager.Instance.IsHaveSoldierUnit(this))
			{
				Enemy = GameManager.Instance.GetSoldierUnit(this);
				base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
				UploadTransform();
				// The old timer is cancelled so two repeating timers never overlap.
				if (IsInvoking("SoldierAttackSpeed"))
				{
					CancelInvoke("SoldierAttackSpeed");
				}
				// The first tick comes after 0.01 s. Later ticks use the level table's normal
				// speed when FightBack is set, and SoldierInfo.AttackSpeed otherwise.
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
		case SoldierState.Roll:
		case SoldierState.Dizziness:
			break;
		}
		// m_StateTemp records the last requested state so a repeat is not sent twice. BeginAttack
		// is sent after a random delay in [0, rangeAttack], and m_State keeps its old value until
		// Fire runs, so Update keeps calling the old handler meanwhile.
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
		// Reports the pending state to the server, then commits m_StateTemp to the animator and to
		// m_State.
		System.Collections.Generic.Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>
		{
			{ "actionId", "10165" },
			{ "soldierId", SoldierInfo.UUID },
			{ "state", (int)m_StateTemp }
		};
		// The Unity bool check treats a destroyed target as absent; an empty enemyUid is sent in
		// that case.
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

	/// <summary>
	/// State change for a copy this client does not own. With AI it mirrors SelfState's timing but
	/// sends nothing.
	/// </summary>
	private void OtherState(SoldierState state, Unit other = null)
	{
		switch (state)
		{
		case SoldierState.Attack:
			// Attack without a unit is ignored completely, leaving both the animator and m_State
			// unchanged.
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
		case SoldierState.Run:
		case SoldierState.Idle:
		case SoldierState.BeginAttack:
		case SoldierState.Roll:
		case SoldierState.Dizziness:
			break;
		}
		// In AI mode changes go through m_StateTemp and OtherFire, the same way as in SelfState;
		// otherwise they apply immediately.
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

	private void OtherFire()
	{
		m_Animator.SetInteger("State", (int)m_StateTemp);
		m_State = m_StateTemp;
	}

	public void OnDead()
	{
		// Stops attacking, removes the unit's data and unregisters it from the target's Enemys
		// list before the death effect plays.
		CancelInvoke("SoldierAttackSpeed");
		GameManager.Instance.RemoveSoldierData(SoldierInfo.UUID, false);
		if (Enemy && Enemy.Enemys.Contains(this))
		{
			Enemy.Enemys.Remove(this);
		}
		PlayDeathPS();
	}

	public void OnAttack()
	{
		// Ends a throw cycle: clears isAttack, replays Attack with 9, hides the fire effect and
		// drops any pending call scheduled by Throw.
		isAttack = false;
		if (m_State.Equals(SoldierState.Attack))
		{
			m_Animator.SetInteger("State", 9);
		}
		fireObjPS.SetActive(false);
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
		// Until OnAttack runs, SetState ignores EndAttack requests.
		isAttack = true;
	}

	public void Throw()
	{
		checked
		{
			if (Enemy != null)
			{
				// Each throw pushes OnAttack to 0.8 s after the latest throw.
				CancelInvoke("OnAttack");
				Invoke("OnAttack", 0.8f);
				base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
				// The throw message goes only from the owner or AI, and only while the target is
				// still same-side and below maximum hit points.
				if ((SoldierInfo.IsSelf || GameManager.Instance.IsAI) && (bool)Enemy && Enemy.SoldierInfo.IsSelf == SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp < Enemy.SoldierInfo.MaxHp)
				{
					NetworkManager.SendMessage(new System.Collections.Generic.Dictionary<string, object>
					{
						{ "actionId", "10175" },
						{ "soldierUid", SoldierInfo.UUID },
						{ "targetUid", Enemy.SoldierInfo.UUID },
						{ "playerId", SoldierInfo.PlayerId }
					});
				}
				fireObjPS.SetActive(true);
				StopGun_AS();
				PlayGun_AS();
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
	/// Tick of the repeating attack timer. While the state is Attack and the target is still valid,
	/// it resends the Attack state. It then calls SetState, whose repeat branch replays the
	/// animation. Otherwise it stops itself.
	/// </summary>
	private void SoldierAttackSpeed()
	{
		if (ClearingWindow.Instance != null)
		{
			return;
		}
		checked
		{
			if (m_State.Equals(SoldierState.Attack))
			{
				if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
				{
					if ((bool)Enemy && Enemy.SoldierInfo.IsSelf == SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp < Enemy.SoldierInfo.MaxHp)
					{
						NetworkManager.SendMessage(new System.Collections.Generic.Dictionary<string, object>
						{
							{ "actionId", "10165" },
							{ "soldierId", SoldierInfo.UUID },
							{ "state", (int)SoldierState.Attack },
							{ "enemyUid", Enemy.SoldierInfo.UUID }
						});
						SetState(SoldierState.Attack, Enemy);
					}
					else
					{
						CancelInvoke("SoldierAttackSpeed");
					}
				}
			}
			else
			{
				// Ticks stop as soon as the state leaves Attack.
				CancelInvoke("SoldierAttackSpeed");
			}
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
		// Captive switches capture through GameManager and idles the unit; RemoveBuff makes the
		// same call when the buff ends.
		if (BuffType.Captive.Equals((BuffType)data.m_Type))
		{
			GameManager.Instance.Captive(SoldierInfo.UUID);
			SetState(SoldierState.Idle);
		}
		// A buff id already present only gains time; the given time is divided by 1000, so 2500
		// adds 2.5.
		if (SoldierBuffs.ContainsKey(buffId))
		{
			checked
			{
				SoldierBuffs[buffId].AddTime(time / 1000f);
			}
		}
		else
		{
			checked
			{
				// A new buff gets a UI item under BuffContent and its effect, and is stored under
				// its id.
				SoldierBuffItem component = UnityEngine.Object.Instantiate(Original, BuffContent).GetComponent<SoldierBuffItem>();
				component.buffId = buffId;
				component.NameText.text = data.m_Name;
				component.InitTime(time / 1000f, this, data);
				AddBuffPS(data);
				SoldierBuffs.Add(buffId, component);
				// A new buff becomes the active type only when no type, or Captive, is active;
				// otherwise the current type stays.
				if (m_BuffType == BuffType.None || m_BuffType == BuffType.Captive)
				{
					m_BuffType = (BuffType)data.m_Type;
				}
			}
		}
		BuffState();
	}

	public override void RemoveBuff(string buffId)
	{
		checked
		{
			// Unknown ids are ignored.
			if (SoldierBuffs.ContainsKey(buffId))
			{
				UnityEngine.Object.Destroy(SoldierBuffs[buffId].gameObject);
				SoldierBuffs.Remove(buffId);
				BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
				RemoveBuffPS(data);
				// Removing Captive returns here, so the active type is not picked again and
				// BuffState is not run.
				if (BuffType.Captive.Equals((BuffType)data.m_Type))
				{
					GameManager.Instance.Captive(SoldierInfo.UUID);
					SetState(SoldierState.Idle);
					return;
				}
				// Leaving RunAway sends the unit back to the flag in Run.
				if (m_BuffType.Equals(BuffType.RunAway))
				{
					MoveToFlag();
					SetState(SoldierState.Run);
				}
				// The active type is picked again from the buffs that remain, in this order:
				// Frozen, then Dizziness, then fleeing. With no match, the last remaining buff's
				// type is used.
				if (SoldierBuffs.Count == 0)
				{
					m_BuffType = BuffType.None;
				}
				else
				{
					foreach (string item in SoldierBuffs.Keys)
					{
						data = DataGenerateManager<BuffTableGenerate>.GetData(item);
						if (BuffType.Frozen.Equals((BuffType)data.m_Type))
						{
							m_BuffType = BuffType.Frozen;
							break;
						}
						m_BuffType = (BuffType)data.m_Type;
					}
					if (!m_BuffType.Equals(BuffType.Frozen))
					{
						// Example: remaining SlowDown and Dizziness buffs. The Frozen pass finds
						// no Frozen, so this pass runs and ends with Dizziness.
						foreach (string item2 in SoldierBuffs.Keys)
						{
							data = DataGenerateManager<BuffTableGenerate>.GetData(item2);
							if (BuffType.Dizziness.Equals((BuffType)data.m_Type))
							{
								m_BuffType = BuffType.Dizziness;
								break;
							}
							m_BuffType = (BuffType)data.m_Type;
						}
						if (!m_BuffType.Equals(BuffType.Dizziness))
						{
							foreach (string item3 in SoldierBuffs.Keys)
							{
								data = DataGenerateManager<BuffTableGenerate>.GetData(item3);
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

	private void BuffState()
	{
		// Frozen only stops the animator. Every other type turns it back on before applying its
		// own state.
		if (!m_BuffType.Equals(BuffType.Frozen))
		{
			ContinuePlayAnim();
			if (m_BuffType.Equals(BuffType.Dizziness))
			{
				SetState(SoldierState.Dizziness);
			}
			else if (m_BuffType.Equals(BuffType.RunAway))
			{
				// RunAway sets Run directly instead of calling SetState, so no state message is
				// sent.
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
		// Restores the animator after a buff, resolving Dizziness into a real state.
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
			// Leaving Dizziness idles within m_RMax of the flag and runs otherwise; with m_RMax 3,
			// a distance of 5 gives Run.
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
		// BeginAttack and EndAttack are never written to the animator here.
		if (!m_State.Equals(SoldierState.BeginAttack) && !m_State.Equals(SoldierState.EndAttack))
		{
			m_Animator.SetInteger("State", (int)m_State);
		}
	}

	private void AddBuffPS(BuffTableGenerate buffTable)
	{
		// Effects apply only when BuffPS holds no entry for this type; types not listed return
		// without an effect.
		if (!BuffPS.ContainsKey((BuffType)buffTable.m_Type))
		{
			switch ((BuffType)buffTable.m_Type)
			{
			default:
				return;
			case BuffType.Frozen:
				// The current texture is kept so RemoveBuffPS can put it back.
				OriginalSkin = SoldierRenderer.material.mainTexture;
				SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
				break;
			case BuffType.SlowDown:
				// Each added SlowDown halves the factor: 1 becomes 0.5, then 0.25.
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
	}

	private void RemoveBuffPS(BuffTableGenerate buffTable)
	{
		// Destroys the registered effect for this type, then undoes the type's own changes.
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
			if (buffTable.m_Name.Equals("嗜咬者"))
			{
				foreach (Transform item in HeadTF)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}
			break;
		case BuffType.SlowDown:
			// Removal resets the factor to 1, whatever number of halvings were applied.
			SlowDown = 1f;
			break;
		case BuffType.None:
		case BuffType.Captive:
		case BuffType.RunAway:
			break;
		}
	}
}
