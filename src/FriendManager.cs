/*
 * Keeps the friend list and pending friend applications in memory. The removal methods search by
 * uuid and return the removed entry, and Contains looks only at applications. curFriendItemData
 * holds a selected entry that is set from outside this class.
 */
using System.Collections.Generic;

public class FriendManager
{
	private static FriendManager mInstance;

	public static FriendManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new FriendManager();
		}
		return mInstance;
	}
	public List<FriendItemData> FriendList = new List<FriendItemData>();
	public List<FriendItemData> ApplyFriendList = new List<FriendItemData>();

	public FriendItemData curFriendItemData;
	/// <summary>
	/// If several entries share the uuid, the last one is removed; if none match, Remove(null)
	/// leaves the list as it was and null is returned.
	/// </summary>
	public FriendItemData RemoveFriend(int uuid)
	{
		FriendItemData found = null;
		for (int i = 0; i < FriendList.Count; i++)
		{
			if (uuid == FriendList[i].uuid)
			{
				found = FriendList[i];
			}
		}
		FriendList.Remove(found);
		return found;
	}
	/// <summary>
	/// Same search and removal rule as RemoveFriend, on the application list.
	/// </summary>
	public FriendItemData RemoveApplyFriend(int uuid)
	{
		FriendItemData found = null;
		for (int i = 0; i < ApplyFriendList.Count; i++)
		{
			if (uuid == ApplyFriendList[i].uuid)
			{
				found = ApplyFriendList[i];
			}
		}
		ApplyFriendList.Remove(found);
		return found;
	}

	/// <summary>
	/// Checks only ApplyFriendList; the long argument is compared with each int uuid widened to
	/// long.
	/// </summary>
	public bool Contains(long uuid)
	{
		bool isContains = false;
		for (int i = 0; i < ApplyFriendList.Count; i++)
		{
			if (uuid == ApplyFriendList[i].uuid)
			{
				isContains = true;
				break;
			}
		}
		return isContains;
	}

	public void Clear()
	{
		FriendList.Clear();
		ApplyFriendList.Clear();
	}
}
public class FriendItemData
{
	public int uuid;
	public string name;
	public int trophyCount;
	public string titleName;
	public string stage;
	public string stageLevel;
	public string headURL;
	public string headKuangID;
	public long onLineTime;
	public string level;
}
