/*
 * Keeps each achievement's progress from server messages in a store keyed by achievement id, and
 * works out from the achievement table which row it has reached and which threshold comes next.
 * InitData fills the store from flat count and status lists. SetCount replaces a count and flags
 * rows passed by that update. SetStatus records a claim time and shows the rewards of the row held
 * in tableKey. Each scan walks GetAllData and stops at the first row of the type whose m_Param is
 * above the count, so the result depends on the order the table yields rows.
 */
using System;
using System.Collections.Generic;

public class AchievementDataManager
{
	/// <summary>
	/// Created on the first GetInstance call and kept from then on; Clear empties the data but
	/// keeps this instance.
	/// </summary>
	private static AchievementDataManager mInstance;

	public static AchievementDataManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new AchievementDataManager();
            
		}
		return mInstance;
	}
	/// <summary>
	/// 成就项
	/// </summary>
	private Dictionary<int, AchievementData> achievementDatas = new Dictionary<int, AchievementData>();

	/// <summary>
	/// 成就初始化
	/// </summary>
	/// <param name="data"></param>
	public void InitData(InputNetworkMessageEvent data)
	{
        // Both lists are flat pairs: an achievement id at an even index and its value at the next
        // index.
        System.Collections.IList counts = (System.Collections.IList)data.Data["counts"];
        System.Collections.IList status = (System.Collections.IList)data.Data["status"];
        // Steps by two, so an odd trailing element makes counts[i + 1] go out of range.
        for (int i = 0; i < counts.Count; i+=2)
        {
			int type = Convert.ToInt32(counts[i]);
			if (!achievementDatas.ContainsKey(type))
			{
				AchievementData achievement = new AchievementData();
				achievement.count = Convert.ToInt32(counts[i + 1]);
				achievement.achieveid = type;
				// Example: rows of this type with m_Param 5, 10, 20 and count 12: rows 5 and 10
				// are reached, so tableKey is the key of row 10; 20 is above 12, so nextCount
				// becomes 20 and the scan stops. If the count passes every row, nextCount ends at
				// the last row's m_Param.
				foreach (var item in DataGenerateManager<AchieveTableGenerate>.GetAllData())
				{
					if (item.Value.m_Type.Equals(achievement.achieveid))
					{
						//已经领取过
						if (achievement.count >= item.Value.m_Param)
						{
							//领取的
							achievement.tableKey = item.Key;
							achievement.nextCount = item.Value.m_Param;
						}
						else
						{
							//第一个未领取的
							achievement.nextCount = item.Value.m_Param;
							break;
						}
					}
				}
				achievementDatas.Add(type, achievement);
			}
            else {
				AchievementData achievement = achievementDatas[type];
				foreach (var item in DataGenerateManager<AchieveTableGenerate>.GetAllData())
				{
					if (item.Value.m_Type.Equals(achievement.achieveid))
					{
						//已经领取过
						if (achievement.count >= item.Value.m_Param)
						{
							//领取的
							achievement.tableKey = item.Key;
							achievement.nextCount = item.Value.m_Param;
						}
						else
						{
							//第一个未领取的
							achievement.nextCount = item.Value.m_Param;
							break;
						}
					}
				}
			}
		}
        // Status pairs carry a time per id; ids that have no stored entry are skipped.
        for (int i = 0; i < status.Count; i+=2)
        {
			int type = Convert.ToInt32(status[i]);
			if (achievementDatas.ContainsKey(type))
			{
				achievementDatas[type].time = Convert.ToInt64(status[i + 1]);
			}
		}
	}

	/// <summary>
	/// 成就次数刷新
	/// </summary>
	/// <param name="data"></param>
	public void SetCount(InputNetworkMessageEvent data)
	{
		int type = Convert.ToInt32(data.Data["countid"]);
		if (achievementDatas.ContainsKey(type))
		{
			AchievementData achievement = achievementDatas[type];
			int tempCount = Convert.ToInt32(data.Data["count"]);
			// The first branch tests the old stored count, since the new one is written only after
			// the loop.
			foreach (var item in DataGenerateManager<AchieveTableGenerate>.GetAllData())
			{				
				if (item.Value.m_Type.Equals(achievement.achieveid))
				{
					//已经领取过
					if (achievement.count >= item.Value.m_Param)
					{
						//领取的
						achievement.tableKey = item.Key;
						achievement.nextCount = item.Value.m_Param;
					}
					//未领取刚达到
					else if (tempCount >= item.Value.m_Param)
					{
						achievement.tableKey = item.Key;
						achievement.nextCount = item.Value.m_Param;
						// Only ever set to true in this file; nothing here resets it.
						achievement.isUp = true;
					}
					else
					{
						//第一个未领取的
						achievement.nextCount = item.Value.m_Param;
						break;
					}
				}
			}
			// Stored after the scan so the branches above compared against the previous value.
			achievement.count = tempCount;
		}
	}

	/// <summary>
	/// 领奖成功
	/// </summary>
	/// <param name="data"></param>
	public void SetStatus(InputNetworkMessageEvent data)
	{
		int type = Convert.ToInt32(data.Data["achieveid"]);
		if (achievementDatas.ContainsKey(type))
        {
            AchievementData achievement = achievementDatas[type];
			achievement.time = Convert.ToInt64(data.Data["time"]);
			//获取本次物品列表
			System.Collections.IList items = new List<System.Object>();
			// Each reward string has its quotes removed and is split on commas; the first two
			// fields are appended to items as a flat pair.
			foreach (var key in DataGenerateManager<AchieveTableGenerate>.GetData(achievement.tableKey).m_Reward)
			{
				string[] reward = key.Replace("\"","").Split(',');
				items.Add(reward[0]);
				items.Add(reward[1]);
			}
						//趴出箱子
			if (GetBoxItemWindow.Instance == null)
			{
				UIManager.OpenUIWindow<GetBoxItemWindow>();
			}
			GetBoxItemWindow.Instance.CreateItemObj(items);

		}
	}
	public Dictionary<int, AchievementData> GetAll()
	{
		// Returns the live dictionary, so callers' changes alter the store itself.
		return achievementDatas;
	}

	public AchievementData GetItem(int id)
	{
		if (achievementDatas.ContainsKey(id))
		{
			return achievementDatas[id];
		}
		return null;
	}

	public void Clear()
	{
		achievementDatas.Clear();
	}
}

/// <summary>
/// One achievement's state; tableKey stays null until a table row is reached, and nextCount holds
/// the next threshold, or the last one once all are passed.
/// </summary>
public class AchievementData 
{
    /// <summary>
    /// 成就ID
    /// </summary>
    public int achieveid;
    /// <summary>
    /// 结束时间  , 如果为0，则表示还未完成
    /// </summary>
    public long time;
    /// <summary>
    /// 成就项对应的次数
    /// </summary>
    public int count;
	/// <summary>
	/// 目前成就状态
	/// </summary>
	public int nextCount;

	/// <summary>
	/// Key of the highest table row whose m_Param the count has reached; SetStatus reads its
	/// rewards from this row.
	/// </summary>
	public string tableKey;

	/// <summary>
	/// 目前成就状态
	/// </summary>
	public bool isUp;
}
