/*
 * Central battle manager kept as a scene singleton: it holds registries of units keyed by UUID,
 * split by position class (near, middle, far), plus a full registry and registries for
 * skill-spawned objects, and answers targeting queries against them. Units enter the class
 * registries through AddSoldierUnit and leave through RemoveSoldierData. GetSoldierUnit and
 * IsHaveSoldierUnit read those registries to pick targets, while CreateSkillPS reads the full
 * registry to attach effects and registers the skill objects it spawns under their skill object
 * id. Spawning helpers place soldiers, flags and markers mirrored along z by the local player's
 * group. A frame-driven delay queue, filled by DelayedFunc and drained in Update, runs callbacks
 * later, and static helpers cover timestamps, sector ray casts, camera sizing, translation lookup
 * and resetting per-user managers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;
using random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using _32001;


public class GameManager : MonoBehaviour
{

	/// <summary>
	/// Backing field for Instance, which fills it lazily with FindObjectOfType on first read; it
	/// stays null if no GameManager exists in the loaded scenes, and static callers such as
	/// DelayedFunc and ClearGameObjectList then fail on it.
	/// </summary>
	private static GameManager instance;
	public static GameManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<GameManager>();
			}
			return instance;
		}
		// The setter lets other code replace or clear the cached instance directly; assigning null
		// makes the next read search the scene again.
		set => instance = value;
	}

	/// <summary>
	/// Units registered by AddSoldierUnit, keyed by SoldierInfo.UUID and split by the unit's
	/// m_PosType; targeting walks these three dictionaries in the order given by the attacker's
	/// m_AttackTarget list.
	/// </summary>
	[HideInInspector] public Dictionary<string, Unit> NearSoldierDic = new Dictionary<string, Unit>();       //近战列表
	[HideInInspector] public Dictionary<string, Unit> MiddleSoldierDic = new Dictionary<string, Unit>();    //中位列表
	[HideInInspector] public Dictionary<string, Unit> FarSoldierDic = new Dictionary<string, Unit>();      //远战列表

	/// <summary>
	/// Registry of units by UUID, separate from the three class dictionaries: RemoveSoldierData can
	/// leave a unit here while taking it out of them, and the per-target skill effects in
	/// CreateSkillPS look targets up only here.
	/// </summary>
	[HideInInspector] public Dictionary<string, Unit> GameobjectDic = new Dictionary<string, Unit>();   //对象列表

	/// <summary>
	/// Skill objects created in CreateSkillPS are stored here and in the next dictionaries, keyed
	/// by the id from the skill data; a repeated id is not added again, though the object is still
	/// created.
	/// </summary>
	[HideInInspector] public Dictionary<string, ZiBaoJi> ZiBaoJiDic = new Dictionary<string, ZiBaoJi>();

	[HideInInspector] public Dictionary<string, ShiYaoZhe> ShiYaoZheDic = new Dictionary<string, ShiYaoZhe>();

	[HideInInspector] public Dictionary<string, DaXingXing> DaXingXingDic = new Dictionary<string, DaXingXing>();

	[HideInInspector] public Dictionary<string, BaoNuWaWa> BaoNuWaWaDic = new Dictionary<string, BaoNuWaWa>();

	[HideInInspector] public Dictionary<string, Trap> TrapDic = new Dictionary<string, Trap>();

	public const string KEY_SERVER = "KEY_SERVER";

	/// <summary>
	/// Pending callbacks queued by DelayedFunc; Update counts them down and runs them, and
	/// removeList collects the finished ones so animList is not changed while it is being indexed.
	/// </summary>
	private List<AnimData> animList = new List<AnimData>();
	private List<AnimData> removeList = new List<AnimData>();
	/// <summary>
	/// Offset subtracted from local time by GetServerTimeStamp; a positive value means the local
	/// clock is ahead.
	/// </summary>
	public static long DiffTimestamp;
	public static long serverTime;
	public static long startTime;
	public static long endTime;
	public static int seasonWin; //赛季胜利
	public static int receive;//奖励

	public static bool IsLogoutLogin;
	[HideInInspector]
	public bool IsAI;

	[HideInInspector]
	public bool IsLogin;

	[HideInInspector]
	public bool IsReconnection;

	[HideInInspector]
	public bool isTourist;
	[HideInInspector]
	public Dictionary<string, int> ClearingDic = new Dictionary<string, int>();

	[HideInInspector]
	public GameObject ReleaseSkillObj;   //技能释放点
	[HideInInspector]
	public GameObject FogObj;   //战争迷雾

	/// <summary>
	/// Scratch result for CheckUiObject, reset on every call.
	/// </summary>
	private bool isOnUI;

	/// <summary>
	/// Pitch of 45 degrees for both groups; the client view adds a 180-degree yaw, so from the +z
	/// position set in SetPlayerCameraByGroup the camera looks back along -z.
	/// </summary>
	private Vector3 CameraAnglesMain = new Vector3(45, 0f, 0f);

	private Vector3 CameraAnglesClient = new Vector3(45, 180f, 0f);

	public static long GetTimeStamp()
	{
		// Subtracts the Unix epoch from the current UTC time; TotalMilliseconds is a double, which
		// Convert.ToInt64 rounds to the nearest whole millisecond.
		TimeSpan ts = System.DateTime.Now.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0);
		return Convert.ToInt64(ts.TotalMilliseconds);
	}

	public static long GetServerTimeStamp()
	{
		// Local time corrected by DiffTimestamp; for example, local 1,000,500 with DiffTimestamp
		// 500 gives 1,000,000.
		return GetTimeStamp() - DiffTimestamp;
	}

	/// <summary>
	/// 近战
	/// //治疗 自己
	/// </summary>
	/// <param name="unit"></param>
	/// <returns></returns>
	private Unit GetMyObjUnit(Unit unit)
	{
		// Serves units with m_AttackType 3. It picks the same-side unit outside Roll state with
		// the most missing HP (MaxHp - CurHp), walking the classes in m_AttackTarget order, and
		// returns as soon as the best so far has missing HP above zero. If no ally is hurt, the
		// best full-HP ally is still returned, so a non-null result does not mean healing is
		// needed. The caster itself qualifies when it is registered and not rolling.
		Unit target = null;
		Unit candidate = null;
		foreach (int pos in unit.SoldierLvTable.m_AttackTarget)
		{
			if (SoldierPosType.Near.Equals((SoldierPosType)pos) && NearSoldierDic.Count > 0)
			{
				foreach (var item in NearSoldierDic.Values)
				{
					if (item && (!item.m_State.Equals(SoldierState.Roll)))
					{
						if (unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf))
						{
							// target is never reset between range classes, so a candidate from an
							// earlier class competes with the later ones.
							if (target == null)
							{
								target = item;
							}
							else
							{
								candidate = item;
								// This is a strict >, so on equal missing HP the later item wins.
								// For example, 30/100 against 30/100 keeps the candidate.
								target = ((target.SoldierInfo.MaxHp - target.SoldierInfo.CurHp) > (candidate.SoldierInfo.MaxHp - candidate.SoldierInfo.CurHp)
									? target : candidate);
							}
						}
					}
				}
				// Example: m_AttackTarget lists Near, then Far. A near ally at 100/100 becomes
				// target with 0 missing, so this check fails and Far is scanned. A far ally at
				// 60/100 has 40 missing, beats 0, and is returned from the Far branch.
				if (target && (target.SoldierInfo.MaxHp - target.SoldierInfo.CurHp) > 0)
					return target;
			}
			else if (SoldierPosType.Middle.Equals((SoldierPosType)pos) && MiddleSoldierDic.Count > 0)
			{
				foreach (var item in MiddleSoldierDic.Values)
				{
					if (item && (!item.m_State.Equals(SoldierState.Roll)))
					{
						if (unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf))
						{
							if (target == null)
							{
								target = item;
							}
							else
							{
								candidate = item;
								target = ((target.SoldierInfo.MaxHp - target.SoldierInfo.CurHp) > (candidate.SoldierInfo.MaxHp - candidate.SoldierInfo.CurHp)
									? target : candidate);
							}
						}
					}
				}
				if (target && (target.SoldierInfo.MaxHp - target.SoldierInfo.CurHp) > 0)
					return target;
			}
			else if (SoldierPosType.Far.Equals((SoldierPosType)pos) && FarSoldierDic.Count > 0)
			{
				foreach (var item in FarSoldierDic.Values)
				{
					if (item && (!item.m_State.Equals(SoldierState.Roll)))
					{
						if (unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf))
						{
							if (target == null)
							{
								target = item;
							}
							else
							{
								candidate = item;
								target = ((target.SoldierInfo.MaxHp - target.SoldierInfo.CurHp) > (candidate.SoldierInfo.MaxHp - candidate.SoldierInfo.CurHp)
									? target : candidate);

							}
						}
					}
				}
				if (target && (target.SoldierInfo.MaxHp - target.SoldierInfo.CurHp) > 0)
					return target;
			}
		}
		// Reached when every listed class was empty or left the best candidate unhurt; target then
		// holds a full-HP ally or is null.
		return target;
	}

	/// <summary>
	/// Reports whether any same-side unit in the attacker's listed classes has missing HP above
	/// zero, keeping the largest missing HP seen. Unlike GetMyObjUnit it does not skip units in
	/// Roll state, so it can report true where GetMyObjUnit passes over the hurt unit.
	/// residualBlood starts at 0, so a unit with CurHp above MaxHp counts as 0.
	/// </summary>
	private bool ResidualBlood(Unit unit)
	{
		float residualBlood = 0;
		foreach (int pos in unit.SoldierLvTable.m_AttackTarget)
		{
			if (SoldierPosType.Near.Equals((SoldierPosType)pos) && NearSoldierDic.Count > 0)
			{
				foreach (var item in NearSoldierDic.Values)
				{
					if (item && unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf))
					{
						residualBlood = residualBlood > (item.SoldierInfo.MaxHp - item.SoldierInfo.CurHp)
							? residualBlood : (item.SoldierInfo.MaxHp - item.SoldierInfo.CurHp);
					}
				}
				if (residualBlood > 0)
					return true;
			}
			else if (SoldierPosType.Middle.Equals((SoldierPosType)pos) && MiddleSoldierDic.Count > 0)
			{
				foreach (var item in MiddleSoldierDic.Values)
				{
					if (item && unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf))
					{
						residualBlood = residualBlood > (item.SoldierInfo.MaxHp - item.SoldierInfo.CurHp)
							? residualBlood : (item.SoldierInfo.MaxHp - item.SoldierInfo.CurHp);
					}
				}
				if (residualBlood > 0)
					return true;
			}
			else if (SoldierPosType.Far.Equals((SoldierPosType)pos) && FarSoldierDic.Count > 0)
			{
				foreach (var item in FarSoldierDic.Values)
				{
					if (item && unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf))
					{
						residualBlood = residualBlood > (item.SoldierInfo.MaxHp - item.SoldierInfo.CurHp)
							? residualBlood : (item.SoldierInfo.MaxHp - item.SoldierInfo.CurHp);
					}
				}
				if (residualBlood > 0)
					return true;
			}
		}

		// Every class check returns as soon as residualBlood rises above zero, so this line yields
		// false.
		return residualBlood > 0;
	}

	/// <summary>
	/// Files the unit under its UUID in the dictionary that matches m_PosType. A null unit, a UUID
	/// already present, or a position type outside the three classes leaves every dictionary
	/// unchanged. GameobjectDic is not touched here.
	/// </summary>
	public void AddSoldierUnit(Unit unit)
	{
		if (unit == null)
			return;

		if (SoldierPosType.Near.Equals((SoldierPosType)unit.SoldierLvTable.m_PosType))
		{
			if (!NearSoldierDic.ContainsKey(unit.SoldierInfo.UUID))
			{
				NearSoldierDic.Add(unit.SoldierInfo.UUID, unit);
			}
		}
		else if (SoldierPosType.Middle.Equals((SoldierPosType)unit.SoldierLvTable.m_PosType))
		{
			if (!MiddleSoldierDic.ContainsKey(unit.SoldierInfo.UUID))
			{
				MiddleSoldierDic.Add(unit.SoldierInfo.UUID, unit);
			}
		}
		else if (SoldierPosType.Far.Equals((SoldierPosType)unit.SoldierLvTable.m_PosType))
		{
			if (!FarSoldierDic.ContainsKey(unit.SoldierInfo.UUID))
			{
				FarSoldierDic.Add(unit.SoldierInfo.UUID, unit);
			}
		}
	}

	/// <summary>
	/// Tells whether the unit has anything to act on. For m_AttackType 3 it defers to
	/// ResidualBlood; otherwise it returns true on the first non-destroyed opposite-side unit in a
	/// listed class or in unit.Enemys. Roll state is not checked here, while GetSoldierUnit skips
	/// rolling units, so this can be true while GetSoldierUnit returns null.
	/// </summary>
	public bool IsHaveSoldierUnit(Unit unit)
	{
		var isAttack = false;
		if (unit.SoldierLvTable.m_AttackType.Equals(3))
		{
			isAttack = ResidualBlood(unit);
		}
		else
		{
			foreach (int pos in unit.SoldierLvTable.m_AttackTarget)
			{
				if (SoldierPosType.Near.Equals((SoldierPosType)pos))
				{
					foreach (var item in NearSoldierDic.Values)
					{
						if (item && (unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf) == false))
						{
							return true;
						}
					}
				}
				else if (SoldierPosType.Middle.Equals((SoldierPosType)pos))
				{
					foreach (var item in MiddleSoldierDic.Values)
					{
						if (item && (unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf) == false))
						{
							return true;
						}
					}
				}
				else if (SoldierPosType.Far.Equals((SoldierPosType)pos))
				{
					foreach (var item in FarSoldierDic.Values)
					{
						if (item && (unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf) == false))
						{
							return true;
						}
					}
				}
			}

			foreach (var item in unit.Enemys)
			{
				if (item && (unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf) == false))
				{
					return true;
				}
			}
		}
		// isAttack changes only on the attack-type-3 path; the other path reaches here with false.
		return isAttack;
	}
	/// <summary>
	/// Picks a target. Attack type 3 returns GetMyObjUnit's ally. Otherwise, for each class in
	/// m_AttackTarget order, it takes the opposite-side unit outside Roll that is nearest the
	/// attacker, returns it at the first class that has one, and clears FightBack. Only when no
	/// listed class yields a unit does it fall back to unit.Enemys, setting FightBack to true if
	/// that finds one; FightBack is left unchanged when null is returned.
	/// </summary>
	public Unit GetSoldierUnit(Unit unit)
	{
		Unit target = null;
		Unit candidate = null;
		if (unit.SoldierLvTable.m_AttackType.Equals(3))
		{
			target = GetMyObjUnit(unit);
			return target;
		}

		foreach (int pos in unit.SoldierLvTable.m_AttackTarget)
		{
			if (SoldierPosType.Near.Equals((SoldierPosType)pos) && NearSoldierDic.Count > 0)
			{
				foreach (var item in NearSoldierDic.Values)
				{
					if (item && (!item.m_State.Equals(SoldierState.Roll)))
					{
						if (unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf) == false)
						{
							if (target == null)
							{
								target = item;
							}
							else
							{
								candidate = item;
								// The comparison is a strict <, so an equally distant later
								// candidate replaces the current target: of two enemies each 5
								// units away, the one enumerated last is kept.
								target = ((target.transform.position - unit.transform.position).magnitude <
									(candidate.transform.position - unit.transform.position).magnitude 
									? target : candidate);
							}
						}
					}
				}
				if (target)
				{
					unit.FightBack = false;
					return target;
				}
			}
			else if (SoldierPosType.Middle.Equals((SoldierPosType)pos) && MiddleSoldierDic.Count > 0)
			{
				foreach (var item in MiddleSoldierDic.Values)
				{
					if (item && (!item.m_State.Equals(SoldierState.Roll)))
					{
						if (unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf) == false)
						{
							if (target == null)
							{
								target = item;
							}
							else
							{
								candidate = item;
								target = ((target.transform.position - unit.transform.position).magnitude <
										(candidate.transform.position - unit.transform.position).magnitude ?
										target : candidate);
							}
						}
					}
				}
				if (target)
				{
					unit.FightBack = false;
					return target;
				}
			}
			else if (SoldierPosType.Far.Equals((SoldierPosType)pos) && FarSoldierDic.Count > 0)
			{
				foreach (var item in FarSoldierDic.Values)
				{
					if (item && (!item.m_State.Equals(SoldierState.Roll)))
					{
						if (unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf) == false)
						{
							if (target == null)
							{
								target = item;
							}
							else
							{
								candidate = item;
								target = ((target.transform.position - unit.transform.position).magnitude <
										(candidate.transform.position - unit.transform.position).magnitude ?
										target : candidate);
							}
						}
					}
				}
				if (target)
				{
					unit.FightBack = false;
					return target;
				}
			}
		}

		// Reached only when no targeted class produced a candidate, so target is still null here.
		foreach (var item in unit.Enemys)
		{
			// Applies the same Roll and side filters and the same nearest-wins rule as the class
			// scans, whatever class the enemy belongs to.
			if (item && (!item.m_State.Equals(SoldierState.Roll)) && (unit.SoldierInfo.IsSelf.Equals(item.SoldierInfo.IsSelf) == false))
			{
				if (target == null)
				{
					target = item;
				}
				else
				{
					candidate = item;
					target = ((target.transform.position - unit.transform.position).magnitude <
						(candidate.transform.position - unit.transform.position).magnitude ?
						target : candidate);

				}
			}
		}

		if (target)
		{
			unit.FightBack = true;
			return target;
		}
		return target;
	}


	/// <summary>
	/// Drops the UUID from the three class dictionaries, so targeting no longer sees the unit. With
	/// isLife true the unit stays in GameobjectDic, which is how Captive keeps a switched unit
	/// reachable by skills while re-filing it. Unknown UUIDs are ignored.
	/// </summary>
	public void RemoveSoldierData(string uuid, bool isLife = false)
	{
		if (FarSoldierDic.ContainsKey(uuid))
			FarSoldierDic.Remove(uuid);
		if (NearSoldierDic.ContainsKey(uuid))
			NearSoldierDic.Remove(uuid);
		if (MiddleSoldierDic.ContainsKey(uuid))
			MiddleSoldierDic.Remove(uuid);

		if (GameobjectDic.ContainsKey(uuid) && !isLife)
			GameobjectDic.Remove(uuid);
	}

	/// <summary>
	/// Returns every unit in GameobjectDic to SoldierPoolManager, then empties all the registries
	/// here and the two level dictionaries in PlayerManager. Pooling must come first because the
	/// clear drops the references this loop reads. A unit held in a class dictionary but not in
	/// GameobjectDic is cleared without being pooled.
	/// </summary>
	public static void ClearGameObjectList()
	{
		foreach (var o in Instance.GameobjectDic.Values)
		{
			SoldierPoolManager.Instance.EnqueuePoolUnit(o);
		}

		Instance.NearSoldierDic.Clear();
		Instance.BaoNuWaWaDic.Clear();
		Instance.TrapDic.Clear();
		Instance.MiddleSoldierDic.Clear();
		Instance.FarSoldierDic.Clear();
		Instance.GameobjectDic.Clear();
		Instance.ZiBaoJiDic.Clear();
		Instance.ShiYaoZheDic.Clear();
		Instance.DaXingXingDic.Clear();

		PlayerManager.GetInstance().SoldierLvDic.Clear();
		PlayerManager.GetInstance().RandomSkillLvDic.Clear();
	}

	/// <summary>
	/// 打开反隐技能
	/// </summary>
	public void FanGunBaON()
	{
		// Shows the Arrow object on every non-destroyed unit in GameobjectDic whose IsSelf is
		// false; FanGunBaOFF below hides them the same way. Units already taken out of
		// GameobjectDic, such as those hit by the FanGunBa skill, are not touched.
		foreach (var item in GameobjectDic.Values)
		{
			if (item)
			{
				if (!item.SoldierInfo.IsSelf)
				{
					item.Arrow.SetActive(true);
				}

			}

		}
	}

	/// <summary>
	/// 关闭反隐技能
	/// </summary>
	public void FanGunBaOFF()
	{
		foreach (var item in GameobjectDic.Values)
		{
			if (item)
			{
				if (!item.SoldierInfo.IsSelf)
				{
					item.Arrow.SetActive(false);
				}
			}
		}
	}
	/// <summary>
	/// 策反技能
	/// </summary>
	/// <param name="soldierUUID"></param>
	public void Captive(string soldierUUID)
	{
		// Switches a unit's side in place: IsSelf is flipped, SetHpType is called, and the unit is
		// taken out of the class dictionaries and added back. Removal must come first, because
		// AddSoldierUnit skips a UUID that is already present. After re-adding, the flipped IsSelf
		// makes every side filter treat the unit as the other team. An unknown UUID does nothing.
		if (GameobjectDic.ContainsKey(soldierUUID))
		{
			var subject = GameobjectDic[soldierUUID];
			subject.SoldierInfo.IsSelf = !subject.SoldierInfo.IsSelf;
			subject.SetHpType();
			RemoveSoldierData(subject.SoldierInfo.UUID, true);
			this.AddSoldierUnit(subject);
		}
	}

	//设置移动方向
	public void SetPlayerCameraByGroup()
	{
		// The non-group-one player gets a 180-degree yaw on the map and flag transforms, and the
		// camera moves to z +61.6 facing back. This mirrors the group-one placement at z -61.6
		// with no yaw; both keep the camera at height 60.2.
		if (!PlayerManager.GetInstance().IsGroupOne)
		{
			FlagGameManager.Instance.MapTF.eulerAngles = new Vector3(0, 180f, 0);
			FlagGameManager.Instance.FlogTF.localEulerAngles = new Vector3(0, 180f, 0);

			Camera.main.transform.position = new Vector3(0, 60.2f, 61.6f);
			Camera.main.transform.eulerAngles = CameraAnglesClient;
		}
		else
		{
			FlagGameManager.Instance.MapTF.eulerAngles = new Vector3(0, 0, 0);
			FlagGameManager.Instance.FlogTF.localEulerAngles = new Vector3(0, 0, 0);

			Camera.main.transform.position = new Vector3(0, 60.2f, -61.6f);
			Camera.main.transform.eulerAngles = CameraAnglesMain;
		}

	}

	//将字符串转换为Vector3
	public Vector3 StringToVector3(string str)
	{
		// Parses text such as "(1.5, 2, -3)": the brackets are stripped, the rest is split on
		// commas, and exactly three parts give (1.5, 2, -3). Any other count logs an error and
		// returns Vector3.zero, and a non-numeric part makes Convert.ToSingle throw. Parsing
		// follows the current culture, as does Vector3ToString, which writes the same three parts
		// without brackets.
		Vector3 _vector = Vector3.zero;
		str = str.Replace("(", "").Replace(")", "");
		string[] vectors = Regex.Split(str, ",");
		if (vectors.Length == 3)
		{
			_vector.x = Convert.ToSingle(vectors[0]);
			_vector.y = Convert.ToSingle(vectors[1]);
			_vector.z = Convert.ToSingle(vectors[2]);
		}
		else
		{
			Debug.LogError("坐标转化失败");
		}
		return _vector;
	}

	public string Vector3ToString(Vector3 vector)
	{
		return (vector.x.ToString() + "," + vector.y.ToString() + "," + vector.z.ToString());
	}

	public GameObject CreateReleaseSkillObj()
	{
		// Creates a marker under FlagGameManager and stores it in ReleaseSkillObj, replacing any
		// earlier reference; group one places it at z +13.7 and the other group at z -13.7.
		GameObject skillReleaseObj = GameObjectManager.CreateGameObject("ReleaseSkill", FlagGameManager.Instance.gameObject);
		skillReleaseObj.tag = "SkillRelease";
		if (PlayerManager.GetInstance().IsGroupOne)
		{
			skillReleaseObj.transform.position = new Vector3(0, 0.3f, 13.7f);
		}
		else
		{
			skillReleaseObj.transform.position = new Vector3(0, 0.3f, -13.7f);
		}
		ReleaseSkillObj = skillReleaseObj;
		return skillReleaseObj;
	}

	public GameObject CreateFlag()
	{
		GameObject obj = GameObjectManager.CreateGameObject("Flag", FlagGameManager.Instance.gameObject);
		obj.name = "Flag";
		obj.tag = "Flag";
		// The two placements mirror each other through the origin: (0.38, 0.35, -0.45) for group
		// one and (-0.38, 0.35, 0.45) otherwise.
		if (PlayerManager.GetInstance().IsGroupOne)
		{
			obj.transform.position = new Vector3(0.38f, 0.35f, -0.45f);
		}
		else
		{
			obj.transform.position = new Vector3(-0.38f, 0.35f, 0.45f);
		}
		return obj;
	}

	public GameObject CreateSpawn(Vector3 pos)
	{

		GameObject spawn = GameObjectManager.CreateGameObject("SpawnPos", FlagGameManager.Instance.gameObject);
		spawn.name = "Spawn";
		spawn.tag = "Spawn";
		spawn.transform.position = pos;
		return spawn;
	}

	public GameObject CreateSoldier(string soldierId, string playerId)
	{
		// Builds the object for one soldier. The creation sound plays only for the local player's
		// soldiers. A pooled object is reused when DequeuePoolUnit returns one; otherwise the
		// table's m_Res resource is created. No unit data is set here, only the name, tag, parent
		// and position.
		SoldierTableGenerate SoldierTable = DataGenerateManager<SoldierTableGenerate>.GetData(soldierId);
		if (playerId.Equals(PlayerManager.GetInstance().PlayerId))
			AudioPlayManager.PlaySFX2D(SoldierTable.m_CreateAS, 1f);

		GameObject obj = SoldierPoolManager.Instance.DequeuePoolUnit(soldierId);

		if (obj == null)
		{
			obj = GameObjectManager.CreateGameObject(SoldierTable.m_Res, FlagGameManager.Instance.gameObject);
		}
		else
		{
			// Reparenting puts pooled objects under the same parent as freshly created ones.
			obj.transform.parent = FlagGameManager.Instance.transform;
		}

		obj.name = "Soldier";
		obj.tag = "Soldier";
		if (playerId.Equals(PlayerManager.GetInstance().PlayerId))
		{
			// Random.Range with int arguments excludes the upper bound, so the offset from
			// SpawnPos is -5, 0 or +5 along x.
			obj.transform.position = PlayerManager.GetInstance().SpawnPos + new Vector3(UnityEngine.Random.Range(-1, 2) * 5, 0, 0);
		}
		else
		{
			if (IsAI)
			{
				obj.transform.position = PlayerManager.GetInstance().OtherSpawnPos + new Vector3(UnityEngine.Random.Range(-1, 2) * 5, 0, 0);

			}
			else
			{
				// A non-AI opponent's soldier is placed at (0, 0, -10001) instead of at a spawn
				// point.
				obj.transform.position = new Vector3(0, 0, -10001);
			}
		}
		return obj;
	}

	/// <summary>
	/// 检测点击UI
	/// </summary>
	public bool CheckUiObject()
	{
		// Returns true only when a mouse button or a touch began this frame and touch 0's finger
		// is over a UI element. Mouse clicks with no active touches never reach the EventSystem
		// check, so they always give false. When only the second touch began, the check still uses
		// touch 0.
		isOnUI = false;
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) ||
			(Input.touchCount > 0 && (Input.GetTouch(0).phase == UnityEngine.TouchPhase.Began
			|| (Input.touchCount > 1 && Input.GetTouch(1).phase == UnityEngine.TouchPhase.Began))))
		{
			//判断是否点击到UI   
			if (Input.touchCount > 0)
			{
				//判断是否点击到UI(根据手指 ID)   
				if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
				{
					isOnUI = true;
					return isOnUI;
				}

			}
			isOnUI = false;

		}
		return isOnUI;
	}

	public RaycastHit[] RaycastAll()
	{
		// Both ray casts read touch 0, so at least one touch must be active; otherwise GetTouch
		// throws.
		return Physics.RaycastAll(Camera.main.ScreenPointToRay(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0)));
	}

	public RaycastHit Raycast()
	{
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0));
		RaycastHit hit;
		// The bool result is dropped. When nothing is hit, the returned hit is the default value,
		// whose collider is null, so callers must check that.
		Physics.Raycast(ray, out hit);
		return hit;
	}


	/// <summary>
	/// 根据范围选择周边敌军
	/// </summary>
	/// <param name="pos">位置</param>
	/// <param name="R">半径</param>
	/// <param name="num">数量</param>
	/// <returns></returns>
	public List<string> SelectEnemySoldierId(bool isSelf, Vector3 pos, float R, int num = 0)
	{
		// Collects the UUIDs of Soldier-tagged colliders within R of pos whose side differs from
		// isSelf, in collider order. num caps the count, and zero or less means no cap: num 2 with
		// five enemies in range returns the first two found. Every Soldier-tagged collider must
		// carry a Unit, or the SoldierInfo access throws.
		List<string> ids = new List<string>();
		Collider[] colliders = Physics.OverlapSphere(pos, R);
		foreach (var collider in colliders)
		{
			if (collider.CompareTag("Soldier"))
			{
				Unit unit = collider.GetComponent<Unit>();
				if (ids.Count < num || num <= 0)
				{
					if (unit.SoldierInfo.IsSelf != isSelf)
					{
						ids.Add(unit.SoldierInfo.UUID);
					}
				}
			}
		}

		return ids;
	}
	/// <summary>
	/// 根据范围选择周边自己军
	/// </summary>
	/// <param name="pos">位置</param>
	/// <param name="R">半径</param>
	/// <returns></returns>
	public List<string> SelectSelfSoldierId(bool isSelf, Vector3 pos, float R)
	{
		// Same sphere scan as the overload above, but it keeps units whose IsSelf equals isSelf
		// and has no cap.
		List<string> ids = new List<string>();
		Collider[] colliders = Physics.OverlapSphere(pos, R);
		foreach (var collider in colliders)
		{
			if (collider.CompareTag("Soldier"))
			{
				Unit unit = collider.GetComponent<Unit>();
				if (unit.SoldierInfo.IsSelf == isSelf)
				{
					ids.Add(unit.SoldierInfo.UUID);
				}
			}
		}
		return ids;
	}

	/// <summary>
	/// 根据优先级查找数量指定字典里的敌军
	/// </summary>
	/// <returns></returns>
	public List<string> SelectEnemySoldierId(bool isSelf, int num)
	{
		// Takes up to num opposite-side units from GameobjectDic in shuffled order, so repeated
		// calls can pick different subsets; num of zero or less takes them all.
		List<string> list = new List<string>();

		foreach (Unit unit in RandomSort(GameobjectDic).Values)
		{
			if (list.Count < num || num <= 0)
			{
				if (unit.SoldierInfo.IsSelf != isSelf)
				{
					list.Add(unit.SoldierInfo.UUID);
				}
			}
		}
		return list;
	}
	/// <summary>
	/// Shuffles by repeatedly moving a random entry from a copy of dic into a new dictionary,
	/// leaving dic unchanged. Each round walks the copy with ElementAt, so the cost grows with the
	/// square of the entry count. A dictionary built only by adds enumerates in insertion order,
	/// which is what carries the shuffled order to the caller.
	/// </summary>
	private Dictionary<string, Unit> RandomSort(Dictionary<string, Unit> dic)
	{
		Dictionary<string, Unit> newDic = new Dictionary<string, Unit>();
		Dictionary<string, Unit> source = new Dictionary<string, Unit>(dic);
		while (source.Count > 0)
		{
			int randomIndex = UnityEngine.Random.Range(0, source.Count);
			newDic.Add(source.ElementAt(randomIndex).Key, source.ElementAt(randomIndex).Value);
			source.Remove(source.ElementAt(randomIndex).Key);
		}
		return newDic;
	}



	/// <summary>
	/// 技能特效
	/// </summary>
	/// <param name="skillLvId"></param>
	public void CreateSkillPS(string skillLvId, Dictionary<string, object> data)
	{
		// Plays the visuals and spawns the objects for one skill cast described by data, chosen by
		// the level table's m_SkillGroup. data["targetUid"] is read before the switch, so every
		// call needs that key even for skills that ignore targets, or the indexer throws; cases
		// also read playerId, skillObjUid, pos and trapType as they need them. Per-target effects
		// attach only to UUIDs found in GameobjectDic, and other ids are skipped.
		var obj = default(GameObject);

		SkillLvTableGenerate SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(skillLvId);
		var ids = (IList)data["targetUid"];
		switch ((SkillType)SkillLvTable.m_SkillGroup)
		{
			case SkillType.ZiBaoJi:
				// The ZiBaoJi object starts at the caster's spawn, SpawnPos for the local player
				// and OtherSpawnPos otherwise, with IsSelf set to match before Go is called.
				obj = GameObjectManager.CreateGameObject("ZiBaoJi", FlagGameManager.Instance.gameObject);
				obj.name = "ZiBaoJi";
				ZiBaoJi ziBaoJi = obj.GetComponent<ZiBaoJi>();
				ziBaoJi.SkillLvTable = SkillLvTable;
				ziBaoJi.transform.localScale = Vector3.one * 1.3f;
				ziBaoJi.SkillObjUid = data["skillObjUid"].ToString();
				if (PlayerManager.GetInstance().PlayerId.Equals(data["playerId"].ToString()))
				{
					obj.transform.position = PlayerManager.GetInstance().SpawnPos;
					ziBaoJi.IsSelf = true;
				}
				else
				{
					obj.transform.position = PlayerManager.GetInstance().OtherSpawnPos;
					ziBaoJi.IsSelf = false;
				}
				ziBaoJi.Go();
				if (!ZiBaoJiDic.ContainsKey(ziBaoJi.SkillObjUid))
					ZiBaoJiDic.Add(ziBaoJi.SkillObjUid, ziBaoJi);
				break;
			case SkillType.BingDongle:
				// The sound plays only when there is at least one target id. Each effect is scaled
				// to its target and gets no timed Destroy in this case, unlike the FuLu and KongHe
				// effects, which are removed after 1.5 seconds.
				if (ids.Count > 0)
				{
					AudioPlayManager.PlaySFX2D("Skill_SD_12001");
				}
				foreach (var id in ids)
				{
					var SoldierId = id.ToString();
					if (Instance.GameobjectDic.ContainsKey(SoldierId))
					{
						var man = Instance.GameobjectDic[SoldierId];
						var res = GameObjectManager.CreateGameObject("Skill_Res_12001");
						res.name = "Skill_Res_12001";
						res.transform.localScale = man.transform.localScale;
						res.transform.parent = man.transform;
						res.transform.localPosition = Vector3.zero;
					}
				}
				break;
			case SkillType.FuLu:
				if (ids.Count > 0)
				{
					AudioPlayManager.PlaySFX2D("Skill_SD_13001");
				}
				foreach (var id in ids)
				{
					var SoldierId = id.ToString();
					if (Instance.GameobjectDic.ContainsKey(SoldierId))
					{
						var man = Instance.GameobjectDic[SoldierId];
						var res = GameObjectManager.CreateGameObject("Skill_Res_13001");
						res.name = "Skill_Res_13001";
						res.transform.localScale = man.transform.localScale;
						res.transform.parent = man.transform;
						res.transform.localPosition = Vector3.zero;
						Destroy(res, 1.5f);
					}
				}
				break;
			case SkillType.MeiHuo:
				// MeiHuo and KongHe play their sound even when ids is empty.
				AudioPlayManager.PlaySFX2D("Skill_SD_14001");
				foreach (var id in ids)
				{
					var SoldierId = id.ToString();
					if (Instance.GameobjectDic.ContainsKey(SoldierId))
					{
						var man = Instance.GameobjectDic[SoldierId];
						var res = GameObjectManager.CreateGameObject("Skill_Res_14001");
						res.name = "Skill_Res_14001";
						res.transform.localScale = man.transform.localScale;
						res.transform.parent = man.transform;
						res.transform.localPosition = Vector3.zero;

					}
				}
				break;
			case SkillType.KongHe:
				AudioPlayManager.PlaySFX2D("Skill_SD_15001");
				foreach (var id in ids)
				{
					var SoldierId = id.ToString();
					if (Instance.GameobjectDic.ContainsKey(SoldierId))
					{
						var man = Instance.GameobjectDic[SoldierId];
						var res = GameObjectManager.CreateGameObject("Skill_Res_15001");
						res.name = "Skill_Res_15001";
						res.transform.localScale = man.transform.localScale;
						res.transform.parent = man.transform;
						res.transform.localPosition = Vector3.zero;
						Destroy(res, 1.5f);
					}
				}
				break;
			case SkillType.OMYGOD:
				if (PlayerManager.GetInstance().PlayerId.Equals(data["playerId"].ToString()))
				{
					AudioPlayManager.PlaySFX2D("Skill_SD_16001");
				}
				// The bomb is created one second later through DelayedFunc; the lambda captures
				// data and SkillLvTable and assigns obj only after this method has returned. sign
				// mirrors z by the local group: a local caster in group one drops it at z 2.5, a
				// local caster in group two at z -2.5, and an opponent's cast lands at the
				// opposite z.
				GameManager.DelayedFunc(1f, (args) =>
				{
					obj = GameObjectManager.CreateGameObject("ZhaDan", FlagGameManager.Instance.gameObject);
					obj.name = "ZhaDan";
					Bomb bomb = obj.GetComponent<Bomb>();
					int sign;
					if (PlayerManager.GetInstance().IsGroupOne)
					{
						sign = 1;
					}
					else
					{
						sign = -1;
					}
					if (PlayerManager.GetInstance().PlayerId.Equals(data["playerId"].ToString()))
					{
						obj.transform.position = new Vector3(0, 15, 2.5f * sign);
						bomb.isSelf = true;
					}
					else
					{
						obj.transform.position = new Vector3(0, 15, -2.5f * sign);
						bomb.isSelf = false;
					}
					AudioPlayManager.PlaySFX2D("Omygod技能");
					bomb.Down(SkillLvTable);
				});
				break;
			case SkillType.ChouDan:
				AudioPlayManager.PlaySFX2D("Skill_SD_17001");
				foreach (var id in ids)
				{
					var SoldierId = id.ToString();
					if (Instance.GameobjectDic.ContainsKey(SoldierId))
					{
						var man = Instance.GameobjectDic[SoldierId];
						var res = GameObjectManager.CreateGameObject("Skill_Res_17001");
						res.name = "Skill_Res_17001";
						res.transform.localScale = man.transform.localScale;
						res.transform.parent = man.transform;
						res.transform.localPosition = Vector3.up * 0.616f;
						// m_Time is treated as milliseconds here and in the later cases, so 2500
						// keeps the effect for 2.5 seconds; the effect sits 0.616 above the
						// target's pivot.
						Destroy(res, SkillLvTable.m_Time / 1000f);
					}
				}
				break;
			case SkillType.LeiJi:
				AudioPlayManager.PlaySFX2D("Skill_SD_18001");
				obj = GameObjectManager.CreateGameObject("Skill_Res_18001");
				// The effect is placed at the parsed pos and destroyed after 0.7 seconds.
				obj.transform.position = StringToVector3(data["pos"].ToString());
				Destroy(obj, 0.7f);
				foreach (var id in ids)
				{
					var SoldierId = id.ToString();
					if (Instance.GameobjectDic.ContainsKey(SoldierId))
					{
						// Returning ends CreateSkillPS, and nothing follows the switch, so the
						// method finishes with the effect already placed whether or not a target
						// is found.
						return;
					}
				}
				break;
			case SkillType.HaLiLuYa:
				if (PlayerManager.GetInstance().PlayerId.Equals(data["playerId"].ToString()))
				{
					AudioPlayManager.PlaySFX2D("Skill_SD_19001");
				}
				foreach (var id in ids)
				{
					var SoldierId = id.ToString();
					if (Instance.GameobjectDic.ContainsKey(SoldierId))
					{
						var man = Instance.GameobjectDic[SoldierId];
						var res = GameObjectManager.CreateGameObject("Skill_Res_19001");
						res.transform.localScale = man.transform.localScale;
						res.transform.parent = man.transform;
						res.transform.localPosition = Vector3.up * 0.14f;
						Destroy(res, 1.4f);
					}
				}
				break;
			case SkillType.ShuiShi:
				AudioPlayManager.PlaySFX2D("Skill_SD_21001");
				obj = GameObjectManager.CreateGameObject("Skill_Res_21001");
				// Placed and timed like the LeiJi effect, but kept for 1.5 seconds.
				obj.transform.position = StringToVector3(data["pos"].ToString());
				Destroy(obj, 1.5f);
				foreach (var id in ids)
				{
					var SoldierId = id.ToString();
					if (Instance.GameobjectDic.ContainsKey(SoldierId))
					{
						return;
					}
				}
				break;
			case SkillType.FanGunBa:
				if (ids.Count > 0)
				{
					AudioPlayManager.PlaySFX2D("Skill_SD_22001");
				}

				foreach (var id in ids)
				{
					var soldierId = id.ToString();
					// Only units still in GameobjectDic are converted, so a unit already handled
					// by an earlier FanGunBa cast is skipped, because RemoveSoldierData below
					// drops it from that dictionary.
					if (GameobjectDic.ContainsKey(soldierId))
					{
						Unit unit = GameobjectDic[soldierId];

						// Removes the unit from every registry, including GameobjectDic, and
						// disables its Unit behaviour and its attack timer, which runs on while the
						// behaviour is disabled. The added FanGunBa component keeps the side flag.
						RemoveSoldierData(soldierId);
						unit.enabled = false;
						unit.CancelInvoke("SoldierAttackSpeed");
						unit.gameObject.AddComponent<FanGunBa>().isSelf = unit.SoldierInfo.IsSelf;

					}
				}
				break;
			case SkillType.HandOfGod:
				AudioPlayManager.PlaySFX2D("Skill_SD_23001");
				// The resource depends on who cast the skill, while the position depends only on
				// the local group, mirrored through the origin; the effect is destroyed after 1.5
				// seconds.
				if (PlayerManager.GetInstance().PlayerId.Equals(data["playerId"].ToString()))
				{
					obj = GameObjectManager.CreateGameObject("Skill_Res_23001", FlagGameManager.Instance.gameObject);
				}
				else
				{
					obj = GameObjectManager.CreateGameObject("Skill_Res_23002", FlagGameManager.Instance.gameObject);
				}
				if (PlayerManager.GetInstance().IsGroupOne)
				{
					obj.transform.position = new Vector3(0.27f, 9.76f, -0.48f);
				}
				else
				{
					obj.transform.position = new Vector3(-0.27f, 9.76f, 0.48f);
				}
				Destroy(obj, 1.5f);
				break;
			case SkillType.JingXiXianJin:
				obj = GameObjectManager.CreateGameObject("Skill_Res_24001", FlagGameManager.Instance.gameObject);
				obj.name = "Trap";
				var pos = StringToVector3(data["pos"].ToString());
				// Only the z of the parsed position is kept: "(3, 1, -4)" places the trap at (0,
				// 0, -4).
				pos.x = 0;
				pos.y = 0;
				obj.transform.position = pos;
				var trap = obj.GetComponent<Trap>();
				trap.TrapId = data["skillObjUid"].ToString();
				trap.Init(SkillLvTable.m_Time / 1000f);
				trap.SetType(Convert.ToInt32(data["trapType"]));

				if (!TrapDic.ContainsKey(trap.TrapId))
				{
					TrapDic.Add(trap.TrapId, trap);
				}
				

				// Only the local caster's trap gets a trigger BoxCollider here; an opponent's trap
				// has isSelf cleared and gets no collider from this method.
				if (PlayerManager.GetInstance().PlayerId.Equals(data["playerId"].ToString()))
				{
					var collider = obj.AddComponent<BoxCollider>();
					collider.isTrigger = true;
				}
				else
				{
					trap.isSelf = false;
				}
				break;
			case SkillType.BaoNuWaWa:
				obj = GameObjectManager.CreateGameObject("BaoNuWaWa", FlagGameManager.Instance.gameObject);
				obj.name = "BaoNuWaWa";
				// Placed at the parsed pos with no side flag set here, then registered by Id.
				obj.transform.position = StringToVector3(data["pos"].ToString());
				var baoNuWaWa = obj.GetComponent<BaoNuWaWa>();
				baoNuWaWa.Id = data["skillObjUid"].ToString();
				baoNuWaWa.Init(SkillLvTable.m_Time / 1000f);
				if (!BaoNuWaWaDic.ContainsKey(baoNuWaWa.Id))
				{
					BaoNuWaWaDic.Add(baoNuWaWa.Id, baoNuWaWa);
				}
				break;
			case SkillType.ShiYaoZhe:
				obj = GameObjectManager.CreateGameObject("ShiYaoZhe", FlagGameManager.Instance.gameObject);
				obj.name = "ShiYaoZhe";
				var shiYaoZhe = obj.GetComponent<ShiYaoZhe>();
				shiYaoZhe.Id = data["skillObjUid"].ToString();
				shiYaoZhe.SkillLvTable = SkillLvTable;
				// Starts at the caster's spawn, chosen the same way as for ZiBaoJi.
				if (PlayerManager.GetInstance().PlayerId.Equals(data["playerId"].ToString()))
				{
					obj.transform.position = PlayerManager.GetInstance().SpawnPos;
				}
				else
				{
					obj.transform.position = PlayerManager.GetInstance().OtherSpawnPos;
				}
				shiYaoZhe.Init(SkillLvTable.m_Time / 1000f);
				if (!ShiYaoZheDic.ContainsKey(shiYaoZhe.Id))
					ShiYaoZheDic.Add(shiYaoZhe.Id, shiYaoZhe);

				break;
			case SkillType.DaXingXingWang:

				obj = GameObjectManager.CreateGameObject("DaXingXing", FlagGameManager.Instance.gameObject);
				obj.name = "DaXingXing";
				var daXingXing = obj.GetComponent<DaXingXing>();
				int sign;
				if (PlayerManager.GetInstance().IsGroupOne)
				{
					sign = 1;
				}
				else
				{
					sign = -1;
				}
				if (PlayerManager.GetInstance().PlayerId.Equals(data["playerId"].ToString()))
				{
					// A local caster's object faces OtherSpawnPos and an opponent's faces
					// SpawnPos, using GetRotateAngle on the spawn position taken as a direction
					// from the origin. Its z of ±1.6 is mirrored by group like the OMYGOD bomb.
					obj.transform.eulerAngles = Vector3.up * GetRotateAngle(PlayerManager.GetInstance().OtherSpawnPos);
					obj.transform.position = new Vector3(0, 0, 1.6f * sign);
					daXingXing.IsSelf = true;
				}
				else
				{
					obj.transform.eulerAngles = Vector3.up * GetRotateAngle(PlayerManager.GetInstance().SpawnPos);
					obj.transform.position = new Vector3(0, 0, -1.6f * sign);
					daXingXing.IsSelf = false;
				}
				daXingXing.Id = data["skillObjUid"].ToString();
				daXingXing.Init(SkillLvTable.m_Time / 1000f);
				if (!DaXingXingDic.ContainsKey(daXingXing.Id))
					DaXingXingDic.Add(daXingXing.Id, daXingXing);
				break;
			case SkillType.ZhanZhenMiwu:
				// The fog object is created only for players other than the caster: at z 6.5 for
				// group one and -6.5 otherwise, kept in FogObj, and destroyed after m_Time. The
				// caster's own client instead starts the buff countdown on MainUiWindow when that
				// window exists.
				if (!PlayerManager.GetInstance().PlayerId.Equals(data["playerId"].ToString()))
				{
					obj = GameObjectManager.CreateGameObject("Skill_Res_28001", FlagGameManager.Instance.gameObject);
					obj.name = "Skill_Res_28001";
					if (PlayerManager.GetInstance().IsGroupOne)
					{
						obj.transform.position = new Vector3(0, 5.5f, 6.5f);
					}
					else
					{
						obj.transform.position = new Vector3(0, 5.5f, -6.5f);
					}
					FogObj = obj;
					obj.SetActive(true);
					Destroy(obj, SkillLvTable.m_Time / 1000f);
				}
				else
				{
					if (MainUiWindow.Instance != null)
						MainUiWindow.Instance.buffItem.Init(SkillLvTable.m_Time / 1000f);
				}
				break;
			case SkillType.GanShe:
				if (PlayerManager.GetInstance().PlayerId.Equals(data["playerId"].ToString()))
				{
					// Only the caster's client runs FlagManager.GanShe, for m_Time after the
					// millisecond conversion.
					FlagManager.Instance.GanShe(SkillLvTable.m_Time / 1000f);
				}
				break;
			default:
				break;
		}
	}

	public void AddTxtTextByFileInfo_S(string txtText)
	{
	}

	public void AddTxtTextByFileInfo_C(string txtText)
	{
	}

	/// <summary>
	/// 屏幕震动
	/// </summary>
	public void ShakeCamera()
	{
		// Enabling the ShakeCamera component on the main camera starts the shake; the camera must
		// carry that component, or GetComponent returns null and this throws.
		Camera.main.GetComponent<ShakeCamera>().enabled = true;
	}

	/// <summary>
	/// 画扇形
	/// </summary>
	/// <param name="tf">参考轴点</param>
	/// <param name="angle">角度</param>
	/// <param name="density">密度，值越大扇面越光滑（大于等于2）</param>
	public static void DrawRaySector(LineRenderer line, Transform tf, float angle, int density, int length)
	{
		//一共density组射线
		float unitAngle = angle / density / 2;
		// unitAngle splits each half of the sector into density steps: angle 90 with density 3
		// gives 15 degrees, so rays go out at 0, ±15, ±30 and ±45. Debug.DrawRay shows them only
		// as editor debug lines, while the LineRenderer outline below is what appears in the game.
		Debug.DrawRay(tf.position, tf.forward * length, Color.green);
		for (int i = 1; i <= density; i++)
		{
			Debug.DrawRay(tf.position, Quaternion.Euler(0, -unitAngle * i, 0) * tf.forward * length, Color.green);
			Debug.DrawRay(tf.position, Quaternion.Euler(0, unitAngle * i, 0) * tf.forward * length, Color.green);
		}
		// The outline has 2*density+3 points and starts and ends at tf.position. For density 3
		// that is 9 points: the apex, the +45, +30 and +15 edges, the forward point, the -15, -30
		// and -45 edges, and the apex again, which closes the fan.
		Vector3[] posArray = new Vector3[density * 2 + 3];
		posArray[0] = tf.position;
		for (int i = density; i >= 1; i--)
		{
			posArray[density - i + 1] = tf.position + Quaternion.Euler(0, unitAngle * i, 0) * tf.forward * length;
		}
		posArray[density + 1] = tf.position + tf.forward * length;
		for (int i = 1; i <= density; i++)
		{
			posArray[density + 1 + i] = tf.position + Quaternion.Euler(0, -unitAngle * i, 0) * tf.forward * length;
		}
		line.positionCount = (density * 2 + 3);
		posArray[density * 2 + 3 - 1] = tf.position;
		line.startWidth = 0.1f;
		line.endWidth = 0.1f;
		line.SetPositions(posArray);
	}

	/// <summary>
	/// 射线检测
	/// </summary>
	/// <param name="tf">参考轴点</param>
	/// <param name="angle">角度</param>
	/// <param name="density">密度</param>
	/// <returns></returns>
	public static List<string> RaycastSector(Transform tf, float angle, float density, int length)
	{
		// Casts the same fan of rays as DrawRaySector and gathers each UUID once, keeping only
		// units with IsSelf false and a SoldierId other than "13001". density is a float, but the
		// loop steps in whole numbers: angle 90 with density 2.5 gives unitAngle 18 and rays at 0,
		// ±18 and ±36, so the outer rays stop short of ±45.
		List<string> ids = new List<string>();
		float unitAngle = angle / density / 2;

		var allHits = Physics.RaycastAll(tf.position, tf.forward, length);
		for (int i = 0, count = allHits.Length; i < count; ++i)
		{
			RaycastHit hitInfo = allHits[i];
			if (hitInfo.collider.CompareTag("Soldier"))
			{
				var unit = hitInfo.transform.GetComponent<Unit>();
				if (!unit.SoldierInfo.IsSelf && !unit.SoldierInfo.SoldierId.Equals("13001") && !ids.Contains(unit.SoldierInfo.UUID))
				{
					ids.Add(unit.SoldierInfo.UUID);
				}
			}
		}
		for (int i = 1; i <= density; i++)
		{
			RaycastHit[] hitInfos = Physics.RaycastAll(tf.position, Quaternion.Euler(0, unitAngle * i, 0) * tf.forward, length);
			foreach (var hitInfo in hitInfos)
			{
				if (hitInfo.collider.CompareTag("Soldier"))
				{
					var unit = hitInfo.transform.GetComponent<Unit>();
					if (!unit.SoldierInfo.IsSelf && !unit.SoldierInfo.SoldierId.Equals("13001") && !ids.Contains(unit.SoldierInfo.UUID))
					{
						ids.Add(unit.SoldierInfo.UUID);
					}
				}
			}
			RaycastHit[] hitInfos2 = Physics.RaycastAll(tf.position, Quaternion.Euler(0, -unitAngle * i, 0) * tf.forward, length);
			foreach (var hitInfo in hitInfos2)
			{
				if (hitInfo.collider.CompareTag("Soldier"))
				{
					var unit = hitInfo.transform.GetComponent<Unit>();
					if (!unit.SoldierInfo.IsSelf && !unit.SoldierInfo.SoldierId.Equals("13001") && !ids.Contains(unit.SoldierInfo.UUID))
					{
						ids.Add(unit.SoldierInfo.UUID);
					}
				}
			}
		}

		return ids;
	}

	/// <summary>
	/// 设置相机正交大小
	/// </summary>
	public static void SetOrthographicSize()
	{
		// Keeps the visible width fixed. width is 20.12812 * 1080 / 2280, about 9.534, and
		// orthographicSize is half the visible height, so the visible width is 2 * size *
		// Screen.width / Screen.height = 2 * width, about 19.07 world units. A 1080x2280 screen
		// gets size 20.128, and a 1080x1920 screen about 16.95.
		float height = 20.12812f;
		float width = height * 1080 / 2280;
		Camera.main.orthographicSize = (Screen.height * width) / Screen.width;
	}


	public float GetRotateAngle(Vector3 vector)
	{
		// Returns the yaw in degrees that turns +z toward a vector on the xz plane. The negation
		// flips SignedAngle's direction, so (1, 0, 0) gives 90 and (-1, 0, 0) gives -90.
		return -Vector3.SignedAngle(vector.normalized, Vector3.forward, Vector3.up);
	}

	public static void DelayedFunc(float time, AnimCallBack callBack)
	{
		// Queues callBack to run once time seconds of frame time have passed. It goes through
		// Instance, so a GameManager must exist in the scene, and callbacks run only while that
		// object's Update is being called.
		var data = new AnimData { m_totalTime = time, m_callBack = callBack };
		Instance.animList.Add(data);
	}

	// Update is called once per frame
	void Update()
	{
		// Counts each entry down by Time.deltaTime and fires it on the first frame that finds it
		// at or below zero, one frame after the countdown crosses zero. With time 1 and 0.5-second
		// frames, the entry reaches 0.5, then 0, and fires on the third frame. Count is read on
		// every pass, so entries added by a callback are visited in the same loop.
		for (var i = 0; i < animList.Count; ++i)
		{
			if (animList[i].m_totalTime <= 0)
			{
				var data = animList[i];
				data.ExecuteCallBack();
				removeList.Add(data);
			}
			else
				animList[i].m_totalTime -= Time.deltaTime;
		}

		// Fired entries are removed only after the loop, so indices stay valid while iterating.
		for (var i = 0; i < removeList.Count; ++i)
			animList.Remove(removeList[i]);
		removeList.Clear();
	}

	//初始化重置管理器数据
	public static void ClearUserData()
	{
		// Clears each per-user data manager, then, if the login window is open, calls its MoveMain
		// and FormationClear.
		AchievementDataManager.GetInstance().Clear();
		BackpackManager.GetInstance().Clear();
		DailyTaskManager.GetInstance().Clear();
		FriendManager.GetInstance().Clear();
		GroupDataManager.GetInstance().Clear();
		MailDataManager.GetInstance().Clear();
		RankManager.GetInstance().Clear();
		ShopManager.GetInstance().Clear();
		SkinManager.GetInstance().Clear();
		SkillDataManager.GetInstance().Clear();
		if (LoginWindow.Instance != null)
		{
			LoginWindow.Instance.MoveMain();
			LoginWindow.Instance.FormationClear();
		}
	}

	public bool IsDeviceModel()
	{
		bool iPhoneX = false;
		// Matches SystemInfo.deviceModel against each listed identifier as a substring; the loop
		// does not stop at the first match, which leaves the result the same.
		string[] models = { "iPhone10,3", "iPhone10,6", "iPhone11,2", "iPhone11,4", "iPhone11,6", "iPhone11,8", "iPhone12,1", "iPhone12,3", "iPhone12,5" };
		foreach (string item in models)
		{
			if (SystemInfo.deviceModel.Contains(item))
			{
				iPhoneX = true;
			}
		}
		return iPhoneX;
	}

	public static string GetPropertiesName(string key)
	{
		// Maps the six keys Icon_Class_00 to Icon_Class_05 to their display labels; any other key
		// gives an empty name.
		string name = "";
		if (key.Equals("Icon_Class_00"))
			name = "夺旗";
		else if (key.Equals("Icon_Class_01"))
			name = "远程";
		else if (key.Equals("Icon_Class_02"))
			name = "治疗";
		else if (key.Equals("Icon_Class_03"))
			name = "机动";
		else if (key.Equals("Icon_Class_04"))
			name = "群体攻击";
		else if (key.Equals("Icon_Class_05"))
			name = "单体攻击";

		return name;
	}

	public static void RateToOther(string appPkg, string marketPkg)
	{
	}

	public static string GetLanguageByString(string key)
	{
		// Picks the column by the LanguageType preference, with double quotes stripped: 0 or an
		// unset preference (GetInt then returns 0) gives m_Chinese, 1 gives m_English and 2 gives
		// m_Complex. Any other value returns a fixed message instead of text. A row whose m_key is
		// null is treated as missing, and the key is returned inside a message.
		TranslationTableGenerate table = DataGenerateManager<TranslationTableGenerate>.GetData(key);
		if (table.m_key != null)
		{
			if (PlayerPrefs.GetInt("LanguageType") == 0)
			{
				return table.m_Chinese.Replace("\"", "");
			}
			else if (PlayerPrefs.GetInt("LanguageType") == 1)
			{
				return table.m_English.Replace("\"", "");
			}
			else if (PlayerPrefs.GetInt("LanguageType") == 2)
			{
				return table.m_Complex.Replace("\"", "");
			}
			else
			{
				return "没有这类语种";
			}
		}
		else
		{
			return "没有翻译Key:" + key;
		}
	}
}
