/*
 * Tracks the skins owned by each soldier as a nested map, from soldier id to skin id to item,
 * behind a lazily created singleton. InitSoldierSkinData merges server rows into the map and
 * rebuilds a sorted list of soldier ids. ChangeSoldierSkinState moves the worn mark using
 * CurSoldierID and OldSkinId, which the caller sets first. GetEquipSkin and GetWeaponSkin pick the
 * skin to show for one slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkinManager
{
    private static SkinManager mInstance;

    public Dictionary<int, Dictionary<string, SkinItemData>> SoldierSkinDataDic =
        new Dictionary<int, Dictionary<string, SkinItemData>>();

    public ArrayList SoldierSkinDataArr = new ArrayList();

    public static SkinManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new SkinManager();
        }

        return mInstance;
    }

    public void Clear()
    {
        // Only the map is emptied; SoldierSkinDataArr keeps its ids until the next load.
        this.SoldierSkinDataDic.Clear();
    }

    public int CurSoldierID = 0;
    public string OldSkinId;
    public string CurSkinId;

    public void InitSoldierSkinData(IList list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            Dictionary<string, object> info = (Dictionary<string, object>) list[i];
            SkinItemData item = new SkinItemData();
            item.skinId = info["skinId"].ToString();
            item.soldierId = info["soldierId"].ToString();
            item.skinWearState = (SkinWaerState) Convert.ToInt32(info["state"]);
            item.num = Convert.ToInt32(info["num"]);

            // soldierId must be numeric, since int.Parse throws otherwise; an existing skin entry
            // is replaced, so a repeated row keeps its last values.
            if (SoldierSkinDataDic.ContainsKey(int.Parse(item.soldierId)))
            {
                if (SoldierSkinDataDic[int.Parse(item.soldierId)].ContainsKey(item.skinId))
                {
                    SoldierSkinDataDic[int.Parse(item.soldierId)][item.skinId] = item;
                }
                else
                {
                    SoldierSkinDataDic[int.Parse(item.soldierId)].Add(item.skinId, item);
                }
            }
            else
            {
                SoldierSkinDataDic.Add(int.Parse(item.soldierId), new Dictionary<string, SkinItemData>());
                SoldierSkinDataDic[int.Parse(item.soldierId)].Add(item.skinId, item);
            }
        }

        // Ids come back ascending: soldiers 3, 1, 2 give [1, 2, 3], stored as boxed ints.
        SoldierSkinDataArr = new ArrayList();
        SoldierSkinDataArr.AddRange(SoldierSkinDataDic.Keys);
        SoldierSkinDataArr.Sort();
    }

    public void ChangeSoldierSkinState(int soldierId, string replaceSkinId)
    {
        // The old skin is reset before the new one is marked, so passing the same soldier and skin
        // leaves it worn. When CurSoldierID is a key, OldSkinId must not be null, since
        // ContainsKey throws on a null key.
        if (SoldierSkinDataDic.ContainsKey(CurSoldierID) &&
            SoldierSkinDataDic[CurSoldierID].ContainsKey(OldSkinId))
        {
            // SkinItemData is a class, so this edits the stored object in place.
            SoldierSkinDataDic[CurSoldierID][OldSkinId].skinWearState = SkinWaerState.Active;
        }

        if (SoldierSkinDataDic.ContainsKey(soldierId) &&
            SoldierSkinDataDic[soldierId].ContainsKey(replaceSkinId))
        {
            SoldierSkinDataDic[soldierId][replaceSkinId].skinWearState = SkinWaerState.AlreadyWorn;
        }
    }

    public string GetEquipSkin(int soldId)
    {
        string str = "";

        if (SoldierSkinDataDic.ContainsKey(soldId))
        {
            // The worn skin of the Equip type returns at once; otherwise the last skin seen with
            // m_FragmentCount 0 is kept. Example: a free skin A, then a worn skin B, gives B; A
            // alone gives A; no match or an unknown soldier gives an empty string.
            foreach (var item in SoldierSkinDataDic[soldId])
            {
                if (DataGenerateManager<SkinTableGenerate>.GetData(item.Key).m_SkinType == (int)SkinToggleState.Equip)
                {
                    if (item.Value.skinWearState == SkinWaerState.AlreadyWorn)
                    {
                        str = item.Value.skinId;
                        break;
                    }
                    else if (DataGenerateManager<SkinTableGenerate>.GetData(item.Key).m_FragmentCount == 0)
                    {
                        str = item.Key;
                    }
                }
            }
        }

        return str;
    }

    public string GetWeaponSkin(int soldId)
    {
        string str = "";

        if (SoldierSkinDataDic.ContainsKey(soldId))
        {
            // Same rule as GetEquipSkin, applied to the weapon type.
            foreach (var item in SoldierSkinDataDic[soldId])
            {
                if (DataGenerateManager<SkinTableGenerate>.GetData(item.Key).m_SkinType == (int)SkinToggleState.weapon)
                {
                    if (item.Value.skinWearState == SkinWaerState.AlreadyWorn)
                    {
                        str = item.Value.skinId;
                        break;
                    }
                    else if (DataGenerateManager<SkinTableGenerate>.GetData(item.Key).m_FragmentCount == 0)
                    {
                        str = item.Key;
                    }
                }
            }
        }

        return str;
    }
}

public class SkinItemData
{
    public string skinId;
    public string soldierId;
    public SkinWaerState skinWearState;
    public int num;
}
