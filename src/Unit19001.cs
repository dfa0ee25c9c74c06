/*
 * Drives one soldier unit of this type: it runs a per-frame state machine, sends its state changes
 * over the network, fires bullets at an enemy, and shows buffs on the unit. Update skips every
 * frame while a ClearingWindow is open or the network is not connected, and otherwise dispatches
 * on m_State. SetState sends units that are local, or every unit in AI mode, through SelfState,
 * which sends action 10165 messages through Fire and starts the repeating SoldierAttackSpeed
 * timer. Any other unit goes through OtherState, which only applies the state locally. AddBuff and
 * RemoveBuff keep SoldierBuffs and m_BuffType in step, and BuffState turns m_BuffType into
 * animator and movement state.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class Unit19001:Unit
{
	private void OnDestroy()
	{
		// Stops the repeating attack timer that SelfState starts, so it does not keep ticking for
		// this unit.
		CancelInvoke("SoldierAttackSpeed");
	}

	private void Update()
	{
		if (ClearingWindow.Instance != null)
			return;

		if (SoldierInfo == null || !NetworkDataManager.Instance.networkState.Equals(NetworkState.Connected))
		{
			return;
		}

		var attackAngle = SoldierLvTable.m_AttackAngle;
		
		if (UIRoot)
		{
			UIRoot.transform.LookAt(Camera.main.transform);
		}

        // HP and movement update every frame before any state or buff check, including when the
        // unit is dead or frozen.
        UpdateHPProgress();

        MoveTowards();

		// Death is checked before the buff check, so a frozen unit still runs Death.
		if (m_State == SoldierState.Death)
		{
			Death();
			return;
		}

		// Frozen skips every per-state method, and RunAway replaces them entirely.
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
	}

	private void EndAttack()
	{
	}

	private void Dizziness()
	{
	}

	public override void SetState(SoldierState state, Unit other = null)
	{
		// Death skips the HP check and the Self/Other routing: it sets only the field and the
		// animator, and sends no message.
		if (state == SoldierState.Death)
		{
			m_State = state;
			m_Animator.SetInteger("State", (int) state);
			return;
		}
		
		// Zero or negative HP forces Death instead of the requested state.
		if (SoldierInfo.CurHp <= 0)
		{
			SetState(SoldierState.Death);
			return;
		}

		// A repeated state or None only refreshes the attack animation; it never reaches SelfState
		// or OtherState, so no message is sent.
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
					// If the animator already holds Attack, it is set to 9 and then back, so the
					// integer changes even when the state stays the same.
					if (m_Animator.GetInteger("State").Equals((int)SoldierState.Attack))
					{
						m_Animator.SetInteger("State",9);
					}
					
					m_Animator.SetInteger("State", (int)SoldierState.Attack);
				}
			}
			return;
        }

        // Between BeginThrow and OnAttack, isAttack is true and EndAttack requests are dropped, so
        // a throw in progress keeps its state.
        if (isAttack && state.Equals(SoldierState.EndAttack)) return;
		
		if (SoldierInfo.IsSelf || GameManager.Instance.IsAI)
		{
			SelfState(state, other);
		}
		else
		{
			
			OtherState(state,other);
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
				// Attack goes ahead only when GameManager has a target for this unit; that target
				// replaces Enemy, even if Enemy was already set.
				if (GameManager.Instance.IsHaveSoldierUnit(this))
				{	
					Enemy = GameManager.Instance.GetSoldierUnit(this);
					
					transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
					UploadTransform();
					
					if (IsInvoking("SoldierAttackSpeed"))
					{
						CancelInvoke("SoldierAttackSpeed");
					}

					// The first tick comes after 0.01 s; later ticks use the table's normal speed
					// when FightBack is set, or the soldier's own AttackSpeed otherwise.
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
			case SoldierState.Roll:
				break;
			case SoldierState.Dizziness:
				break;
		}
		
		// m_StateTemp holds the last state passed to Fire, so a repeated request sends nothing.
		// BeginAttack fires after a random delay between 0 and rangeAttack seconds (for example,
		// up to 2 s when rangeAttack is 2), and m_State keeps its old value until then.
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

	private void Fire()
	{
		// The state sent is m_StateTemp as it stands when Fire runs, which can differ from the
		// requested state if a delayed Fire runs after a newer change.
		Dictionary<string, object> dictionary = new Dictionary<string, object>
		{
			{ "actionId","10165"},
			{ "soldierId", SoldierInfo.UUID },
			{ "state",(int)m_StateTemp },
		};
		if (Enemy)
		{
			dictionary.Add("enemyUid", Enemy.SoldierInfo.UUID);
		}
		else
		{
			// Without an Enemy the message still carries enemyUid, with an empty value.
			dictionary.Add("enemyUid", "");
		}
		
		NetworkManager.SendMessage(dictionary);
		
		// The animator and m_State change only after the message is sent.
		m_Animator.SetInteger("State", (int)m_StateTemp);
		m_State = m_StateTemp;
	}

	private void OtherState(SoldierState state, Unit other = null)
	{
		switch (state)
		{
			case SoldierState.Attack:
				// A remote Attack with no target returns before any state or animator change.
				if(other == null)
					return;
				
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
			// Remote units apply the requested state to the animator and m_State straight away,
			// without a message.
			m_Animator.SetInteger("State", (int)state);
			m_State = state;
		}
	}

	private void OtherFire()
	{
		m_Animator.SetInteger("State", (int) m_StateTemp);
		m_State = m_StateTemp;
	}

	public void OnDead()
	{
		// Stops attacking, removes this unit's data from GameManager, and takes it out of its
		// enemy's Enemys list before playing the death effect.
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

	public void OnAttack()
	{
		// Only one pending OnAttack exists at a time, because Throw also cancels it before
		// scheduling it again.
		CancelInvoke("OnAttack");
		                	
		isAttack = false;
		
		// Ends the throw: clearing isAttack lets EndAttack through again, and an attacking unit's
		// animator is set to 9.
		if (m_State.Equals(SoldierState.Attack))
		{
			m_Animator.SetInteger("State",9);
		}
	}

	public void OnBeginAttack()
	{
		// Goes through SetState, so for a local unit SelfState picks the target and starts the
		// attack timer.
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
		// With no Enemy a throw does nothing. Otherwise OnAttack is pushed to 0.8 s after the
		// latest throw.
		if (Enemy != null)
		{
			CancelInvoke("OnAttack");
			Invoke("OnAttack", 0.8f);
			
			transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - transform.position);
			
			GameObject obj = GameObjectManager.CreateGameObject("FX_kuaiqiangxiaozi");
			
			obj.transform.position = Gun.transform.position;
			
			// The bullet starts at the Gun position and is given both the target and this unit as
			// its shooter.
			obj.transform.GetComponent<Bullet>().Attack(Enemy, this);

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

	private void SoldierAttackSpeed()
	{
		if (ClearingWindow.Instance != null)
			return;

		// Each tick while the unit is in Attack sends an Attack message, but only if the enemy is
		// on the other side and still has HP. SetState with the same state then just replays the
		// attack animation. Leaving Attack stops the timer.
		if (m_State.Equals(SoldierState.Attack))
		{
			if ((SoldierInfo.IsSelf || GameManager.Instance.IsAI) && Enemy && Enemy.SoldierInfo.IsSelf != SoldierInfo.IsSelf && Enemy.SoldierInfo.CurHp > 0)
			{
				NetworkManager.SendMessage(new Dictionary<string, object>
				{
					{ "actionId","10165"},
					{ "soldierId", SoldierInfo.UUID },
					{ "state", (int)SoldierState.Attack },
					{ "enemyUid", Enemy.SoldierInfo.UUID},
				});
				
				SetState(SoldierState.Attack , Enemy);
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
			GameObject.Destroy(PSObj);
			PSObj = null;
		}
	}

	public override void AddBuff(string buffId,string skillLvId, float time)
	{
		DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
		
		BuffTableGenerate buffTable = DataGenerateManager<BuffTableGenerate>.GetData(buffId);

		if (BuffType.Captive.Equals((BuffType)buffTable.m_Type))
		{
			GameManager.Instance.Captive(SoldierInfo.UUID);
			
			SetState(SoldierState.Idle);
		}

		// Buff durations arrive in milliseconds and are stored in seconds; for example, 3000
		// becomes 3. A buff id that is already present extends its time instead of adding a second
		// item.
		if (SoldierBuffs.ContainsKey(buffId))
		{
			SoldierBuffs[buffId].AddTime(time / 1000);
		}
		else
		{
			SoldierBuffItem item = Instantiate(Original, BuffContent).GetComponent<SoldierBuffItem>();
			
			item.buffId = buffId;
            
			item.NameText.text = buffTable.m_Name;
			
			item.InitTime(time / 1000, this, buffTable);
            
			AddBuffPS(buffTable);
			
			SoldierBuffs.Add(buffId, item);

			// m_BuffType takes a new buff's type only when it is None or Captive. For example,
			// adding Frozen and then Dizziness keeps Frozen.
			if (m_BuffType == BuffType.None || m_BuffType == BuffType.Captive)
			{
				m_BuffType = (BuffType) buffTable.m_Type;
			}

		}
		
		BuffState();
	}

	public override void RemoveBuff(string buffId)
	{
		// An unknown buff id is ignored.
		if (SoldierBuffs.ContainsKey(buffId))
		{
			Destroy(SoldierBuffs[buffId].gameObject);
			
			SoldierBuffs.Remove(buffId);
			
			BuffTableGenerate buffTable = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
			
			RemoveBuffPS(buffTable);
			
			// Removing Captive returns before m_BuffType is recomputed and before BuffState runs.
			if (BuffType.Captive.Equals((BuffType)buffTable.m_Type))
			{
				GameManager.Instance.Captive(SoldierInfo.UUID);
				
				SetState(SoldierState.Idle);
				
				return;
			}
			
			// Ending RunAway sends the unit back toward the flag in Run.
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
				// Remaining buffs are checked in priority order, Frozen first, then Dizziness,
				// then RunAway.
				foreach (var soldierBuff in SoldierBuffs)
				{
					buffTable = DataGenerateManager<BuffTableGenerate>.GetData(soldierBuff.Key);
					
					// In each pass the else branch keeps overwriting m_BuffType, so when no buff
					// matches, it ends as the type of the last buff enumerated.
					if (BuffType.Frozen.Equals((BuffType) buffTable.m_Type))
					{
						m_BuffType = BuffType.Frozen;
						break;
					}
					else
					{
						m_BuffType = (BuffType) buffTable.m_Type;
					}
				}

				if (!m_BuffType.Equals(BuffType.Frozen))
				{
					foreach (var soldierBuff in SoldierBuffs)
					{
						buffTable = DataGenerateManager<BuffTableGenerate>.GetData(soldierBuff.Key);

						if (BuffType.Dizziness.Equals((BuffType) buffTable.m_Type))
						{
							m_BuffType = BuffType.Dizziness;
							break;
						}
						else
						{
							m_BuffType = (BuffType) buffTable.m_Type;
						}
					}

					if (!m_BuffType.Equals(BuffType.Dizziness))
					{
						foreach (var soldierBuff in SoldierBuffs)
						{
							buffTable = DataGenerateManager<BuffTableGenerate>.GetData(soldierBuff.Key);

							if (BuffType.RunAway.Equals((BuffType) buffTable.m_Type))
							{
								m_BuffType = BuffType.RunAway;
								break;
							}
							else
							{
								m_BuffType = (BuffType) buffTable.m_Type;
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
		if (!m_BuffType.Equals(BuffType.Frozen))
		{
			ContinuePlayAnim();
				
			if (m_BuffType.Equals(BuffType.Dizziness))
			{
				SetState(SoldierState.Dizziness);
			}
			else if (m_BuffType.Equals(BuffType.RunAway))
			{
				// RunAway sets the fields and animator directly instead of calling SetState, so no
				// message is sent and the attack timer is left as it is.
				MoveToHome();
					
				m_State = SoldierState.Run;
				m_StateTemp = SoldierState.Run;
					
				m_Animator.SetInteger("State",(int)m_State);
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
					transform.eulerAngles = Vector3.up * GetRotateAngle(FlagManager.Instance.transform.position - transform.position);
					UploadTransform();
				}
				break;
			case SoldierState.Dizziness:
			{
				// A unit leaving Dizziness goes Idle when it is within m_RMax of the flag, and Run
				// otherwise. m_StateTemp is synced, so the next SetState compares against the new
				// state.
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
				break;
		}
		
		m_Animator.SetInteger("State", (int)m_State);
	}

	private void AddBuffPS(BuffTableGenerate buffTable)
	{
		// Effects are applied only when BuffPS has no entry for the type. Frozen saves the current
		// texture before swapping in the ice texture, and SlowDown halves the speed factor; for
		// example, 1 becomes 0.5.
		if (!BuffPS.ContainsKey((BuffType) buffTable.m_Type))
		{
			switch ((BuffType)buffTable.m_Type)
			{
				case BuffType.None:
					break;
				case BuffType.Frozen:
					OriginalSkin = SoldierRenderer.material.mainTexture;
					SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
					break;
				case BuffType.Captive:
					break;
				case BuffType.Dizziness:
					break;
				case BuffType.SlowDown:
					SlowDown /= 2;
					break;
				case BuffType.RunAway:
					break;
				case BuffType.DropBlood:
					break;
				default:
					break;
			}
		}
	}

	private void RemoveBuffPS(BuffTableGenerate buffTable)
	{
		if (BuffPS.ContainsKey((BuffType) buffTable.m_Type))
		{
			// Any effect object stored for this type is destroyed and its entry removed before the
			// per-type cleanup.
			Destroy(BuffPS[(BuffType)buffTable.m_Type]);
			
			BuffPS.Remove((BuffType)buffTable.m_Type);
		}
		
		switch ((BuffType)buffTable.m_Type)
		{
			case BuffType.None:
				break;
			case BuffType.Frozen:
				SoldierRenderer.material.mainTexture = OriginalSkin;

				Transform ice = transform.Find("Skill_Res_12001");
				if (ice != null)
				{
					Destroy(ice.gameObject);
				}
				break;
			case BuffType.Captive:
				break;
			case BuffType.Dizziness:
				Transform dizziness = transform.Find("Skill_Res_14001");
				if (dizziness != null)
				{
					Destroy(dizziness.gameObject);
				}
				break;
			case BuffType.SlowDown:
				// The speed factor is reset to 1 outright rather than doubled back; for example,
				// 0.25 becomes 1.
				SlowDown = 1;
				break;
			case BuffType.RunAway:
				break;
			case BuffType.DropBlood:
				// Only a DropBlood buff whose table name equals this string destroys the child
				// objects under HeadTF.
				if (buffTable.m_Name.Equals("嗜咬者"))
				{
					foreach (Transform headTf in HeadTF)
					{
						GameObject.Destroy(headTf.gameObject);
					}
				}
				break;
			default:
				break;
		}
	}
}
