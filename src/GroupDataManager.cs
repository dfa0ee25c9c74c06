/*
 * Holds formation groups in memory: soldier ids and skill ids per group id, the group ids known
 * locally, and the group in use. InitGroupData merges a server message into these. The Set and
 * Remove methods keep each list free of duplicates. Clear resets everything, including the current
 * id to an empty string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class GroupDataManager
{
	private static GroupDataManager mInstance;
	/// <summary>
	/// 技能
	/// </summary>
	public Dictionary<string, List<string>> SkillDic = new Dictionary<string, List<string>>();
	/// <summary>
	/// 军队排列
	/// </summary>
	public Dictionary<string, List<string>> SoldierDic = new Dictionary<string, List<string>>();
	/// <summary>
	/// 当前编组ID
	/// </summary>
	public string CurUseGroupId = "";
	/// <summary>
	/// 本地已保存的类别阵型ID的缓存，为了允许本地没有的展示
	/// </summary>
	public List<string> SaveGroupId = new List<string>();

	public static GroupDataManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new GroupDataManager();
		}
		return mInstance;
	}


	public void Clear()
	{
		SkillDic.Clear();
		SoldierDic.Clear();
        SaveGroupId.Clear();
		CurUseGroupId = "";
    }

	/// <summary>
	/// 初始化军团信息
	/// </summary>
	/// <param name="data"></param>
	public void InitGroupData(InputNetworkMessageEvent data)
	{
		//当前编组军队 string string
		foreach (System.Collections.IDictionary formation in (System.Collections.IList)data.Data["formations"])
		{
			// Soldiers are added to any list already there, so calling this again without Clear
			// merges rather than replaces.
			string groupId = formation["formationId"].ToString();
            foreach (var item in (System.Collections.IList)(formation["soldier"]))
            {
                SetSoldier(groupId,item.ToString());
            }
			// Called after the soldier loop, so a formation with no soldiers is still listed in
			// SaveGroupId but gets no SoldierDic entry.
			SetGroupId(groupId);
		}
        //当前编组军队
		CurUseGroupId = data.Data["curformation"].ToString();
	}

	public void SetGroupId(string groupId)
	{
		if (!SaveGroupId.Contains(groupId))
		{
			SaveGroupId.Add(groupId);
		}
	}

	/// <summary>
	/// Adds a soldier once per group and creates the group's list on first use.
	/// </summary>
	public void SetSoldier(string groupId, string soldierId)
	{
		if (SoldierDic.ContainsKey(groupId))
		{
			if (!SoldierDic[groupId].Contains(soldierId))
			{
				SoldierDic[groupId].Add(soldierId);
			}

		}
		else
		{
			List<string> tempListSoldier = new List<string>() { soldierId };
			SoldierDic.Add(groupId, tempListSoldier);
		}
	}

	/// <summary>
	/// Does nothing when the group or soldier is absent; an emptied list stays in the dictionary.
	/// </summary>
	public void RemoveSoldier(string groupId, string soldierId)
	{
		if (SoldierDic.ContainsKey(groupId))
		{
			if (SoldierDic[groupId].Contains(soldierId))
			{
				SoldierDic[groupId].Remove(soldierId);
			}
		}
	}

	/// <summary>
	/// InitGroupData does not fill SkillDic; skill entries come in through this method, with the
	/// same no-duplicate rule as soldiers.
	/// </summary>
	public void SetSkill(string groupId, string skillId)
	{
		if (SkillDic.ContainsKey(groupId))
		{
			if (!SkillDic[groupId].Contains(skillId))
			{
				SkillDic[groupId].Add(skillId);
			}
		}
		else
		{
			List<string> tempListSkill = new List<string>() { skillId };
			SkillDic.Add(groupId, tempListSkill);
		}
	}

	public void RemoveSkill(string groupId, string skillId)
	{
		if (SkillDic.ContainsKey(groupId))
		{
			if (SkillDic[groupId].Contains(skillId))
			{
				SkillDic[groupId].Remove(skillId);
			}
		}
	}


}
