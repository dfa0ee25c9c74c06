/*
 * Drives one soldier: each frame it updates its HP bar and movement, then runs the handler for its
 * state unless a Frozen or RunAway buff overrides it. Requested state changes go through SetState,
 * which sends the reporting side through SelfState, where changes are sent with action 10165, and
 * other units through OtherState, which applies them locally. A repeating SoldierAttackSpeed timer
 * re-sends and re-triggers attacks, and Throw spawns arrows. Buffs appear as items under
 * BuffContent, and m_BuffType, recomputed on each add and removal, picks the behaviour they force.
 */
using _32001;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Unit32001 : Unit
{
	/// <summary>
	/// The attack timer repeats, so it must be stopped along with the object.
	/// </summary>
	private void OnDestroy()
	{
		base.CancelInvoke("SoldierAttackSpeed");
	}

	private void Update()
	{
		// Nothing runs while ClearingWindow exists, or without SoldierInfo and a connected
		// network.
		if (ClearingWindow.Instance != null)
		{
			return;
		}
		if (this.SoldierInfo == null || !NetworkDataManager.Instance.networkState.Equals(NetworkState.Connected))
		{
			return;
		}
		_ = SoldierLvTable.m_AttackAngle;
		if (this.UIRoot)
		{
			this.UIRoot.transform.LookAt(Camera.main.transform);
		}
		// HP and movement update every frame, even for a dead, frozen or fleeing soldier.
		UpdateHPProgress();
		MoveTowards();
		if (this.m_State == SoldierState.Death)
		{
			this.Death();
			return;
		}
		// Frozen skips the state machine entirely; RunAway replaces it.
		if (this.m_BuffType == BuffType.Frozen)
		{
			return;
		}
		if (this.m_BuffType == BuffType.RunAway)
		{
			this.RunAway();
			return;
		}
		switch (this.m_State)
		{
		case SoldierState.Run:
			this.Run();
			return;
		case SoldierState.Idle:
			this.Idle();
			return;
		case SoldierState.BeginAttack:
			this.BeginAttack();
			return;
		case SoldierState.Attack:
			this.Attack();
			return;
		case SoldierState.EndAttack:
			this.EndAttack();
			return;
		case SoldierState.Death:
			this.Death();
			return;
		case SoldierState.Roll:
			this.Roll();
			return;
		case SoldierState.Dizziness:
			this.Dizziness();
			return;
		default:
			return;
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
	/// Death applies at once; any other request while HP is at or below zero becomes Death.
	/// Repeating the current state does nothing, except that Attack with an enemy restarts the
	/// attack animation. EndAttack is ignored while isAttack is set, between BeginThrow and
	/// OnAttack.
	/// </summary>
	public override void SetState(SoldierState state, Unit other = null)
	{
		if (state == SoldierState.Death)
		{
			this.m_State = state;
			this.m_Animator.SetInteger("State", (int)state);
			return;
		}
		if (this.SoldierInfo.CurHp <= 0f)
		{
			this.SetState(SoldierState.Death, null);
			return;
		}
		if (state == this.m_State || state == default(SoldierState))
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
					// parameter changes twice instead of not at all.
					if (this.m_Animator.GetInteger("State").Equals((int)SoldierState.Attack))
					{
						this.m_Animator.SetInteger("State", 9);
					}
					this.m_Animator.SetInteger("State", (int)SoldierState.Attack);
				}
			}
			return;
		}
		if (this.isAttack && state.Equals(SoldierState.EndAttack))
		{
			return;
		}
		// In an AI game every unit takes the reporting path; otherwise only the player's own
		// soldiers do.
		if (this.SoldierInfo.IsSelf || GameManager.Instance.IsAI)
		{
			this.SelfState(state, other);
			return;
		}
		this.OtherState(state, other);
	}

	/// <summary>
	/// Acts on the new state, then, if it differs from m_StateTemp, records it and calls Fire;
	/// m_State itself changes only in Fire. BeginAttack delays Fire by a random 0 to rangeAttack
	/// seconds, and Fire sends whatever m_StateTemp holds by then.
	/// </summary>
	private void SelfState(SoldierState state, Unit other = null)
	{
		// Any state but Attack stops the repeating attack timer.
		if (!state.Equals(SoldierState.Attack))
		{
			base.CancelInvoke("SoldierAttackSpeed");
		}
		switch (state)
		{
		case SoldierState.Run:
			if (this.soldierNearState.Equals(SoldierNearState.None))
			{
				base.MoveToFlag();
			}
			break;
		case SoldierState.Idle:
			if (this.soldierNearState.Equals(SoldierNearState.None))
			{
				base.transform.eulerAngles = Vector3.up * base.GetRotateAngle(FlagManager.Instance.transform.position - base.transform.position);
				base.UploadTransform();
			}
			break;
		case SoldierState.Attack:
			// Without a target from GameManager, the state is still recorded below but no timer
			// starts.
			if (GameManager.Instance.IsHaveSoldierUnit(this))
			{
				Enemy = GameManager.Instance.GetSoldierUnit(this);
				base.transform.eulerAngles = Vector3.up * base.GetRotateAngle(this.Enemy.transform.position - base.transform.position);
				base.UploadTransform();
				if (base.IsInvoking("SoldierAttackSpeed"))
				{
					base.CancelInvoke("SoldierAttackSpeed");
				}
				// The first tick comes after 0.01 s; the period is the table's normal attack speed
				// when FightBack is set, otherwise the soldier's own AttackSpeed.
				if (this.FightBack)
				{
					base.InvokeRepeating("SoldierAttackSpeed", 0.01f, SoldierLvTable.m_AttackSpeedNormal);
				}
				else
				{
					base.InvokeRepeating("SoldierAttackSpeed", 0.01f, this.SoldierInfo.AttackSpeed);
				}
			}
			break;
		case SoldierState.Death:
			this.ContinuePlayAnim();
			break;
		case SoldierState.None:
			break;
		}
		if (this.m_StateTemp != state)
		{
			this.m_StateTemp = state;
			if (state.Equals(SoldierState.BeginAttack))
			{
				base.Invoke("Fire", UnityEngine.Random.Range(0f, rangeAttack));
				return;
			}
			this.Fire();
		}
	}

	/// <summary>
	/// Sends the recorded state with this soldier's UUID and the enemy's, or an empty string
	/// without one, and only then applies it to the animator and m_State.
	/// </summary>
	private void Fire()
	{
		Dictionary<string, object> data = new Dictionary<string, object>
		{ 
			{ "actionId", "10165" }
	        ,{ "soldierId", this.SoldierInfo.UUID }
			,{ "state", (int)this.m_StateTemp }
		};
			if(this.Enemy) {
		data.Add("enemyUid", this.Enemy.SoldierInfo.UUID);
			}else {
		data.Add("enemyUid", "");
			}
		NetworkManager.SendMessage(data);
		this.m_Animator.SetInteger("State", (int)this.m_StateTemp);
		this.m_State = this.m_StateTemp;
	}

	/// <summary>
	/// An Attack with no attacker given is dropped whole, so neither Enemy nor the state changes.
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
			this.ContinuePlayAnim();
			break;
		case SoldierState.None:
			break;
		default:
			break;
		}
		// In an AI game, this takes the same once-per-change, delayed-BeginAttack path as SelfState
		// but sends nothing. Otherwise the state is applied at once.
		if (GameManager.Instance.IsAI)
		{
			if (this.m_StateTemp != state)
		    {
					this.m_StateTemp = state;
					if (state.Equals(SoldierState.BeginAttack))
				    {
					base.Invoke("OtherFire", UnityEngine.Random.Range(0f, rangeAttack));
						return;
					}
					this.OtherFire();
				}
		}
		else
		 {
				this.m_Animator.SetInteger("State", (int)state);
				this.m_State = state;
		 }
	}

	private void OtherFire()
	{
		this.m_Animator.SetInteger("State", (int)this.m_StateTemp);
		this.m_State = this.m_StateTemp;
	}

	/// <summary>
	/// Stops attacking, removes this soldier's data from GameManager and takes it off its enemy's
	/// Enemys list before the death effect.
	/// </summary>
	public void OnDead()
	{
		base.CancelInvoke("SoldierAttackSpeed");
		GameManager.Instance.RemoveSoldierData(this.SoldierInfo.UUID, false);
		if (this.Enemy && this.Enemy.Enemys.Contains(this))
		{
			this.Enemy.Enemys.Remove(this);
		}
		this.PlayDeathPS();
	}

	/// <summary>
	/// Runs 0.8 s after the last Throw; clearing isAttack lets SetState accept EndAttack again, and
	/// a soldier still in Attack gets animator value 9.
	/// </summary>
	public void OnAttack()
	{
		base.CancelInvoke("OnAttack");
		this.isAttack = false;
		if (this.m_State.Equals(SoldierState.Attack))
		{
			this.m_Animator.SetInteger("State", 9);
		}
	}

	public void OnBeginAttack()
	{
		this.SetState(SoldierState.Attack, null);
	}

	public void OnEndAttack()
	{
		this.SetState(SoldierState.Idle, null);
	}

	/// <summary>
	/// Marks an attack under way and shows a muzzle effect on Gun for one second.
	/// </summary>
	public void BeginThrow()
	{
		this.isAttack = true;
		GameObject muzzle = GameObjectManager.CreateGameObject("PaoKou_32001", this.Gun);
		muzzle.transform.localPosition = Vector3.zero;
		muzzle.transform.localEulerAngles = Vector3.zero;
		UnityEngine.Object.Destroy(muzzle, 1f);
	}

	/// <summary>
	/// Does nothing without an enemy. Each throw pushes OnAttack back to 0.8 s later and faces the
	/// enemy; FightBack fires a single arrow, otherwise a volley, each handed this unit through
	/// Attack.
	/// </summary>
	public void Throw()
	{
		if (this.Enemy != null)
		{
			base.CancelInvoke("OnAttack");
			base.Invoke("OnAttack", 0.8f);
			base.transform.eulerAngles = Vector3.up * base.GetRotateAngle(this.Enemy.transform.position - base.transform.position);
			if (this.FightBack)
			{
				GameObject arrow = GameObjectManager.CreateGameObject("fx-pugong_32001", null);
				arrow.transform.position = this.Gun.transform.position;
				arrow.transform.eulerAngles = base.transform.eulerAngles;
				arrow.transform.GetComponent<Weapon_32001>().Attack(this);
				AudioPlayManager.PlaySFX2D("单箭", 1f);
				return;
			}
			GameObject volley = GameObjectManager.CreateGameObject("fx-skill_32001", null);
			volley.transform.position = this.Gun.transform.position;
			volley.transform.eulerAngles = base.transform.eulerAngles;
			volley.GetComponent<Weapon_Skill_32001>().Attack(this);
			AudioPlayManager.PlaySFX2D("群箭", 1f);
		}
	}

	public void StopAnim()
	{
		this.m_Animator.enabled = false;
	}

	public void ContinuePlayAnim()
	{
		this.m_Animator.enabled = true;
	}

	/// <summary>
	/// Outside Attack the tick cancels itself. In Attack, on the reporting side and against a
	/// living enemy of the other side, it sends an Attack message and calls SetState(Attack),
	/// which, being the current state, restarts the animation.
	/// </summary>
	private void SoldierAttackSpeed()
	{
		if (ClearingWindow.Instance != null)
		{
			return;
		}
		if (this.m_State.Equals(SoldierState.Attack))
		{
			if ((this.SoldierInfo.IsSelf || GameManager.Instance.IsAI) && this.Enemy && this.Enemy.SoldierInfo.IsSelf != this.SoldierInfo.IsSelf && this.Enemy.SoldierInfo.CurHp > 0f)
			{
				NetworkManager.SendMessage(new Dictionary<string, object>
				{
					{
						"actionId",
						"10165"
					},
					{
						"soldierId",
						this.SoldierInfo.UUID
					},
					{
						"state",
						(int)SoldierState.Attack
					},
					{
						"enemyUid",
						this.Enemy.SoldierInfo.UUID
					}
				});
				this.SetState(SoldierState.Attack, this.Enemy);
			}
			return;
		}
		base.CancelInvoke("SoldierAttackSpeed");
	}

	public void CreatePS(string psId)
	{
	}

	public void DestroyPS()
	{
		if (this.PSObj != null)
		{
			UnityEngine.Object.Destroy(this.PSObj);
			this.PSObj = null;
		}
	}

	/// <summary>
	/// time is in milliseconds: 3000 gives a 3 s buff. Captive is reported and drops the soldier to
	/// Idle. A known buff id only gets more time; a new one gets a UI item cloned from Original,
	/// its visual and an entry, and sets m_BuffType only while that is default or Captive.
	/// </summary>
	public override void AddBuff(string buffId, string skillLvId, float time)
	{
		DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
		BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
		if (BuffType.Captive.Equals((BuffType)data.m_Type))
		{
			GameManager.Instance.Captive(this.SoldierInfo.UUID);
			this.SetState(SoldierState.Idle, null);
		}
		if (this.SoldierBuffs.ContainsKey(buffId))
		{
			this.SoldierBuffs[buffId].AddTime(time / 1000f);
		}
		else
		{
			SoldierBuffItem component = UnityEngine.Object.Instantiate<GameObject>(this.Original, this.BuffContent).GetComponent<SoldierBuffItem>();
			component.buffId = buffId;
			component.NameText.text = data.m_Name;
			component.InitTime(time / 1000f, this, data);
			this.AddBuffPS(data);
			this.SoldierBuffs.Add(buffId, component);
			if (this.m_BuffType == default(BuffType) || this.m_BuffType == BuffType.Captive)
			{
				this.m_BuffType = (BuffType)data.m_Type;
			}
		}
		this.BuffState();
	}

	/// <summary>
	/// Unknown ids are ignored. Removing Captive reports it again, returns to Idle and leaves
	/// m_BuffType unchanged.
	/// </summary>
	public override void RemoveBuff(string buffId)
	{
		if (this.SoldierBuffs.ContainsKey(buffId))
		{
			UnityEngine.Object.Destroy(this.SoldierBuffs[buffId].gameObject);
			this.SoldierBuffs.Remove(buffId);
			BuffTableGenerate data = DataGenerateManager<BuffTableGenerate>.GetData(buffId);
			this.RemoveBuffPS(data);
			if (BuffType.Captive.Equals((BuffType)data.m_Type))
			{
				GameManager.Instance.Captive(this.SoldierInfo.UUID);
				this.SetState(SoldierState.Idle, null);
				return;
			}
			// While m_BuffType is RunAway, removing any buff sends the soldier back toward the
			// flag in Run.
			if (this.m_BuffType.Equals(BuffType.RunAway))
			{
				this.MoveToFlag();
				this.SetState(SoldierState.Run, null);
			}
			// Frozen takes priority over everything, then Dizziness, then RunAway. Otherwise
			// m_BuffType becomes the last remaining buff's type.
			if (this.SoldierBuffs.Count == 0)
			{
				this.m_BuffType = BuffType.None;
			}
			else
			{
				// Example: with SlowDown and Dizziness left, this pass ends on the last buff's
				// type and the next finds Dizziness.
				foreach (KeyValuePair<string, SoldierBuffItem> keyValuePair in this.SoldierBuffs)
				{
					data = DataGenerateManager<BuffTableGenerate>.GetData(keyValuePair.Key);
					if (BuffType.Frozen.Equals((BuffType)data.m_Type))
					{
						this.m_BuffType = BuffType.Frozen;
						break;
					}
					this.m_BuffType = (BuffType)data.m_Type;
				}
				if (!this.m_BuffType.Equals(BuffType.Frozen))
				{
					foreach (KeyValuePair<string, SoldierBuffItem> keyValuePair2 in this.SoldierBuffs)
					{
						data = DataGenerateManager<BuffTableGenerate>.GetData(keyValuePair2.Key);
						if (BuffType.Dizziness.Equals((BuffType)data.m_Type))
						{
							this.m_BuffType = BuffType.Dizziness;
							break;
						}
						this.m_BuffType = (BuffType)data.m_Type;
					}
					if (!this.m_BuffType.Equals(BuffType.Dizziness))
					{
						foreach (KeyValuePair<string, SoldierBuffItem> keyValuePair3 in this.SoldierBuffs)
						{
							data = DataGenerateManager<BuffTableGenerate>.GetData(keyValuePair3.Key);
							if (BuffType.RunAway.Equals((BuffType)data.m_Type))
							{
								this.m_BuffType = BuffType.RunAway;
								break;
							}
							this.m_BuffType = (BuffType)data.m_Type;
						}
					}
				}
			}
			this.BuffState();
		}
	}

	/// <summary>
	/// Frozen stops the animator. Otherwise Dizziness goes through SetState, RunAway heads home and
	/// sets Run directly so nothing is sent, and other types restore the state's animation.
	/// </summary>
	private void BuffState()
	{
		if (!this.m_BuffType.Equals(BuffType.Frozen))
		{
			this.ContinuePlayAnim();
			if (this.m_BuffType.Equals(BuffType.Dizziness))
			{
				this.SetState(SoldierState.Dizziness, null);
				return;
			}
			if (this.m_BuffType.Equals(BuffType.RunAway))
			{
				base.MoveToHome();
				this.m_State = SoldierState.Run;
				this.m_StateTemp = SoldierState.Run;
				this.m_Animator.SetInteger("State", (int)this.m_State);
				return;
			}
			this.RestoreAnimState();
			return;
		}
		else
		{
			this.StopAnim();
		}
	}

	/// <summary>
	/// Dizziness ends in Idle when within m_RMax of the flag, else Run; with m_RMax 5 and distance
	/// 3, Idle.
	/// </summary>
	private void RestoreAnimState()
	{
		switch (this.m_State)
		{
		case SoldierState.Idle:
			if (this.SoldierInfo.IsSelf || GameManager.Instance.IsAI)
			{
				base.transform.eulerAngles = Vector3.up * base.GetRotateAngle(FlagManager.Instance.transform.position - base.transform.position);
				base.UploadTransform();
			}
			break;
		case SoldierState.Run:
			break;
		case SoldierState.Dizziness:
			if ((base.transform.position - PlayerManager.GetInstance().FlagPos).magnitude < SoldierLvTable.m_RMax)
			{
				this.m_State = SoldierState.Idle;
			}
			else
			{
				this.m_State = SoldierState.Run;
			}
			this.m_StateTemp = this.m_State;
			break;
		default:
			break;
		}
		this.m_Animator.SetInteger("State", (int)this.m_State);
	}

	private void AddBuffPS(BuffTableGenerate buffTable)
	{
		// Acts only when BuffPS lacks this type. Frozen saves the texture for RemoveBuffPS; each
		// new SlowDown halves SlowDown, 1 to 0.5 to 0.25.
		if (!this.BuffPS.ContainsKey((BuffType)buffTable.m_Type))
		{
			switch ((BuffType)buffTable.m_Type)
			{
			case BuffType.Frozen:
				this.OriginalSkin = this.SoldierRenderer.material.mainTexture;
				this.SoldierRenderer.material.mainTexture = ResourceManager.Load<Texture>("ice_color");
				return;
			case BuffType.SlowDown:
				this.SlowDown /= 2f;
				break;
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Frozen restores the saved texture, the named DropBlood buff clears HeadTF's children, and
	/// SlowDown resets to 1 whatever halvings remain.
	/// </summary>
	private void RemoveBuffPS(BuffTableGenerate buffTable)
	{
		if (this.BuffPS.ContainsKey((BuffType)buffTable.m_Type))
		{
			UnityEngine.Object.Destroy(this.BuffPS[(BuffType)buffTable.m_Type]);
			this.BuffPS.Remove((BuffType)buffTable.m_Type);
		}
		switch ((BuffType)buffTable.m_Type)
		{
		case BuffType.Frozen:
		{
			this.SoldierRenderer.material.mainTexture = this.OriginalSkin;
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
				foreach (Transform item in this.HeadTF)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}
			break;
		case BuffType.SlowDown:
			this.SlowDown = 1f;
			break;
		}
	}
}
