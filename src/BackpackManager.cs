/*
 * Holds the player's goods in memory keyed by unique id, with lookups by uid, by item id and by
 * item type. AddGood merges counts into an existing uid, and several uids may share one item key,
 * which GetNumForId sums.
 */
using System;
using System.Collections.Generic;

public class BackpackManager
{
	private static BackpackManager mInstance;

	/// <summary>
	/// Keyed by uid; Good.key is the item id and can repeat across uids.
	/// </summary>
	private Dictionary<string, Good> GoodDic = new Dictionary<string, Good>();

	public static BackpackManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new BackpackManager();
		}
		return mInstance;
	}


	public void Clear()
	{
		GoodDic.Clear();
	}

	public void AddGood(string key, Good good)
	{
		// For an existing uid only the count is added; the stored Good object is kept and the
		// incoming one is not stored.
		if (GoodDic.ContainsKey(key))
		{
			GoodDic[key].count += good.count;
		}
		else
		{
			GoodDic.Add(key, good);
		}
	}

	public Dictionary<string, Good> GetTypeGood(ItemType itemType)
	{
		// A new dictionary each call, holding the same Good objects as the store.
		Dictionary<string, Good> temp = new Dictionary<string, Good>();
		foreach (var item in GoodDic)
		{
			if (item.Value.itemType.Equals(itemType))
			{
				temp.Add(item.Key, item.Value);
			}
		}
		return temp;
	}
	/// <summary>
	/// 根据ID获取物品数量
	/// </summary>
	/// <param name="itemId"></param>
	/// <returns></returns>
	public int GetNumForId(string itemId)
	{
		int count = 0;
		// Sums across uids. Example: two entries with key "A" and counts 3 and 4 give 7.
		foreach (var item in GoodDic.Values)
		{
			if (item.key.Equals(itemId))
			{
				count += item.count;
			}
		}
		return count; 
	}

	/// <summary>
	/// 根据UID获取物品数量
	/// </summary>
	/// <param name="itemUid"></param>
	/// <returns></returns>
	public int GetNumForUid(string itemUid)
	{
		int count = 0;
		if (GoodDic.ContainsKey(itemUid))
		{
			count = GoodDic[itemUid].count;
		}

		return count;
	}

	/// <summary>
	/// 获取物品
	/// </summary>
	/// <param name="itemUid"></param>
	/// <returns></returns>
	public Good GetItem(string itemUid)
	{
		if (IsHave(itemUid))
		{
			return GoodDic[itemUid];
		}
		return null;
	}

	/// <summary>
	/// 是否有该物品
	/// </summary>
	/// <param name="itemUid"></param>
	/// <returns></returns>
	public bool IsHave(string itemUid)
	{
		if (GoodDic.ContainsKey(itemUid))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the live dictionary, not a copy.
	/// </summary>
	public Dictionary<string, Good> GetAll()
	{
		return GoodDic;
	}


	public List<string> GetHeadKuang()
	{
		List<string> temp=new List<string>();
		foreach (var item in GoodDic.Values)
		{
			if (item.itemType==ItemType.HeadKuang)
			{
				// Keeps each HeadKuang item key once, in the order first seen.
				if (!temp.Contains(item.key))
				{
					temp.Add(item.key);
				}
				
			}
		}
		return temp;
	}
	
}
