/*
 * Keeps the player's soldier and skill levels and activation flags, keyed by id, in two
 * dictionaries behind a lazily created singleton. The toggle argument of each public method picks
 * the soldier map when it equals SkillToggleState.Soldier and the skill map otherwise.
 * InitSkillData loads a map from server rows, and the Change methods edit single entries.
 * Activation changes re-sort the map so that active entries enumerate first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class SkillDataManager
{
    private static SkillDataManager mInstance;
    public Dictionary<string, SoldierDicData> soldierDicData = new Dictionary<string, SoldierDicData>();
    public Dictionary<string, SkillData> skillData = new Dictionary<string, SkillData>();

    public static SkillDataManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new SkillDataManager();
        }
        return mInstance;
    }

    public void Clear()
    {
        soldierDicData.Clear();
        skillData.Clear();
    }

    private void soldierDicDataListSort()
    {
        // OrderByDescending is stable, so entries with equal flags keep their prior relative
        // order; the rebuilt dictionary replaces the field, so references taken to the old one no
        // longer see updates.
        soldierDicData = soldierDicData.OrderByDescending(u => u.Value.SoldierDicisActive)
            .ToDictionary(u => u.Key, u => u.Value);
    }

    private void SkillDataListSort()
    {
        skillData = skillData.OrderByDescending(u => u.Value.SkillDicisActive)
            .ToDictionary(u => u.Key, u => u.Value);
    }

    public void InitSkillData(IList list, int toggle)
    {
        string keyStr;
        if (toggle == (int)SkillToggleState.Soldier)
        {
            soldierDicData.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                SoldierDicData data;
                // Only rows whose table entry has m_JoinWar equal to 1 are kept; a repeated id
                // throws ArgumentException from Add, and values go through ToString so both
                // numeric and string payloads parse.
                IDictionary dic = (IDictionary)list[i];
                keyStr = dic["id"].ToString();
                if (DataGenerateManager<SoldierTableGenerate>.GetData(keyStr).m_JoinWar == 1)
                {
                    data.SoldierLv = System.Convert.ToInt32(dic["level"].ToString());
                    data.SoldierDicisActive = System.Convert.ToInt32(dic["isActivate"].ToString()); ;
                    soldierDicData.Add(keyStr, data);
                }
            }
            soldierDicDataListSort();
        }
        else
        {
            skillData.Clear();

            for (int i = 0; i < list.Count; i++)
            {
                SkillData data;
                var dic = (IDictionary)list[i];
                keyStr = dic["id"].ToString();
                // Same filter as the soldier branch, using the skill table's m_JionWar field.
                if (DataGenerateManager<SkillTableGenerate>.GetData(keyStr).m_JionWar == 1)
                {
                    data.SkillLv = System.Convert.ToInt32(dic["level"].ToString());
                    data.SkillDicisActive = System.Convert.ToInt32(dic["isActivate"].ToString()); ;
                    skillData.Add(keyStr, data);
                }
            }
            SkillDataListSort();
        }
    }

    public void ChangeSkillData(string key, int level, int toggle)
    {
        if (toggle == (int)SkillToggleState.Soldier)
        {
            if (soldierDicData.ContainsKey(key))
            {
                // The entries are structs, so the edited copy must be written back; an unknown key
                // is ignored, and no re-sort happens because level is not the sort key.
                var data = soldierDicData[key];
                data.SoldierLv = level;
                soldierDicData[key] = data;
            }
        }
        else
        {
            if (skillData.ContainsKey(key))
            {
                var data = skillData[key];
                data.SkillLv = level;
                skillData[key] = data;
            }
        }
    }

    public void ChangeSoldierDicisActiveData(string key, int isActive, int toggle)
    {
        if (toggle == (int)SkillToggleState.Soldier)
        {
            if (soldierDicData.ContainsKey(key))
            {
                var data = soldierDicData[key];
                data.SoldierDicisActive = isActive;
                soldierDicData[key] = data;
            }
            // Re-sorting runs even when the key is missing.
            this.soldierDicDataListSort();
        }
        else
        {
            if (skillData.ContainsKey(key))
            {
                var data = skillData[key];
                data.SkillDicisActive = isActive;
                skillData[key] = data;
            }
            this.SkillDataListSort();
        }
    }

    public int GetSoldierDicisActiveData(string key, int toggle)
    {
        if (toggle == (int)SkillToggleState.Soldier)
        {
            if (soldierDicData.ContainsKey(key))
            {
                return soldierDicData[key].SoldierDicisActive;
            }
        }
        else
        {
            if (skillData.ContainsKey(key))
            {
                return skillData[key].SkillDicisActive;
            }
        }

        // An unknown key returns 0, so callers cannot tell it from an entry whose flag is 0.
        return 0;
    }

    /// <summary>
    /// m_LV and m_LvId are parallel arrays: the index of the first level equal to level picks the
    /// id. Example: m_LV {1, 2, 3} and level 2 give m_LvId[1]. A level not in the table returns an
    /// empty string.
    /// </summary>
    public string GetLvID(string key, int level, int toggle)
    {
        string lvId = "";
        if (toggle == (int)SkillToggleState.Soldier)
        {
            SoldierTableGenerate soldTable = DataGenerateManager<SoldierTableGenerate>.GetData(key);
            for (int i = 0; i < soldTable.m_LV.Length; i++)
            {
                if (level == soldTable.m_LV[i])
                {
                    lvId = soldTable.m_LvId[i];
                    break;
                }
            }
        }
        else
        {
            SkillTableGenerate skillTable = DataGenerateManager<SkillTableGenerate>.GetData(key);

            for (int i = 0; i < skillTable.m_LV.Length; i++)
            {
                if (level == skillTable.m_LV[i])
                {
                    lvId = skillTable.m_LVId[i];
                    break;
                }
            }
        }

        return lvId;
    }
}




/// <summary>
/// Value type: reading it from the dictionary yields a copy.
/// </summary>
public struct SoldierDicData
{
    public int SoldierLv;
    public int SoldierDicisActive;
}

public struct SkillData
{
    public int SkillLv;
    public int SkillDicisActive;
}
