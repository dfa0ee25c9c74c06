/*
 * Runs one soldier unit's behaviour each frame and keeps its state in step with the server. Update
 * checks that the game is running, refreshes the HP bar and movement, then picks an action from
 * the active buff and the current state. SetState is the shared entry for state changes. It sends
 * units that are the player's own, or any unit in an AI game, to SelfState, which sends state
 * messages and runs a repeating attack timer. Remote units go to OtherState, which only mirrors
 * the animation. AddBuff and RemoveBuff keep SoldierBuffs keyed by buff id and keep m_BuffType on
 * the strongest active buff, and BuffState applies that buff's effect on animation.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Unit13001 : Unit
{
	/// <summary>
	/// Cancels the repeating attack tick so no more calls are scheduled on a destroyed unit.
	/// </summary>
	private void OnDestroy()
	{
		CancelInvoke("SoldierAttackSpeed");
	}

	/// <summary>
	/// The early returns skip all work while the clearing window exists, before soldier data
	/// arrives, or while the network is not connected.
	/// </summary>
	private void Update()
	{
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
		if (UIRoot)
		{
			UIRoot.transform.LookAt(Camera.main.transform);
		}
		UpdateHPProgress();
		// The HP bar and movement update before the Death and buff checks, so they still run for a
		// frozen or dying unit.
		MoveTowards();
		// Death is checked before buffs, so a frozen or fleeing unit still reaches its death
		// logic.
		if (m_State == SoldierState.Death)
		{
			Death();
			return;
		}
		if (m_BuffType == BuffType.Frozen)
		{
			return;
		}
		// Fleeing overrides the current state until the RunAway buff is removed.
		if (m_BuffType == BuffType.RunAway)
		{
			RunAway();
			return;
		}
		// Dizziness does nothing here, so a dizzy unit holds still until RestoreAnimState moves it
		// back to Idle or Run.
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
		default:
			break;
		}
	}

	private void BeginAttack()
	{
		SetState(SoldierState.Attack, null);
	}

	private void EndAttack()
	{
		SetState(SoldierState.Idle, null);
	}

	private void Dizziness()
	{
	}

	public override void SetState(SoldierState state, Unit other = null)
	{
		if (state == SoldierState.Death)
		{
			m_State = state;
			m_Animator.SetInteger("State", (int)state);
			return;
		}
		// A soldier at zero HP is switched to Death instead of the requested state.
		if (SoldierInfo.CurHp <= 0f)
		{
			SetState(SoldierState.Death, null);
			return;
		}
		// Asking for the current state, or for None, changes nothing except Attack. Attack
		// restarts the attack animation; if the animator is already on Attack, it is first set to
		// a different integer so the next write is a real change.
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
						m_Animator.SetInteger("State", 9);
					}
					m_Animator.SetInteger("State", (int)SoldierState.Attack);
				}
			}
			return;
		}
		// While BeginThrow has set isAttack and OnAttack has not yet cleared it, EndAttack
		// requests are dropped so the throw is not cut short.
		if (isAttack && state.Equals(SoldierState.EndAttack))
		{
			return;
		}
		// Every real state change shows the weapon children again, undoing the hide in Throw.
		foreach (Transform item in WeaponParent.transform)
		{
			item.gameObject.SetActive(true);
		}
		// In AI games every unit is driven locally, so all units take the same path as the
		// player's own units.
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
		// Any state other than Attack stops the repeating attack tick.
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
			// Attack only takes effect when GameManager supplies a target, and that target
			// replaces Enemy. The first tick comes after 0.01 s. FightBack uses the table's normal
			// attack speed as the interval; otherwise the unit's own AttackSpeed is used.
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
		// Fire runs once for each new target state. For BeginAttack it is delayed by a random time
		// from 0 to rangeAttack, for example 0 to 0.5 s when rangeAttack is 0.5. m_State only
		// changes when Fire runs.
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
	/// Reports m_StateTemp to the server with the enemy's UUID, or an empty string when there is no
	/// enemy, then applies it to the animator and to m_State.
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
			// A remote Attack request without a target is ignored completely, with no state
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
		}
		// In AI games the same delayed commit as SelfState is used, but no message is sent.
		// Otherwise the state is applied at once.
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

	/// <summary>
	/// Stops attacking, removes this soldier's data, and takes this unit out of its enemy's Enemys
	/// list before the death effect plays.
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
	/// Invoked 0.8 s after Throw. It clears isAttack and, if the unit is still attacking, sets the
	/// animator to a different integer so the next SetState(Attack) counts as a change. It also
	/// shows the weapon again.
	/// </summary>
	public void OnAttack()
	{
		CancelInvoke("OnAttack");
		isAttack = false;
		if (m_State.Equals(SoldierState.Attack))
		{
			m_Animator.SetInteger("State", 9);
		}
		foreach (Transform item in WeaponParent.transform)
		{
			item.gameObject.SetActive(true);
		}
	}

	public void OnBeginAttack()
	{
		SetState(SoldierState.Attack, null);
	}

	public void OnEndAttack()
	{
		SetState(SoldierState.Idle, null);
	}

	public void BeginThrow()
	{
		isAttack = true;
		foreach (Transform item in WeaponParent.transform)
		{
			item.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Only throws when there is an enemy. Restarting the 0.8 s OnAttack timer means repeated
	/// throws push it back. The projectile starts at Gun, and Weapon_13001.Attack is given both the
	/// target and this unit.
	/// </summary>
	public void Throw()
	{
		if (Enemy != null)
		{
			CancelInvoke("OnAttack");
			Invoke("OnAttack", 0.8f);
			base.transform.eulerAngles = Vector3.up * GetRotateAngle(Enemy.transform.position - base.transform.position);
			foreach (Transform item in WeaponParent.transform)
			{
				item.gameObject.SetActive(false);
			}
			GameObject bullet = GameObjectManager.CreateGameObject("fx-lueshazhe", null);
			bullet.transform.position = Gun.transform.position;
			bullet.transform.GetComponent<Weapon_13001>().Attack(Enemy, this);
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
	/// The repeating tick. While the state is Attack, it sends an attack message and calls
	/// SetState(Attack) again to replay the animation, but only if the enemy is alive and on the
	/// other side. Once the state leaves Attack, the tick cancels itself; during the clearing
	/// window it returns without cancelling.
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
			UnityEngine.Object.Destroy(PSObj);
			PSObj = null;
		}
	}

	/// <summary>
	/// time is in milliseconds, so 3000 becomes 3 s. A buff already present only has its time
	/// extended. m_BuffType is only replaced when it is None or Captive, so an earlier buff keeps
	/// its place.
	/// </summary>
	public override void AddBuff(string buffId, string skillLvId, float time)
	{
		DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
		BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
		if (BuffType.Captive.Equals((BuffType)data.m_Type))
		{
			// A Captive buff calls GameManager.Captive and forces the unit to Idle.
			GameManager.Instance.Captive(SoldierInfo.UUID);
			SetState(SoldierState.Idle);
		}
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
			if (m_BuffType == BuffType.None || m_BuffType == BuffType.Captive)
			{
				m_BuffType = (BuffType)data.m_Type;
			}
		}
		BuffState();
	}

	/// <summary>
	/// Unknown ids are ignored. Removing a Captive buff calls Captive again and goes to Idle
	/// without working out m_BuffType again.
	/// </summary>
	public override void RemoveBuff(string buffId)
	{
		if (SoldierBuffs.ContainsKey(buffId))
		{
			UnityEngine.Object.Destroy(SoldierBuffs[buffId].gameObject);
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
				if (m_BuffType.Equals(BuffType.RunAway))
				{
					MoveToFlag();
					SetState(SoldierState.Run);
				}
				// Picks the remaining active type by priority: Frozen, then Dizziness, then
				// Fleeing, otherwise the last buff found.
				if (SoldierBuffs.Count == 0)
				{
					m_BuffType = BuffType.None;
				}
				else
				{
					// Example with SlowDown and Dizziness active: this pass finds no Frozen and
					// keeps the last type it saw. The next pass finds Dizziness and stops there.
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
		}
	}

	private void BuffState()
	{
		// Frozen turns the animator off completely; any other buff turns it back on.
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
				// Fleeing sets both state fields directly, bypassing SetState and its network
				// message.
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
			// A unit leaving Dizziness goes to Idle when it is closer to the flag than m_RMax, and
			// to Run otherwise. For example, with m_RMax 5 and a distance of 3, it goes to Idle.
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
		// Skipped when BuffPS already has an entry for this buff type.
		if (BuffPS.ContainsKey((BuffType)buffTable.m_Type))
		{
			return;
		}
		switch ((BuffType)buffTable.m_Type)
		{
		case BuffType.Frozen:
			// The original texture is saved so RemoveBuffPS can put it back.
			OriginalSkin = SoldierRenderer.material.mainTexture;
			SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
			break;
		case BuffType.SlowDown:
			// Each call halves the speed multiplier, so 1 becomes 0.5.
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
			// The child effect is found by name and destroyed if it is there.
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
			// For DropBlood with this exact name, every child under HeadTF is destroyed.
			if (buffTable.m_Name.Equals("嗜咬者"))
			{
				foreach (Transform item in HeadTF)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}
			break;
		case BuffType.SlowDown:
			// The multiplier resets to 1 however many times it was halved.
			SlowDown = 1f;
			break;
		}
	}
}
