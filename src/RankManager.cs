/*
 * Keeps the ranking lists as a lazily created singleton and finds the player's own row.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankManager
{
    private static RankManager mInstance;

    public static RankManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new RankManager();
        }
        return mInstance;
    }

    public List<RankItemData> RankItems = new List<RankItemData>();
    public List<RankItemData> AddRankItems = new List<RankItemData>();
    public int selfRankOrder = 1; //自己排名
    public int clickUUid;//点击玩家记录uuid

    /// <summary>
    /// Scans for the first item whose rankOrder equals selfRankOrder; with no match it returns 0,
    /// the same as a match on the first row. Example: orders 5, 6, 7 and selfRankOrder 6 give 1.
    /// </summary>
    public int ReturnIndexByOrder()
    {
        int index = 0;
        for (int i = 0; i < RankItems.Count; i++)
        {

            if (this.selfRankOrder == RankItems[i].rankOrder)
            {
                index = i;
                break;
            }

        }
        return index;
    }

    public void Clear()
    {
        RankItems.Clear();
        AddRankItems.Clear();
    }
}
