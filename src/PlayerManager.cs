/*
 * In-memory store for the player and the current match: profile, currencies, stage, opponent,
 * spawn and flag positions, and upgrade levels. Exp and Level fire their refresh events only when
 * the value changes, while Coin and Diamond fire on every assignment. Writing the public exp or
 * level field directly skips the event. Other fields are plain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager
{
	private static PlayerManager mInstance;

	public static PlayerManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new PlayerManager();
		}
		return mInstance;
	}

	public string Name;
	public string HeadId;
	public string HeadKuangId;
	public string PlayerId;
    /// <summary>
    /// Starts at -1 so the first real value, 0 included, differs and fires RefreshExp; level works
    /// the same way.
    /// </summary>
    public int exp = -1; 
	public int level=-1;
    private int coin;
    public int stage;
	public int beforeStage;
	public int stageLevel;
	public int firstStage;
	public int winNum;
	public GuideState GuiState;
	public int seasonID;
	public int Exp
	{
		get { return exp; }
		set
		{
			// Skips the event when the value is unchanged.
			if (exp != value)
			{
				exp = value;
				GlobalEvent.DispatchEvent(UIEventType.RefreshExp);
			}
			
		}
	}
	public int Level
	{
		get { return level; }
		set
		{
			if (level != value)
			{
				level = value;
				GlobalEvent.DispatchEvent(UIEventType.RefreshLevel);
			}
		}
	}
    public int Coin
    {
        get { return coin; }
        set
        {
            // Dispatches even when the same value is assigned again.
            coin = value;
            GlobalEvent.DispatchEvent(UIEventType.RefreshCoin);
        }
    }
	private int diamond;
	public int Diamond
	{
		get { return diamond; }
		set
		{
			diamond = value;
			GlobalEvent.DispatchEvent(UIEventType.RefreshDiamond);
		}
	}
	public string PhizGroupId;
	public System.Collections.IList PhizGroup;
	public int trophy;
	public string RoomId;
	public string EnemyId;
	public string EnemyName;
	public string EnemyLv;
	public int EnemyStage;
	public string EnemyHeadId;
	public string EnemyHeadKuangId;
	public long startTime;

	public int ResourceLv;
	public float ResNum;
	/// <summary>
	/// 受击点
	/// </summary>
	public Vector3 SpawnPos = Vector3.zero;
	/// <summary>
	/// 受击点
	/// </summary>
	public Vector3 OtherSpawnPos = Vector3.zero;
	/// <summary>
	/// 老家的旗子坐标 用于AI 特效
	/// </summary>
	public Vector3 FlagPos = Vector3.zero;
    //判断是不是第一组配置
    public Boolean IsGroupOne =true;
    /// <summary>
    /// 基础资源升级
    /// </summary>
    public int ResLv=1;
	//士兵升级
	public Dictionary<string, int> SoldierLvDic = new Dictionary<string, int>();
	/// <summary>
	/// Keyed by int, each entry carrying its own id and level; FixedSkillLvDic maps skill id to
	/// level.
	/// </summary>
	public Dictionary<int, RandomSkillItem> RandomSkillLvDic = new Dictionary<int, RandomSkillItem>();
	public Dictionary<string, int> FixedSkillLvDic = new Dictionary<string, int>();
}
public class RandomSkillItem
{
	public string id;
	public int lv;
}
