/*
 * Applies server replies and pushes to the client's state and UI: each public Data_ method takes
 * one InputNetworkMessageEvent, reads its fields from the Data dictionary by string key, and
 * converts them with ToString plus int/float/long.Parse or Convert. Results go into singleton
 * managers (PlayerManager, GameManager, FriendManager, RankManager, mail, skill, shop and task
 * managers), and then any UI window whose static Instance currently exists is refreshed. Several
 * handlers reply by sending another request through NetworkManager.SendMessage with an "actionId"
 * entry, and some write state that a later handler reads, such as beforeStage set at login and
 * compared after a match. Battle handlers look up live units by uid in
 * GameManager.Instance.GameobjectDic and ignore uids that are not registered. A field read through
 * ToString or Parse that is absent or malformed throws, so the steps after it in that handler do
 * not run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;

namespace NetworkDataMsg
{
/// <summary>
/// Holds no fields; every handler reads only its event argument and the shared singletons, so one
/// instance can serve all messages.
/// </summary>
public class NetworkData
{

    public NetworkData()
    {
        
    }

    /// <summary>
    /// Sends four follow-up requests in this order, each a dictionary carrying only an actionId;
    /// the incoming payload is not read.
    /// </summary>
    public void Data_10002(InputNetworkMessageEvent data)
    {
		NetworkManager.SendMessage(new Dictionary<string, object> { { "actionId", 10183 } });
		NetworkManager.SendMessage(new Dictionary<string, object> { { "actionId", 10091 } });
		NetworkManager.SendMessage(new Dictionary<string, object> { { "actionId", "10155" } });
		NetworkManager.SendMessage(new Dictionary<string, object> { { "actionId", 10169 } });
	}

	/// <summary>
	/// Handles the login payload: closes the login form, fills the player, sign-in and daily-task
	/// managers, then resumes the beginner guide at the stored stage and finally checks whether the
	/// player is still in a room.
	/// </summary>
	public void Data_10184(InputNetworkMessageEvent data)
	{
		UserLoginWindow.Close();
		GameManager.Instance.IsLogin = true;
		LoginWindow.Instance.m_uiRoot.SetActive(true);
		// signinDay and todaySignin go through int.Parse on their string form, so a non-numeric
		// value throws here before any player field is set.
		SignInManager.GetInstance().signDay = int.Parse(data.Data["signinDay"].ToString());
		SignInManager.GetInstance().TodaySignIn = int.Parse(data.Data["todaySignin"].ToString());
		PlayerManager.GetInstance().Name = data.Data["name"].ToString();
		PlayerManager.GetInstance().HeadId = data.Data["headURL"].ToString();
		PlayerManager.GetInstance().HeadKuangId = data.Data["headFrame"].ToString();
		PlayerManager.GetInstance().Coin = int.Parse(data.Data["coin"].ToString());
		PlayerManager.GetInstance().Diamond = int.Parse(data.Data["ingot"].ToString());
		PlayerManager.GetInstance().Level = int.Parse(data.Data["level"].ToString());
		PlayerManager.GetInstance().Exp = int.Parse(data.Data["exp"].ToString());
		PlayerManager.GetInstance().PlayerId = data.Data["playerId"].ToString();
		PlayerManager.GetInstance().PhizGroupId = data.Data["curPhiz"].ToString();
		PlayerManager.GetInstance().trophy = Convert.ToInt32(data.Data["trophy"]);
		// The same stage value is written to both stage and beforeStage; Data_10070 later compares
		// beforeStage with the stage reported after a match to decide whether to refresh the rank
		// display.
		PlayerManager.GetInstance().stage = int.Parse(data.Data["stage"].ToString());
		PlayerManager.GetInstance().beforeStage = int.Parse(data.Data["stage"].ToString());
		PlayerManager.GetInstance().stageLevel = int.Parse(data.Data["stageLevel"].ToString());
		PlayerManager.GetInstance().winNum = int.Parse(data.Data["winNum"].ToString());
		// The integer newPlayer value is cast straight to GuideState, and the chain of checks
		// below picks which guide sequence to resume from it.
		PlayerManager.GetInstance().GuiState = (GuideState)int.Parse(data.Data["newPlayer"].ToString());
		DailyTaskManager.GetInstance().DailyTaskLevel = Convert.ToInt32(data.Data["activity"]);
		DailyTaskManager.GetInstance().IsOpenBox = Convert.ToBoolean(data.Data["isOpenBox"]);
		// Analytics receive the id, name and level only after PlayerManager holds them, so these
		// calls must stay below the assignments.
		TalkingdataInitialization.SetUserPlayerId(PlayerManager.GetInstance().PlayerId);
		TalkingdataInitialization.SetUserName(PlayerManager.GetInstance().Name);
		TalkingdataInitialization.SetUserLv(PlayerManager.GetInstance().Level);
		// HomeWindow.Instance is tested as a Unity object, so a destroyed window counts as absent
		// and LoginData is skipped.
		if (HomeWindow.Instance)
		{
			HomeWindow.Instance.LoginData();
		}
		// Guide stage one opens the guide, shows the first talk line and advances to the next step
		// after a 3 second delay.
		if (PlayerManager.GetInstance().GuiState == GuideState.one)
		{
			UIManager.OpenUIWindow<GuideWindow>();
			if (GuideWindow.Instance != null)
			{
				GuideWindow.Instance.initGuideEventArray();
				GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_15"), 1, false);
				// The delayed callback uses GuideWindow.Instance as it is after 3 seconds, not the
				// instance checked just above.
				GameManager.DelayedFunc(3f, delegate
				{
					GuideWindow.Instance.Next(2, GuideState.one);
				});
			}
		}
		else if (PlayerManager.GetInstance().GuiState == GuideState.two)
		{
			if (GuideWindow.Instance == null)
			{
				UIManager.OpenUIWindow<GuideWindow>();
			}
			GuideWindow.Instance.Restore();
			GuideWindow.Instance.HideTalk(8);
			GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_10"), 8, false);
			GuideWindow.Instance.AddGuide(HomeWindow.Instance.GetGameObject("PVPBtn"));
			GuideWindow.Instance.Next(2, GuideState.two, -1);
		}
		else if (PlayerManager.GetInstance().GuiState == GuideState.three)
		{
			// With 250 coins or fewer the upgrade guide is not shown; instead the server is told
			// to move the guide to stage four. For example Coin 250 sends the request, Coin 251
			// opens the soldier-upgrade guide.
			if (PlayerManager.GetInstance().Coin <= 250)
			{
				NetworkManager.SendMessage(new Dictionary<string, object>
			{
				{
					"actionId",
					"10125"
				},
				{
					"stage",
					(int)GuideState.four
				}
			});
			}
			else
			{
				UIManager.OpenUIWindow<GuideWindow>();
				if (GuideWindow.Instance != null)
				{
					GuideWindow.Instance.Restore();
					GuideWindow.Instance.initUpgradeSoldierGuideEventArray();
					GuideWindow.Instance.Next(2, GuideState.three);
				}
			}
		}
		else if (PlayerManager.GetInstance().GuiState == GuideState.four)
		{
			if (GuideWindow.Instance == null)
			{
				UIManager.OpenUIWindow<GuideWindow>();
			}
			GuideWindow.Instance.Restore();
			GuideWindow.Instance.AddGuide(HomeWindow.Instance.GetGameObject("PVPBtn"));
			GuideWindow.Instance.Next(2, GuideState.four, -1);
		}
		else if (PlayerManager.GetInstance().GuiState == GuideState.five)
		{
			if (GuideWindow.Instance == null)
			{
				UIManager.OpenUIWindow<GuideWindow>();
			}
			if (GuideWindow.Instance != null)
			{
				GuideWindow.Instance.Restore();
				GuideWindow.Instance.initUpgradeSkillGuideEventArray();
				GuideWindow.Instance.Next(2, GuideState.five, -1);
			}
		}
		// roomId "0" means the player is in no room; any other id is stored so a later reconnect
		// can use it.
		string roomId = data.Data["roomId"].ToString();
		// leaveTime is parsed but not used further in this handler.
		float leaveTime = float.Parse(data.Data["leaveTime"].ToString());
		PlayerManager.GetInstance().RoomId = roomId;
		// With no room, a guest account whose guide has passed stage five is prompted to bind an
		// account; the bind window opens only from the message box callback.
		if (roomId.Equals("0"))
		{
			if (GameManager.Instance.isTourist && PlayerManager.GetInstance().GuiState > GuideState.five)
			{
				MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_30"), GameManager.GetLanguageByString("MessageBox_31"), delegate
				{
					UIManager.OpenUIWindow<BindTouristAccountWindow>();
				});
			}
		}
		else if (FlagGameManager.Instance == null)
		{
			DisconnectWindow.ShowPVPDisconnect();
		}
	}

	/// <summary>
	/// Maps the registration or binding result code to a message box; codes other than the three
	/// handled cases show nothing.
	/// </summary>
	public void Data_10032(InputNetworkMessageEvent data)
	{
		switch ((ErrorCode)int.Parse(data.Data["code"].ToString()))
		{
		// On successful registration the password is saved and the registration form is returned
		// from; both calls need UserLoginWindow.m_Instance to be open.
		case ErrorCode.SUCCESS_Register:
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_2"), delegate
			{
			});
			UserLoginWindow.m_Instance.SavePassword();
			UserLoginWindow.m_Instance.OnClickreturnBtn(new InputUIOnClickEvent());
			break;
		case ErrorCode.Already_Register:
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_3"), delegate
			{
			});
			break;
		// Binding a guest account saves the password through the static BindTouristAccountWindow
		// method before the confirmation appears.
		case ErrorCode.SUCCESS_Bind:
			BindTouristAccountWindow.SavePassword();
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_29"), delegate
			{
			});
			break;
		}
	}

	/// <summary>
	/// Handles forced logout codes; the loading indicator is hidden first for every code, including
	/// unhandled ones.
	/// </summary>
	public void Data_10084(InputNetworkMessageEvent data)
	{
		ErrorCode errorCode = (ErrorCode)int.Parse(data.Data["code"].ToString());
		LogingWindow.HideLoging();
		switch (errorCode)
		{
		// RepeatLogin tears down at once: windows are closed via a global event, and user data is
		// cleared only if the client still thought it was logged in.
		case ErrorCode.RepeatLogin:
			GlobalEvent.DispatchEvent(UIEventType.CloseWindow);
			if (GameManager.Instance.IsLogin)
			{
				GameManager.ClearUserData();
				GameManager.Instance.IsLogin = false;
				// IsLogoutLogin is set together with IsLogin = false so the login flow can tell
				// this is a return after logout.
				GameManager.IsLogoutLogin = true;
				if (UserLoginWindow.m_Instance == null)
				{
					UIManager.OpenUIWindow<UserLoginWindow>();
				}
				MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_32"), delegate
				{
				});
			}
			// If the battle scene is loaded, its objects are cleared, the additive VSFlagMain
			// scene is unloaded and the app returns to LoginStatus; the guide is resumed only for
			// stages two and four.
			if (FlagGameManager.Instance != null)
			{
				GameManager.ClearGameObjectList();
				SceneManager.UnloadSceneAsync("VSFlagMain");
				ApplicationStatusManager.EnterStatus<LoginStatus>(true);
				if (ClearingWindow.Instance != null)
				{
					ClearingWindow.Instance.Close();
				}
				if (GuideWindow.Instance != null && (PlayerManager.GetInstance().GuiState.Equals(GuideState.two) || PlayerManager.GetInstance().GuiState.Equals(GuideState.four)))
				{
					GuideWindow.Instance.Restore();
					GuideWindow.Instance.Next(2, PlayerManager.GetInstance().GuiState, -1);
				}
			}
			break;
		// Kick_Out runs the same teardown as RepeatLogin, but only after the player dismisses the
		// message box, and it clears user data unconditionally.
		case ErrorCode.Kick_Out:
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_33"), delegate
			{
				GameManager.ClearUserData();
				GlobalEvent.DispatchEvent(UIEventType.CloseWindow);
				GameManager.Instance.IsLogin = false;
				GameManager.IsLogoutLogin = true;
				if (UserLoginWindow.m_Instance == null)
				{
					UIManager.OpenUIWindow<UserLoginWindow>();
				}
				if (FlagGameManager.Instance != null)
				{
					GameManager.ClearGameObjectList();
					SceneManager.UnloadSceneAsync("VSFlagMain");
					ApplicationStatusManager.EnterStatus<LoginStatus>(true);
					if (ClearingWindow.Instance != null)
					{
						ClearingWindow.Instance.Close();
					}
					if (GuideWindow.Instance != null && (PlayerManager.GetInstance().GuiState.Equals(GuideState.two) || PlayerManager.GetInstance().GuiState.Equals(GuideState.four)))
					{
						GuideWindow.Instance.Restore();
						GuideWindow.Instance.Next(2, PlayerManager.GetInstance().GuiState, -1);
					}
				}
			});
			break;
		}
	}

	/// <summary>
	/// Updates sign-in counters after a sign-in and refreshes the one changed item if the sign-in
	/// window is open.
	/// </summary>
	public void Data_10004(InputNetworkMessageEvent data)
	{
		SignInManager.GetInstance().signDay = int.Parse(data.Data["signinDay"].ToString());
		SignInManager.GetInstance().TodaySignIn = int.Parse(data.Data["todaySignin"].ToString());
		if (SignInWindow.Instance != null)
		{
			SignInWindow.Instance.RefreshOneSignInItem();
		}
	}

	public void Data_10122(InputNetworkMessageEvent data)
	{
		IList list = (IList)data.Data["items"];
		foreach (object item in list)
		{
        }
    }

    /// <summary>
    /// Replaces shop state with the "shop" list and rebuilds the shop body in the login window when
    /// present.
    /// </summary>
    public void Data_10006(InputNetworkMessageEvent data)
    {
        ShopManager.GetInstance().ChangeValue((IList)data.Data["shop"]);
        if (LoginWindow.Instance != null)
        {
            LoginWindow.Instance.InitShopGoodBody();
        }
    }

    /// <summary>
    /// Updates the count of a single shop entry by id and refreshes one item in the open login
    /// window.
    /// </summary>
    public void Data_10008(InputNetworkMessageEvent data)
    {
        ShopManager.GetInstance().ChangeValue(data.Data["shopID"].ToString(), Convert.ToInt32(data.Data["shopNum"]));
        if (LoginWindow.Instance != null)
        {
            LoginWindow.Instance.RefreshOneShopItem();
        }
    }

    /// <summary>
    /// Builds the ranking page and either appends it to an open ranking window or opens the window
    /// with it.
    /// </summary>
    public void Data_10010(InputNetworkMessageEvent data)
	{
		RankManager.GetInstance().selfRankOrder = int.Parse(data.Data["myRank"].ToString());
		// The rank list is flat, four entries per player: order, name, trophies, uuid. The loop's
		// own i++ plus three ++i reads consume one record per pass, so [0,"A",120,7,1,"B",100,9]
		// gives two items with rankOrder 1 and 2.
		IList list = (IList)data.Data["rank"];
		List<RankItemData> rankItems = new List<RankItemData>();
		for (int i = 0; i < list.Count; i++)
		{
			RankItemData rankItemData = new RankItemData();
			// The server order is zero-based, so one is added for display.
			rankItemData.rankOrder = int.Parse(list[i].ToString()) + 1;
			object obj = list[++i];
			// A null name becomes an empty string so the UI never receives null.
			if (obj != null)
			{
				rankItemData.name = obj.ToString();
			}
			else
			{
				rankItemData.name = "";
			}
			rankItemData.trophyNum = Convert.ToInt32(list[++i]);
			rankItemData.uuid = Convert.ToInt32(list[++i]);
			rankItems.Add(rankItemData);
		}
		// When the ranking window is already open this is a further page: the new items are kept
		// in AddRankItems, and copies are appended to the accumulated RankItems before the window
		// adds them.
		if (RankingWindow.Instance)
		{
			RankManager.GetInstance().AddRankItems = rankItems;
			for (int j = 0; j < RankManager.GetInstance().AddRankItems.Count; j++)
			{
				RankItemData rankItemCopy = new RankItemData();
				rankItemCopy.rankOrder = RankManager.GetInstance().AddRankItems[j].rankOrder;
				rankItemCopy.name = RankManager.GetInstance().AddRankItems[j].name;
				rankItemCopy.trophyNum = RankManager.GetInstance().AddRankItems[j].trophyNum;
				rankItemCopy.uuid = RankManager.GetInstance().AddRankItems[j].uuid;
				RankManager.GetInstance().RankItems.Add(rankItemCopy);
			}
			RankingWindow.Instance.AddRankItems();
			RankingWindow.Instance.InitSelfRankInfo();
		}
		else
		{
			// Otherwise the new list replaces RankItems and the window is opened to show it.
			RankManager.GetInstance().RankItems = rankItems;
			UIManager.OpenUIWindow<RankingWindow>();
		}
	}

	public void Data_10088(InputNetworkMessageEvent data)
	{
		Debug.Log(123);
	}

	/// <summary>
	/// Rebuilds both the friend list and the pending application list from their arrays of
	/// dictionaries, replacing whatever FriendManager held.
	/// </summary>
	public void Data_10012(InputNetworkMessageEvent data)
	{
		IList friends = (IList)data.Data["friends"];
		List<FriendItemData> friendList = new List<FriendItemData>();
		for (int i = 0; i < friends.Count; i++)
		{
			IDictionary friend = (IDictionary)friends[i];
			FriendItemData friendItemData = new FriendItemData();
			friendItemData.uuid = Convert.ToInt32(friend["uuid"]);
			friendItemData.name = friend["name"].ToString();
			friendItemData.stage = friend["stage"].ToString();
			friendItemData.stageLevel = friend["stageLevel"].ToString();
			friendItemData.headURL = friend["headURL"].ToString();
			friendItemData.headKuangID = friend["headFrame"].ToString();
			friendItemData.trophyCount = Convert.ToInt32(friend["trophy"]);
			// offline is divided by 1000 with integer division, so 1500 becomes 1; the result is
			// stored as onLineTime.
			friendItemData.onLineTime = Convert.ToInt64(friend["offline"]) / 1000;
			friendItemData.level = friend["level"].ToString();
			friendList.Add(friendItemData);
		}
		FriendManager.GetInstance().FriendList = friendList;
		IList applyFriends = (IList)data.Data["applyFriends"];
		List<FriendItemData> applyFriendList = new List<FriendItemData>();
		for (int j = 0; j < applyFriends.Count; j++)
		{
			IDictionary applyFriend = (IDictionary)applyFriends[j];
			FriendItemData applyFriendItemData = new FriendItemData();
			applyFriendItemData.uuid = Convert.ToInt32(applyFriend["uuid"]);
			applyFriendItemData.name = applyFriend["name"].ToString();
			applyFriendItemData.stage = applyFriend["stage"].ToString();
			applyFriendItemData.stageLevel = applyFriend["stageLevel"].ToString();
			applyFriendItemData.headURL = applyFriend["headURL"].ToString();
			applyFriendItemData.headKuangID = applyFriend["headFrame"].ToString();
			applyFriendItemData.trophyCount = Convert.ToInt32(applyFriend["trophy"]);
			applyFriendItemData.onLineTime = Convert.ToInt64(applyFriend["offline"]) / 1000;
			applyFriendItemData.level = applyFriend["level"].ToString();
			applyFriendList.Add(applyFriendItemData);
			// NewFriendPush is called once per pending application inside the loop, so an empty
			// applyFriends list never triggers it.
			if (LoginWindow.Instance != null)
			{
                LoginWindow.Instance.NewFriendPush();
            }
        }
		FriendManager.GetInstance().ApplyFriendList = applyFriendList;
		if (LoginWindow.Instance != null)
		{
			// MoveFriend runs after both lists are assigned, so the window sees the complete new
			// state.
			LoginWindow.Instance.MoveFriend();
		}
	}

	/// <summary>
	/// Shows the result of a player search; a playerId of 0 means no match and only the not-found
	/// view is shown.
	/// </summary>
	public void Data_10014(InputNetworkMessageEvent data)
	{
		FriendItemData friendItemData = new FriendItemData();
		if (Convert.ToInt32(data.Data["playerId"]) == 0)
		{
			AddFriendWindow.ShowAddFriendInfo(false);
			return;
		}
		friendItemData.uuid = Convert.ToInt32(data.Data["playerId"]);
		friendItemData.name = data.Data["name"].ToString();
		friendItemData.stage = data.Data["stage"].ToString();
		friendItemData.stageLevel = data.Data["stageLevel"].ToString();
		friendItemData.headKuangID = data.Data["headFrame"].ToString();
		friendItemData.headURL = data.Data["headURL"].ToString();
		friendItemData.trophyCount = Convert.ToInt32(data.Data["trophy"]);
		// The found player is stored as curFriendItemData, which Data_10018 later removes from the
		// application list.
		friendItemData.onLineTime = Convert.ToInt32(data.Data["offline"]) / 1000;
		friendItemData.level = data.Data["level"].ToString();
		FriendManager.GetInstance().curFriendItemData = friendItemData;
		AddFriendWindow.ShowAddFriendInfo(true, FriendManager.GetInstance().curFriendItemData);
    }

	/// <summary>
	/// Handles an incoming friend application when result is true; a false result is ignored.
	/// </summary>
	public void Data_10016(InputNetworkMessageEvent data)
	{
		if (Convert.ToBoolean(data.Data["result"]))
		{
			// An application whose playerId is the local player only shows a notification and is
			// not listed.
			if (PlayerManager.GetInstance().PlayerId.Equals(data.Data["playerId"].ToString()))
			{
				GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_7"), 3f);
				return;
			}
			FriendItemData friendItemData = new FriendItemData();
			friendItemData.uuid = Convert.ToInt32(data.Data["playerId"].ToString());
			friendItemData.name = data.Data["name"].ToString();
			friendItemData.stage = data.Data["stage"].ToString();
			friendItemData.stageLevel = data.Data["stageLevel"].ToString();
			friendItemData.headURL = data.Data["headURL"].ToString();
			friendItemData.headKuangID = data.Data["headFrame"].ToString();
			friendItemData.trophyCount = Convert.ToInt32(data.Data["trophy"]);
			friendItemData.onLineTime = int.Parse(data.Data["offline"].ToString()) / 1000;
			friendItemData.level = data.Data["level"].ToString();
			// Contains guards against listing the same uuid twice when the server repeats the
			// application.
			if (!FriendManager.GetInstance().Contains(friendItemData.uuid))
			{
				FriendManager.GetInstance().ApplyFriendList.Add(friendItemData);
				if (LoginWindow.Instance != null)
				{
					// The login window is switched to the application tab before refreshing so the
					// new entry is visible.
					LoginWindow.Instance.friendState = FriendToggleState.ApplyFriend;
					LoginWindow.Instance.RefreshApplyFriend();
					LoginWindow.Instance.NewFriendPush();
                }
			}
		}
	}

	/// <summary>
	/// Handles the answer to a friend application; isAgree 0 takes the add path, any other value
	/// only drops the pending entry.
	/// </summary>
	public void Data_10018(InputNetworkMessageEvent data)
	{
		if (Convert.ToInt32(data.Data["isAgree"]) == 0)
		{
			// The entry removed is curFriendItemData, the one stored by the last search, not one
			// looked up from this payload.
			FriendManager.GetInstance().ApplyFriendList.Remove(FriendManager.GetInstance().curFriendItemData);
			// When the reply carries the local player's id, curFriendItemData itself is moved into
			// the friend list and whichever tab is showing is refreshed.
			if (PlayerManager.GetInstance().PlayerId.Equals(data.Data["playerId"].ToString()))
			{
				FriendManager.GetInstance().FriendList.Add(FriendManager.GetInstance().curFriendItemData);
				if (LoginWindow.Instance != null)
				{
					if (LoginWindow.Instance.friendState == FriendToggleState.MyFriend)
					{
						LoginWindow.Instance.RefreshMyFriend();
					}
					else if (LoginWindow.Instance.friendState == FriendToggleState.ApplyFriend)
					{
						LoginWindow.Instance.RefreshApplyFriend();
					}
				}
				return;
			}
			// Otherwise the new friend is built from the payload fields, added, and the window
			// switches to the friend tab.
			FriendItemData friendItemData = new FriendItemData();
			friendItemData.uuid = Convert.ToInt32(data.Data["playerId"].ToString());
			friendItemData.name = data.Data["name"].ToString();
			friendItemData.stage = data.Data["stage"].ToString();
			friendItemData.stageLevel = data.Data["stageLevel"].ToString();
			friendItemData.headURL = data.Data["headURL"].ToString();
			friendItemData.headKuangID = data.Data["headFrame"].ToString();
			friendItemData.trophyCount = Convert.ToInt32(data.Data["trophy"]);
			friendItemData.onLineTime = int.Parse(data.Data["offline"].ToString()) / 1000;
			friendItemData.level = data.Data["level"].ToString();
			FriendManager.GetInstance().FriendList.Add(friendItemData);
			if (LoginWindow.Instance != null)
			{
				LoginWindow.Instance.friendState = FriendToggleState.MyFriend;
				LoginWindow.Instance.RefreshMyFriend();
			}
		}
		else
		{
			FriendManager.GetInstance().ApplyFriendList.Remove(FriendManager.GetInstance().curFriendItemData);
			if (LoginWindow.Instance != null)
			{
				LoginWindow.Instance.RefreshApplyFriend();
			}
		}
	}

	/// <summary>
	/// Removes a friend by numeric id and refreshes the friend tab.
	/// </summary>
	public void Data_10102(InputNetworkMessageEvent data)
	{
		FriendManager.GetInstance().RemoveFriend(Convert.ToInt32(data.Data["playerId"]));
		if (LoginWindow.Instance != null)
		{
			LoginWindow.Instance.RefreshMyFriend();
		}
	}

	/// <summary>
	/// Stores emoticon settings and the player id, then passes the whole payload on to listeners of
	/// PlayerSettingData.
	/// </summary>
	public void Data_10020(InputNetworkMessageEvent data)
	{
		PlayerManager.GetInstance().PhizGroupId = data.Data["phizId"].ToString();
		PlayerManager.GetInstance().PlayerId = data.Data["playerId"].ToString();
		PlayerManager.GetInstance().PhizGroup = (data.Data["unlockPhizIds"] as IList);
		GlobalEvent.DispatchEvent("PlayerSettingData", data);
	}

	/// <summary>
	/// Applies changed emoticon group, head and frame, notifies ChangePhizData listeners and
	/// refreshes the home header.
	/// </summary>
	public void Data_10022(InputNetworkMessageEvent data)
	{
		PlayerManager.GetInstance().PhizGroupId = data.Data["phizId"].ToString();
		PlayerManager.GetInstance().HeadId = data.Data["headId"].ToString();
		PlayerManager.GetInstance().HeadKuangId = data.Data["headFrame"].ToString();
		GlobalEvent.DispatchEvent("ChangePhizData", data);
		if (HomeWindow.Instance)
		{
			HomeWindow.Instance.LoginData();
		}
	}

	/// <summary>
	/// Plays a sent-emoticon in battle; the value shown comes from the "index" field, and it is
	/// drawn on the local or the enemy side by comparing playerId.
	/// </summary>
	public void Data_10024(InputNetworkMessageEvent data)
	{
		data.Data["phizId"].ToString();
		string phizId = data.Data["index"].ToString();
		if (MainUiWindow.Instance)
		{
			AudioPlayManager.PlaySFX2D("发送表情成功");
			if (PlayerManager.GetInstance().PlayerId == data.Data["playerId"].ToString())
			{
				AudioPlayManager.PlaySFX2D("啊噢");
				MainUiWindow.Instance.ShowSelfEmotion(phizId);
			}
			else
			{
				AudioPlayManager.PlaySFX2D("啊噢");
				MainUiWindow.Instance.ShowEnemyEmotion(phizId);
			}
		}
	}

	/// <summary>
	/// Appends the newly unlocked emoticon to PhizGroup, which was set from unlockPhizIds in
	/// Data_10020.
	/// </summary>
	public void Data_10026(InputNetworkMessageEvent data)
	{
		PlayerManager.GetInstance().PhizGroup.Add(data.Data["phizId"]);
		if (HeadWindow.Instance)
		{
			HeadWindow.Instance.ChangeEmotionState(data.Data["phizId"].ToString());
		}
	}

	/// <summary>
	/// Stores the new name, notifies ChangeNameData listeners and refreshes the home header.
	/// </summary>
	public void Data_10028(InputNetworkMessageEvent data)
	{
		PlayerManager.GetInstance().Name = data.Data["name"].ToString();
		GlobalEvent.DispatchEvent("ChangeNameData", data);
		if (HomeWindow.Instance)
		{
			HomeWindow.Instance.LoginData();
		}
	}

	/// <summary>
	/// Handles matchmaking state; the room id is stored first and ApplyRoomData is raised only
	/// while the matching window is open.
	/// </summary>
	public void Data_10052(InputNetworkMessageEvent data)
	{
		PlayerManager.GetInstance().RoomId = data.Data["roomId"].ToString();
		if (MatchingWindow.Instance != null)
		{
			GlobalEvent.DispatchEvent("ApplyRoomData", data);
		}
		switch ((MatchingState)int.Parse(data.Data["state"].ToString()))
		{
		case MatchingState.AgreeMatch:
			UIManager.OpenUIWindow<MatchingWindow>();
			break;
		// MatchSucceed loads VSFlagMain additively on top of the current scene and switches the
		// app to GameStatus.
		case MatchingState.MatchSucceed:
			if (MatchingWindow.Instance != null)
			{
				MatchingWindow.Instance.CloseMatching();
			}
			SceneManager.LoadScene("VSFlagMain", LoadSceneMode.Additive);
			ApplicationStatusManager.EnterStatus<GameStatus>(false);
			break;
		case MatchingState.CancelMatchSucceed:
			if (MatchingWindow.Instance != null)
			{
				MatchingWindow.Instance.CloseMatching();
			}
			if (ApplyAskWindow.Instance != null)
			{
				ApplyAskWindow.Instance.CloseApplyAsk();
			}
			break;
		// AgreedAsk closes any result window, then either asks the local player (when targetId is
		// someone else) or opens matching if it is not already shown.
		case MatchingState.AgreedAsk:
			if (ClearingWindow.Instance != null)
			{
				ClearingWindow.Instance.OnClickCloseBtn(null);
			}
			if (!PlayerManager.GetInstance().PlayerId.Equals(data.Data["targetId"].ToString()))
			{
				ApplyAskWindow.ShowApplyAsk(data.Data["name"].ToString());
				break;
			}
			if (MatchingWindow.Instance == null)
			{
				MatchingWindow.ShowMatching();
			}
			break;
		}
	}

	/// <summary>
	/// Sets up a match: stores opponent details, spawn and flag positions and level tables, then
	/// positions the camera, creates the flag and initialises the battle UI.
	/// </summary>
	public void Data_10054(InputNetworkMessageEvent data)
	{
		PlayerManager.GetInstance().EnemyId = data.Data["playerId"].ToString();
		PlayerManager.GetInstance().EnemyName = data.Data["playerName"].ToString();
		PlayerManager.GetInstance().EnemyHeadId = data.Data["headURL"].ToString();
		PlayerManager.GetInstance().EnemyHeadKuangId = data.Data["headFrame"].ToString();
		PlayerManager.GetInstance().EnemyLv = data.Data["playerLv"].ToString();
		PlayerManager.GetInstance().EnemyStage = Convert.ToInt32(data.Data["rankStage"]);
		PlayerManager.GetInstance().startTime = Convert.ToInt64(data.Data["startTime"]);
		// IsAI is only ever set to true here; a value other than "1" leaves it as it was.
		if (data.Data["isAI"].ToString().Equals("1"))
		{
			GameManager.Instance.IsAI = true;
		}
		if (data.Data["myPos"].ToString().Equals("1"))
		{
			PlayerManager.GetInstance().IsGroupOne = true;
		}
		else
		{
			PlayerManager.GetInstance().IsGroupOne = false;
		}
		PlayerManager.GetInstance().ResNum = float.Parse(data.Data["resNum"].ToString());
		PlayerManager.GetInstance().SpawnPos = GameManager.Instance.StringToVector3(data.Data["mySpawnPos"].ToString());
		PlayerManager.GetInstance().FlagPos = GameManager.Instance.StringToVector3(data.Data["flagPos"].ToString());
		PlayerManager.GetInstance().OtherSpawnPos = GameManager.Instance.StringToVector3(data.Data["otherSpawnPos"].ToString());
		IList soldiers = (IList)data.Data["soldiers"];
		IList skills = (IList)data.Data["skills"];
		// soldiers is a flat list of id, level pairs; an odd count skips the update and keeps the
		// old table. For example ["1001",3,"1002",5] gives two entries; a repeated id keeps its
		// first level.
		if (soldiers.Count % 2 == 0)
		{
			PlayerManager.GetInstance().SoldierLvDic.Clear();
			for (int i = 0; i < soldiers.Count; i += 2)
			{
				if (!PlayerManager.GetInstance().SoldierLvDic.ContainsKey(soldiers[i].ToString()))
				{
					PlayerManager.GetInstance().SoldierLvDic.Add(soldiers[i].ToString(), int.Parse(soldiers[i + 1].ToString()));
				}
			}
		}
		if (skills.Count % 2 == 0)
		{
			PlayerManager.GetInstance().FixedSkillLvDic.Clear();
			for (int j = 0; j < skills.Count; j += 2)
			{
				if (!PlayerManager.GetInstance().FixedSkillLvDic.ContainsKey(skills[j].ToString()))
				{
					PlayerManager.GetInstance().FixedSkillLvDic.Add(skills[j].ToString(), int.Parse(skills[j + 1].ToString()));
				}
			}
		}
		GameManager.Instance.SetPlayerCameraByGroup();
		GameManager.Instance.CreateFlag();
		// The resource level always starts at 1 for a new match, giving a 100 cap in Data_10060.
		PlayerManager.GetInstance().ResLv = 1;
		if (MainUiWindow.Instance != null)
		{
			MainUiWindow.Instance.InitUI();
		}
	}

	/// <summary>
	/// Spawns a soldier when code is "1"; without a loaded battle manager the message is dropped.
	/// </summary>
	public void Data_10056(InputNetworkMessageEvent data)
	{
		if (FlagGameManager.Instance == null)
		{
			return;
		}
		if (data.Data["code"].ToString().Equals("1"))
		{
			GameObject soldierObj = GameManager.Instance.CreateSoldier(data.Data["soldierId"].ToString(), data.Data["playerId"].ToString());
			// Components are set up in this order: activate, enable, InitInfo from the payload,
			// then hp and hp bar, so InitHp can rely on the info just loaded.
			Unit unit = soldierObj.GetComponent<Unit>();
			soldierObj.SetActive(true);
			unit.enabled = true;
			unit.InitInfo(data);
			unit.InitHp();
			unit.SetHpType();
			unit.SetWeaponSkin(data.Data["curweanpon"].ToString());
			// The unit is registered by its UUID only once; every later battle handler finds it
			// through this dictionary.
			if (!GameManager.Instance.GameobjectDic.ContainsKey(unit.SoldierInfo.UUID))
			{
				GameManager.Instance.GameobjectDic.Add(unit.SoldierInfo.UUID, unit);
			}
			unit.UIRoot.SetActive(true);
			// Only the local player's spawns notify the main UI, which handles its spawn-button
			// state.
			if (data.Data["playerId"].ToString().Equals(PlayerManager.GetInstance().PlayerId) && MainUiWindow.Instance != null)
			{
				MainUiWindow.Instance.CreateSoldierData(data.Data["soldierId"].ToString());
			}
		}
		else
		{
			Debug.LogError("对象创建失败");
			if (MainUiWindow.Instance != null)
			{
				MainUiWindow.Instance.CreateSoldierError();
			}
		}
	}

	/// <summary>
	/// Applies a remote movement update; units owned by the local player and all units in an AI
	/// match are skipped because they are not driven from here.
	/// </summary>
	public void Data_10058(InputNetworkMessageEvent data)
	{
		string key = data.Data["soldierUid"].ToString();
		if (GameManager.Instance.GameobjectDic.ContainsKey(key))
		{
			Unit unit = GameManager.Instance.GameobjectDic[key];
			if (!unit.SoldierInfo.IsSelf && !GameManager.Instance.IsAI)
			{
				Transform transform = unit.transform;
				// A unit at or below -10000 on z is placed directly at the new position instead of
				// walking there.
				if (transform.position.z <= -10000f)
				{
					transform.position = GameManager.Instance.StringToVector3(data.Data["pos"].ToString());
				}
				else
				{
					unit.MoveTowards(GameManager.Instance.StringToVector3(data.Data["pos"].ToString()));
				}
				transform.eulerAngles = GameManager.Instance.StringToVector3(data.Data["rot"].ToString());
			}
		}
	}

	/// <summary>
	/// Updates current resources and redraws the energy bar against the cap for the current
	/// resource level.
	/// </summary>
	public void Data_10060(InputNetworkMessageEvent data)
	{
		PlayerManager.GetInstance().ResNum = float.Parse(data.Data["resNum"].ToString());
		if (MainUiWindow.Instance != null)
		{
			// ResLv 1, 2 and 3 map to caps 100, 200 and 300; any other level shows "Max" with a
			// bar cap of 30. For example ResNum 45 at ResLv 2 displays 45/200.
			string newVal = "Max";
			int maxAmount = 30;
			if (PlayerManager.GetInstance().ResLv.Equals(1))
			{
				newVal = "100";
				maxAmount = 100;
			}
			else if (PlayerManager.GetInstance().ResLv.Equals(2))
			{
				newVal = "200";
				maxAmount = 200;
			}
			else if (PlayerManager.GetInstance().ResLv.Equals(3))
			{
				newVal = "300";
				maxAmount = 300;
			}
			MainUiWindow.Instance.EnergyBar(PlayerManager.GetInstance().ResNum, maxAmount);
			MainUiWindow.Instance.GetText("SourceNumText").text = string.Format("<color=#FFFFFF>{0}</color>/{1}", PlayerManager.GetInstance().ResNum, newVal);
		}
	}

	/// <summary>
	/// Handles a skill hit: objUid "0" creates a standalone skill effect, a known caster and target
	/// link the two units, and otherwise summoned objects are tried.
	/// </summary>
	public void Data_10062(InputNetworkMessageEvent data)
	{
		string objUid = data.Data["objUid"].ToString();
		if (objUid.Equals("0"))
		{
			GameManager.Instance.CreateSkillPS(data.Data["skillid"].ToString(), data.Data);
			return;
		}
		IList list = (IList)data.Data["targetUid"];
		// Only the first uid in targetUid is used when linking caster and target.
		string targetUid = list[0].ToString();
		if (GameManager.Instance.GameobjectDic.ContainsKey(objUid) && GameManager.Instance.GameobjectDic.ContainsKey(targetUid))
		{
			Unit caster = GameManager.Instance.GameobjectDic[objUid];
			Unit targetUnit = GameManager.Instance.GameobjectDic[targetUid];
			// The caster is added to the target's Enemys only once, however many hits arrive.
			if (!targetUnit.Enemys.Contains(caster))
			{
				targetUnit.Enemys.Add(caster);
			}
		}
		else
		{
			// A known ShiYaoZhe summon splits into one helper per registered target, each at the
			// summon's position with scale 0.4 and its skill table; the original is then
			// unregistered and destroyed.
			if (GameManager.Instance.ShiYaoZheDic.ContainsKey(objUid))
			{
				ShiYaoZhe shiYaoZhe = GameManager.Instance.ShiYaoZheDic[objUid];
				foreach (object item in list)
				{
					if (GameManager.Instance.GameobjectDic.ContainsKey(item.ToString()))
					{
						Unit target = GameManager.Instance.GameobjectDic[item.ToString()];
						GameObject helperObj = GameObjectManager.CreateGameObject("ShiYaoZhe", FlagGameManager.Instance.gameObject);
						helperObj.name = "ShiYaoZhe";
						helperObj.transform.position = shiYaoZhe.transform.position;
						helperObj.transform.localScale = Vector3.one * 0.4f;
						ShiYaoZhe helper = helperObj.GetComponent<ShiYaoZhe>();
						helper.SkillLvTable = shiYaoZhe.SkillLvTable;
						helper.RunSoldier(target);
					}
				}
				GameManager.Instance.ShiYaoZheDic.Remove(shiYaoZhe.Id);
				UnityEngine.Object.Destroy(shiYaoZhe.gameObject);
			}
			else
			{
				// If the uid is neither a pair of units nor a ShiYaoZhe, a BaoNuWaWa with that uid
				// attacks the first target when it exists; unknown uids are ignored.
				if (!GameManager.Instance.BaoNuWaWaDic.ContainsKey(objUid))
				{
					return;
				}
				if (GameManager.Instance.GameobjectDic.ContainsKey(targetUid))
				{
					GameManager.Instance.BaoNuWaWaDic[objUid].Attack(GameManager.Instance.GameobjectDic[targetUid]);
				}
				foreach (object item2 in list)
				{
				}
			}
		}
	}

	/// <summary>
	/// Applies a server hp value to a unit; the server value is authoritative and replaces the
	/// local one.
	/// </summary>
	public void Data_10064(InputNetworkMessageEvent data)
	{
		string key = data.Data["soldierUid"].ToString();
		if (GameManager.Instance.GameobjectDic.ContainsKey(key))
		{
			Unit unit = GameManager.Instance.GameobjectDic[key];
			float hp = float.Parse(data.Data["hp"].ToString());
			// At hp 0 or below the unit enters Death and is removed from the soldier data, but the
			// hp change below is still applied.
			if (hp <= 0f)
			{
				unit.SetState(SoldierState.Death);
				GameManager.Instance.RemoveSoldierData(
				unit.SoldierInfo.UUID);
                
			}
            // The change is taken before CurHp is overwritten; for CurHp 80 and hp 50, Damage
            // receives -30.
            float hpChange = hp - unit.SoldierInfo.CurHp;
			unit.SoldierInfo.CurHp = hp;
			unit.Damage(hpChange);
            
		}
	}

	/// <summary>
	/// Puts a unit into Idle and adds it to the soldier units; in guide stage two at PVP guide step
	/// 3 this advances the guide.
	/// </summary>
	public void Data_10066(InputNetworkMessageEvent data)
	{
		string key = data.Data["objUid"].ToString();
		if (GameManager.Instance.GameobjectDic.ContainsKey(key))
		{
			Unit unit = GameManager.Instance.GameobjectDic[key];
			unit.SetState(SoldierState.Idle);
			GameManager.Instance.AddSoldierUnit(unit);
			if (GuideWindow.Instance != null && PlayerManager.GetInstance().GuiState.Equals(GuideState.two) && PVPGuideManager.Instance && PVPGuideManager.Instance.Step == 3)
			{
				PVPGuideManager.Instance.NextStep();
			}
		}
	}

	/// <summary>
	/// Updates flag capture progress; a playerId of "0" returns after parsing, leaving flag and UI
	/// unchanged.
	/// </summary>
	public void Data_10068(InputNetworkMessageEvent data)
	{
		if (FlagManager.Instance != null)
		{
			string playerId = data.Data["playerId"].ToString();
			float progress = float.Parse(data.Data["progress"].ToString());
			if (playerId.Equals("0"))
			{
				return;
			}
			// Progress of 100 or more shows the over-down indicator, anything lower hides it.
			if (progress >= 100f)
			{
				if (MainUiWindow.Instance != null)
				{
					MainUiWindow.Instance.ShowOverDown();
				}
			}
			else if (MainUiWindow.Instance != null)
			{
				MainUiWindow.Instance.HideOverDown();
			}
			// The flag is tinted from white toward green for the local player and toward red for
			// the opponent, by the given progress.
			if (PlayerManager.GetInstance().PlayerId.Equals(playerId))
			{
				FlagManager.Instance.ChangeFlagColor(Color.white, Color.green, progress);
			}
			else
			{
				FlagManager.Instance.ChangeFlagColor(Color.white, Color.red, progress);
			}
			GlobalEvent.DispatchEvent("UnLockGodHand", playerId, progress);
		}
      
    }

	/// <summary>
	/// Ends a match: clears the room id, opens the result window with one of three labels, then
	/// stores the updated rank values.
	/// </summary>
	public void Data_10070(InputNetworkMessageEvent data)
	{
		AudioPlayManager.PlaySFX2D("GameOverSD");
		string winnerId = data.Data["playerId"].ToString();
		PlayerManager.GetInstance().RoomId = "0";
		// A winner id of "0" selects the first label and passes no payload; otherwise the label
		// depends on whether the winner is the local player.
		if (winnerId.Equals("0"))
		{
			ClearingWindow.ShowClearingWindow("平局!");
		}
		else if (PlayerManager.GetInstance().PlayerId.Equals(winnerId))
		{
			ClearingWindow.ShowClearingWindow("获胜!", data.Data);
		}
		else
		{
			ClearingWindow.ShowClearingWindow("战败!", data.Data);
		}
		PlayerManager.GetInstance().trophy = Convert.ToInt32(data.Data["trophy"]);
		PlayerManager.GetInstance().stage = int.Parse(data.Data["stage"].ToString());
		PlayerManager.GetInstance().stageLevel = int.Parse(data.Data["stageLevel"].ToString());
		PlayerManager.GetInstance().winNum = int.Parse(data.Data["winNum"].ToString());
		PlayerManager.GetInstance().firstStage = int.Parse(data.Data["firstStage"].ToString());
		GameManager.seasonWin = int.Parse(data.Data["seasonWin"].ToString());
		// When the stage stayed the same or dropped compared with beforeStage from login, the home
		// rank display is refreshed here; beforeStage is not updated.
		if (PlayerManager.GetInstance().beforeStage == PlayerManager.GetInstance().stage)
		{
			HomeWindow.Instance.upDanData();
		}
		else if (PlayerManager.GetInstance().beforeStage > PlayerManager.GetInstance().stage)
		{
			HomeWindow.Instance.upDanData();
		}
		if (MainUiWindow.Instance != null)
		{
			MainUiWindow.Instance.CloseAllCountDown();
		}
	}

	/// <summary>
	/// Adds a timed buff to a registered unit; unknown uids are ignored.
	/// </summary>
	public void Data_10072(InputNetworkMessageEvent data)
	{
		string key = data.Data["objUid"].ToString();
		if (GameManager.Instance.GameobjectDic.ContainsKey(key))
		{
			string buffId = data.Data["buffId"].ToString();
			string skillId = data.Data["skillId"].ToString();
			float duration = float.Parse(data.Data["time"].ToString());
			Unit unit = GameManager.Instance.GameobjectDic[key];
			unit.AddBuff(buffId, skillId, duration);
		}
	}

	/// <summary>
	/// Removes a buff from a registered unit by buff id.
	/// </summary>
	public void Data_10074(InputNetworkMessageEvent data)
	{
		string key = data.Data["objUid"].ToString();
		if (GameManager.Instance.GameobjectDic.ContainsKey(key))
		{
			string buffId = data.Data["buffId"].ToString();
			Unit unit = GameManager.Instance.GameobjectDic[key];
			unit.RemoveBuff(buffId);
		}
	}

	/// <summary>
	/// Applies a resource level-up: stores amount and level, updates the level label and redraws
	/// the bar with the new cap.
	/// </summary>
	public void Data_10076(InputNetworkMessageEvent data)
	{
		PlayerManager.GetInstance().ResNum = float.Parse(data.Data["resNum"].ToString());
		PlayerManager.GetInstance().ResLv = int.Parse(data.Data["level"].ToString());
		if (MainUiWindow.Instance != null)
		{
			MainUiWindow.Instance.GetText("GradeText").text = "LV: " + PlayerManager.GetInstance().ResLv;
			string newVal = "Max";
			int maxAmount = 30;
			if (PlayerManager.GetInstance().ResLv.Equals(1))
			{
				newVal = "100";
				maxAmount = 100;
			}
			else if (PlayerManager.GetInstance().ResLv.Equals(2))
			{
				newVal = "200";
				maxAmount = 200;
				// Reaching level 2 during guide stage two advances the guide, and advances the PVP
				// guide too when it is at step 7.
				if (GuideWindow.Instance != null && PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
				{
					GuideWindow.Instance.Next(2, GuideState.two, -1);
					if (PVPGuideManager.Instance && PVPGuideManager.Instance.Step == 7)
					{
						PVPGuideManager.Instance.NextStep();
					}
				}
			}
			else if (PlayerManager.GetInstance().ResLv.Equals(3))
			{
				newVal = "300";
				maxAmount = 300;
				// At level 3 the label is overwritten with the max text after the numeric one was
				// set above.
				MainUiWindow.Instance.GetText("GradeText").text = "LV: Max";
			}
			MainUiWindow.Instance.EnergyBar(PlayerManager.GetInstance().ResNum, maxAmount);
			MainUiWindow.Instance.GetText("NeedNumText").text = newVal;
			MainUiWindow.Instance.GetText("SourceNumText").text = string.Format("<color=#FFFFFF>{0}</color>/{1}", PlayerManager.GetInstance().ResNum, newVal);
		}
	}

	/// <summary>
	/// Room status check: "0" means the room is gone and the battle scene is torn down; any other
	/// id asks the server for more data with request 10079.
	/// </summary>
	public void Data_10078(InputNetworkMessageEvent data)
	{
		string roomId = data.Data["roomId"].ToString();
		if (roomId.Equals("0"))
		{
			PlayerManager.GetInstance().RoomId = roomId;
			if (FlagGameManager.Instance != null)
			{
				GameManager.ClearGameObjectList();
				SceneManager.UnloadSceneAsync("VSFlagMain");
				ApplicationStatusManager.EnterStatus<LoginStatus>(true);
				if (ClearingWindow.Instance != null)
				{
					ClearingWindow.Instance.Close();
				}
				// For guide stages two and four the guide is restored, advanced, restored again
				// and pointed at the home PVP button.
				if (GuideWindow.Instance != null && (PlayerManager.GetInstance().GuiState.Equals(GuideState.two) || PlayerManager.GetInstance().GuiState.Equals(GuideState.four)))
				{
					GuideWindow.Instance.Restore();
					GuideWindow.Instance.Next(2, PlayerManager.GetInstance().GuiState, -1);
					GuideWindow.Instance.Restore();
					GuideWindow.Instance.HideTalk(8);
					GuideWindow.Instance.AddGuide(HomeWindow.Instance.GetGameObject("PVPBtn"));
					GuideWindow.Instance.Next(2, PlayerManager.GetInstance().GuiState, -1);
				}
			}
		}
		else
		{
			NetworkManager.SendMessage(new Dictionary<string, object>
			{
				{
					"actionId",
					"10079"
				}
			});
		}
	}

	/// <summary>
	/// Handles a reconnect reply; only code "1" proceeds, and IsReconnection is set so later
	/// handlers can tell this is a rebuild.
	/// </summary>
	public void Data_10080(InputNetworkMessageEvent data)
	{
		if (!data.Data["code"].ToString().Equals("1"))
		{
			return;
		}
		GameManager.Instance.IsReconnection = true;
		// With the battle scene still loaded, all its child objects are destroyed and the full
		// battle state is requested again with 10053.
		if (FlagGameManager.Instance != null)
		{
			GameManager.ClearGameObjectList();
			foreach (Transform item in FlagGameManager.Instance.transform)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
			NetworkManager.SendMessage(new Dictionary<string, object>
			{
				{
					"actionId",
					"10053"
				}
			});
		}
		else
		{
			SceneManager.LoadScene("VSFlagMain", LoadSceneMode.Additive);
			ApplicationStatusManager.EnterStatus<GameStatus>(false);
		}
	}

	/// <summary>
	/// Rebuilds the battle after reconnecting: recreates every listed soldier at its saved position
	/// and rotation, then restores flag progress and resources.
	/// </summary>
	public void Data_10082(InputNetworkMessageEvent data)
	{
		foreach (IDictionary item in (IList)data.Data["soldiers"])
		{
			GameObject soldierObj = GameManager.Instance.CreateSoldier(item["soldierId"].ToString(), item["playerId"].ToString());
			soldierObj.transform.position = GameManager.Instance.StringToVector3(item["pos"].ToString());
			soldierObj.transform.eulerAngles = GameManager.Instance.StringToVector3(item["rot"].ToString());
			Unit unit = soldierObj.GetComponent<Unit>();
			unit.enabled = true;
			soldierObj.SetActive(true);
			// Each soldier is initialised from its own dictionary, not from the whole payload as
			// in Data_10056.
			unit.InitInfo(item);
			unit.InitHp();
			unit.SetHpType();
			unit.SetWeaponSkin(item["curweanpon"].ToString());
			if (!GameManager.Instance.GameobjectDic.ContainsKey(unit.SoldierInfo.UUID))
			{
				GameManager.Instance.GameobjectDic.Add(unit.SoldierInfo.UUID, unit);
			}
			unit.UIRoot.SetActive(true);
			// Unlike a fresh spawn, rebuilt units are also added to the soldier units straight
			// away.
			GameManager.Instance.AddSoldierUnit(unit);
		}
		// Unlike Data_10068, a playerId of "0" is not filtered out here.
		if (FlagManager.Instance != null)
		{
			string playerId = data.Data["playerId"].ToString();
			float progress = float.Parse(data.Data["progress"].ToString());
			if (progress >= 100f)
			{
				if (MainUiWindow.Instance != null)
				{
					MainUiWindow.Instance.ShowOverDown();
				}
			}
			else if (MainUiWindow.Instance != null)
			{
				MainUiWindow.Instance.HideOverDown();
			}
			if (PlayerManager.GetInstance().PlayerId.Equals(playerId))
			{
				FlagManager.Instance.ChangeFlagColor(Color.white, Color.green, progress);
			}
			else
			{
				FlagManager.Instance.ChangeFlagColor(Color.white, Color.red, progress);
			}
			GlobalEvent.DispatchEvent("UnLockGodHand", playerId, progress);
		}
		data.Data["resLevel"].ToString();
		PlayerManager.GetInstance().ResNum = float.Parse(data.Data["resNum"].ToString());
		PlayerManager.GetInstance().ResLv = int.Parse(data.Data["resLevel"].ToString());
		if (MainUiWindow.Instance != null)
		{
			MainUiWindow.Instance.GetText("GradeText").text = "LV: " + PlayerManager.GetInstance().ResLv;
			string newVal = "Max";
			int maxAmount = 30;
			if (PlayerManager.GetInstance().ResLv.Equals(1))
			{
				newVal = "100";
				maxAmount = 100;
			}
			else if (PlayerManager.GetInstance().ResLv.Equals(2))
			{
				newVal = "200";
				maxAmount = 200;
			}
			else if (PlayerManager.GetInstance().ResLv.Equals(3))
			{
				newVal = "300";
				maxAmount = 300;
			}
			// InitEnergyBar is used here instead of EnergyBar, with the same level-to-cap mapping
			// as the other resource handlers.
			MainUiWindow.Instance.InitEnergyBar(PlayerManager.GetInstance().ResNum, maxAmount);
			MainUiWindow.Instance.GetText("NeedNumText").text = newVal;
			MainUiWindow.Instance.GetText("SourceNumText").text = string.Format("<color=#FFFFFF>{0}</color>/{1}", PlayerManager.GetInstance().ResNum, newVal);
		}
	}

	/// <summary>
	/// Triggers a skill by its level id; the skill group from the level table decides the action.
	/// </summary>
	public void Data_10090(InputNetworkMessageEvent data)
	{
		string skillLevelId = data.Data["skillLevelID"].ToString();
		string objUid = data.Data["objUid"].ToString();
		SkillLvTableGenerate skillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(skillLevelId);
		// A ZiBaoJi skill makes the matching registered object explode once and then unregisters
		// it, so a repeated message finds nothing.
		if (SkillType.ZiBaoJi.Equals((SkillType)skillLvTable.m_SkillGroup))
		{
			if (GameManager.Instance.ZiBaoJiDic.ContainsKey(objUid))
			{
				AudioPlayManager.PlaySFX2D("Skill_SD_Bomb_11001");
				GameManager.Instance.ZiBaoJiDic[objUid].Bomb();
				GameManager.Instance.ZiBaoJiDic.Remove(objUid);
			}
		}
		else
		{
			SkillType.OMYGOD.Equals((SkillType)skillLvTable.m_SkillGroup);
		}
	}

	/// <summary>
	/// Applies a trap trigger to one soldier, then destroys the trap once its remaining count
	/// reaches zero.
	/// </summary>
	public void Data_10132(InputNetworkMessageEvent data)
	{
        string trapId = data.Data["trapid"].ToString();
		string soldierUid = data.Data["soldierId"].ToString();
		TrapType trapType = (TrapType)int.Parse(data.Data["traptype"].ToString());
		switch (trapType)
		{
		case TrapType.Fly:
		{
            // distance is divided by 100, so 250 gives a force of 2.5.
            float force = float.Parse(data.Data["distance"].ToString()) / 100f;
			if (GameManager.Instance.GameobjectDic.ContainsKey(soldierUid))
			{
                    GameManager.Instance.GameobjectDic[soldierUid].Fly(force);
            }
			break;
		}
		case TrapType.Bomb:
		{
			if (GameManager.Instance.GameobjectDic.ContainsKey(soldierUid))
			{
				// A bomb trap places an effect object at the soldier's position; the soldier
				// itself is not changed here.
				GameObject effectObj = GameObjectManager.CreateGameObject("Skill_Res_16001");
				effectObj.transform.position = GameManager.Instance.GameobjectDic[soldierUid].transform.position;
				effectObj.SetActive(true);
			}
			break;
		}
		case TrapType.SlowDown:
			break;
		}
		// The trap is removed from TrapDic as well as destroyed so later messages for it are
		// ignored.
		if (int.Parse(data.Data["num"].ToString()) <= 0 && GameManager.Instance.TrapDic.ContainsKey(trapId))
		{
			UnityEngine.Object.Destroy(GameManager.Instance.TrapDic[trapId].gameObject);
			GameManager.Instance.TrapDic.Remove(trapId);
		}
    }

	/// <summary>
	/// The DaXingXing summon attacks first, then each listed soldier is flung by the vector parsed
	/// from its "pos" field.
	/// </summary>
	public void Data_10134(InputNetworkMessageEvent data)
	{
		IList list = (IList)data.Data["soldiers"];
		string skillObjUid = data.Data["skillObj"].ToString();
		if (GameManager.Instance.DaXingXingDic.ContainsKey(skillObjUid))
		{
			GameManager.Instance.DaXingXingDic[skillObjUid].Attack();
		}
		foreach (IDictionary item in list)
		{
			string soldierUid = item["soldierId"].ToString();
			Vector3 force = GameManager.Instance.StringToVector3(item["pos"].ToString());
			if (GameManager.Instance.GameobjectDic.ContainsKey(soldierUid))
			{
				GameManager.Instance.GameobjectDic[soldierUid].Fly(force);
			}
		}
	}

	/// <summary>
	/// Splits a ShiYaoZhe summon into one helper per registered soldier at scale 0.6, then
	/// unregisters and destroys the original; unknown summons are ignored.
	/// </summary>
	public void Data_10136(InputNetworkMessageEvent data)
	{
		string key = data.Data["summoneduid"].ToString();
		IList list = (IList)data.Data["soldiers"];
		if (GameManager.Instance.ShiYaoZheDic.ContainsKey(key))
		{
			ShiYaoZhe shiYaoZhe = GameManager.Instance.ShiYaoZheDic[key];
			foreach (object item in list)
			{
				if (GameManager.Instance.GameobjectDic.ContainsKey(item.ToString()))
				{
					Unit target = GameManager.Instance.GameobjectDic[item.ToString()];
					GameObject helperObj = GameObjectManager.CreateGameObject("ShiYaoZhe", FlagGameManager.Instance.gameObject);
					helperObj.name = "ShiYaoZhe";
					helperObj.transform.position = shiYaoZhe.transform.position;
					helperObj.transform.localScale = Vector3.one * 0.6f;
					ShiYaoZhe helper = helperObj.GetComponent<ShiYaoZhe>();
					helper.SkillLvTable = shiYaoZhe.SkillLvTable;

                    helper.RunSoldier(target);
                }
			}
			GameManager.Instance.ShiYaoZheDic.Remove(shiYaoZhe.Id);
			UnityEngine.Object.Destroy(shiYaoZhe.gameObject);
		}
	}

	/// <summary>
	/// Sets a remote unit's state, with a target when enemyUid names a registered unit and without
	/// one when it is empty or unknown.
	/// </summary>
	public void Data_10166(InputNetworkMessageEvent data)
	{
		string soldierUid = data.Data["soldierId"].ToString();
		string enemyUid = data.Data["enemyUid"].ToString();
        int state = int.Parse(data.Data["state"].ToString());
		if (GameManager.Instance.GameobjectDic.ContainsKey(soldierUid))
		{
			Unit unit = GameManager.Instance.GameobjectDic[soldierUid];
			// As with movement, the local player's units and all units in an AI match are skipped.
			if (!unit.SoldierInfo.IsSelf && !GameManager.Instance.IsAI)
			{
                if (enemyUid.Equals(""))
				{
					unit.SetState((SoldierState)state);
				}
				else if (GameManager.Instance.GameobjectDic.ContainsKey(enemyUid))
				{
					unit.SetState((SoldierState)state, GameManager.Instance.GameobjectDic[enemyUid]);
				}
				else
				{
					unit.SetState((SoldierState)state);
				}
            
			}
		}
	}

	/// <summary>
	/// Fills the random skill slots for the local player; messages for other players or with an odd
	/// list length are ignored.
	/// </summary>
	public void Data_10168(InputNetworkMessageEvent data)
	{
		string playerId = data.Data["playerId"].ToString();
        IList list = (IList)data.Data["randomSkills"];
        
		if (playerId.Equals(PlayerManager.GetInstance().PlayerId) && list.Count % 2 == 0)
		{
			string skillId = string.Empty;
			int level = 0;
			int slot = 0;
			for (int i = 0; i < list.Count; i += 2)
			{
				skillId = list[i].ToString();
				level = Convert.ToInt32(list[i + 1]);
				// The slot is the skill table's m_SkillBG minus one, so m_SkillBG 2 goes to slot
				// 1; a later pair for the same slot overwrites the earlier one.
				slot = Convert.ToInt32(DataGenerateManager<SkillTableGenerate>.GetData(skillId).m_SkillBG) - 1;
				if (PlayerManager.GetInstance().RandomSkillLvDic.ContainsKey(slot))
				{
					PlayerManager.GetInstance().RandomSkillLvDic[slot] = new RandomSkillItem
					{
						id = skillId,
						lv = level
					};
				}
				else
				{
					PlayerManager.GetInstance().RandomSkillLvDic.Add(slot, new RandomSkillItem
					{
						id = skillId,
						lv = level
					});
				}
				if (MainUiWindow.Instance != null)
				{
					MainUiWindow.Instance.RandomSkill(slot);
				}
			}
		}
    }

	/// <summary>
	/// Attaches a short effect to a unit, matching its scale and offset 0.14 up, and destroys it
	/// after 1.4 seconds.
	/// </summary>
	public void Data_10176(InputNetworkMessageEvent data)
	{
		string key = data.Data["targetUid"].ToString();
        if (GameManager.Instance.GameobjectDic.ContainsKey(key))
		{
			Unit unit = GameManager.Instance.GameobjectDic[key];
			GameObject effectObj = GameObjectManager.CreateGameObject("Skill_Res_19001");
			effectObj.transform.localScale = unit.transform.localScale;
			effectObj.transform.parent = unit.transform;
			effectObj.transform.localPosition = Vector3.up * 0.14f;
			UnityEngine.Object.Destroy(effectObj, 1.4f);
		}
	}

	/// <summary>
	/// Adds received items to the backpack keyed by item uid; Box1 items also appear on the home
	/// window.
	/// </summary>
	public void Data_20002(InputNetworkMessageEvent data)
	{
		IList list = (IList)data.Data["items"];
        for (int i = 0; i < list.Count; i++)
		{
			Good good = new Good();
			IDictionary dictionary = (IDictionary)list[i];
			good.itemUUID = dictionary["itemidUid"].ToString();
			good.key = dictionary["itemId"].ToString();
			good.count = int.Parse(dictionary["itemNum"].ToString());
			good.openTime = long.Parse(dictionary["openTime"].ToString());
			ItemTableGenerate itemTable = DataGenerateManager<ItemTableGenerate>.GetData(good.key);
			// The item type comes from the item table, not from the payload.
			good.itemType = (ItemType)itemTable.m_ItemType;
			BackpackManager.GetInstance().AddGood(good.itemUUID, good);
			if (good.itemType == ItemType.Box1)
			{
				HomeWindow.Instance.AddItemBox(good);
			}
		}
	}

	/// <summary>
	/// Adds received items to the backpack and plays gain animations; during a match it also
	/// gathers gains for the result screen.
	/// </summary>
	public void Data_20004(InputNetworkMessageEvent data)
	{
		IList list = (IList)data.Data["items"];
		List<Good> goods = new List<Good>();
		Dictionary<string, int> gains = new Dictionary<string, int>();
		for (int i = 0; i < list.Count; i++)
		{
			Good good = new Good();
			IDictionary itemData = (IDictionary)list[i];
			good.itemUUID = itemData["itemidUid"].ToString();
			good.key = itemData["itemId"].ToString();
			good.count = int.Parse(itemData["itemNum"].ToString());
			good.openTime = long.Parse(itemData["openTime"].ToString());
			ItemTableGenerate itemTable = DataGenerateManager<ItemTableGenerate>.GetData(good.key);
			good.itemType = (ItemType)itemTable.m_ItemType;
			BackpackManager.GetInstance().AddGood(good.itemUUID, good);
			goods.Add(good);
			// Gains are collected only while the battle manager exists, and only the first count
			// per item id is kept.
			if (FlagGameManager.Instance != null && !gains.ContainsKey(good.key))
			{
				gains.Add(good.key, good.count);
			}
			if (good.itemType == ItemType.Box1)
			{
				HomeWindow.Instance.AddItemBox(good);
			}
			TweenControlWindow.Instance.IsCreateTweenMoveObj(good.count, good.itemType);
		}
		// Nothing is reported to the result screen if the list is empty, the first item has a
		// count of zero or less, or the player is not in battle.
		if (goods.Count <= 0 || goods[0].count <= 0 || FlagGameManager.Instance == null)
		{
			return;
		}
		// If the result window is open the gains are shown now; otherwise they wait in
		// ClearingDic, where an id already present keeps its older value.
		if (ClearingWindow.Instance)
		{
			ClearingWindow.Instance.InitGetItem(gains);
			return;
		}
		foreach (KeyValuePair<string, int> item in gains)
		{
			if (!GameManager.Instance.ClearingDic.ContainsKey(item.Key))
			{
				GameManager.Instance.ClearingDic.Add(item.Key, item.Value);
			}
		}
	}

	/// <summary>
	/// Updates coin and ingot totals and turns any increase into a gain shown in a tween.
	/// </summary>
	public void Data_20006(InputNetworkMessageEvent data)
	{
		int coin = Convert.ToInt32(data.Data["coin"]);
		int diamond = Convert.ToInt32(data.Data["ingot"]);
		Dictionary<string, int> gains = new Dictionary<string, int>();
		// Differences are taken before the totals are overwritten; Coin 100 and a new coin of 130
		// give a gain of 30, while a decrease gives no entry.
		if (coin > PlayerManager.GetInstance().Coin)
		{
			gains.Add("101002", coin - PlayerManager.GetInstance().Coin);
		}
		if (diamond > PlayerManager.GetInstance().Diamond)
		{
			gains.Add("101001", diamond - PlayerManager.GetInstance().Diamond);
		}
		PlayerManager.GetInstance().Coin = coin;
		PlayerManager.GetInstance().Diamond = diamond;
		foreach (KeyValuePair<string, int> gain in gains)
		{
			TweenControlWindow.Instance.IsCreateTweenMoveObj(gain.Key, gain.Value);
		}
		// As in Data_20004, gains reach the result screen or ClearingDic only during a match and
		// only when something increased.
		if (gains.Count <= 0 || FlagGameManager.Instance == null)
		{
			return;
		}
		if (ClearingWindow.Instance)
		{
			ClearingWindow.Instance.InitGetItem(gains);
			return;
		}
		foreach (KeyValuePair<string, int> gain in gains)
		{
			if (!GameManager.Instance.ClearingDic.ContainsKey(gain.Key))
			{
				GameManager.Instance.ClearingDic.Add(gain.Key, gain.Value);
			}
		}
	}

	/// <summary>
	/// Loads the daily task list and box state, then opens the daily tasks window.
	/// </summary>
	public void Data_10112(InputNetworkMessageEvent data)
	{

		DailyTaskManager.GetInstance().InitDailyTask((IList)data.Data["DailyTasks"]);
		DailyTaskManager.GetInstance().IsOpenBox = Convert.ToBoolean(data.Data["isOpen"]);
		UIManager.OpenUIWindow<DailyTasksWindow>();
	}

	/// <summary>
	/// Updates one task's claim state and the activity level, and redraws the task list if open.
	/// </summary>
	public void Data_10114(InputNetworkMessageEvent data)
	{
		string key = data.Data["key"].ToString();
		int value = Convert.ToInt32(data.Data["isGet"]);
		DailyTaskManager.GetInstance().ChangeValue(key, value);
		DailyTaskManager.GetInstance().DailyTaskLevel = Convert.ToInt32(data.Data["activity"]);
		if (DailyTasksWindow.Instance != null)
		{
			DailyTasksWindow.Instance.InitDailyTaskItems();
		}
	}

	/// <summary>
	/// Applies a batch of task changes and the activity level, then redraws the task list if open.
	/// </summary>
	public void Data_10116(InputNetworkMessageEvent data)
	{
		DailyTaskManager.GetInstance().ChangeValue((IList)data.Data["Dailys"]);
		DailyTaskManager.GetInstance().DailyTaskLevel = Convert.ToInt32(data.Data["activity"]);
		if (DailyTasksWindow.Instance != null)
		{
			DailyTasksWindow.Instance.InitDailyTaskItems();
		}
	}

	/// <summary>
	/// Stores whether the activity box is open and updates the button in an open task window.
	/// </summary>
	public void Data_10118(InputNetworkMessageEvent data)
	{
		DailyTaskManager.GetInstance().IsOpenBox = Convert.ToBoolean(data.Data["isOpen"]);
		if (DailyTasksWindow.Instance != null)
		{
			DailyTasksWindow.Instance.SetOpenBox();
		}
	}

	/// <summary>
	/// Loads soldier or skill data for the given toggle type.
	/// </summary>
	public void Data_10152(InputNetworkMessageEvent data)
	{
        IList datas = (IList)data.Data["soldierSkill"];
		int toggleType = Convert.ToInt32(data.Data["toggleType"]);
		SkillDataManager.GetInstance().InitSkillData(datas, toggleType);
	}

	/// <summary>
	/// Applies an upgrade result; skillState is read from the login window's current tab, 0 for
	/// soldiers and otherwise skills.
	/// </summary>
	public void Data_10154(InputNetworkMessageEvent data)
	{
        string key = data.Data["key"].ToString();
		int level = Convert.ToInt32(data.Data["level"]);
		int skillState = (int)LoginWindow.Instance.skillState;
		SkillDataManager.GetInstance().ChangeSkillData(key, level, skillState);
		AudioPlayManager.PlaySFX2D("角技升音");
		if (LoginWindow.Instance)
		{
			LoginWindow.Instance.ChangeSkillItem(key, level, skillState);
			LoginWindow.Instance.UpdateCoin();
		}
		if (UpgradeSoldierSkillWindow.Instance)
		{
			if (skillState == 0)
			{
				SoldierTableGenerate soldierTable = DataGenerateManager<SoldierTableGenerate>.GetData(key);
				UpgradeSoldierSkillWindow.Instance.UpgradeSoldier(soldierTable, SkillDataManager.GetInstance().GetLvID(key, level, skillState), SkillDataManager.GetInstance().GetLvID(key, level + 1, skillState));
				// An empty id for the next level means the top level was reached, which picks the
				// first notification; otherwise the second one is shown.
				if (string.IsNullOrEmpty(SkillDataManager.GetInstance().GetLvID(key, level + 1, skillState)))
				{
					GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_1"), 3f);
				}
				else
				{
					GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_6"), 3f);
				}
			}
			else
			{
				SkillTableGenerate skillTable = DataGenerateManager<SkillTableGenerate>.GetData(key);
				UpgradeSoldierSkillWindow.Instance.UpgradeSkill(skillTable, SkillDataManager.GetInstance().GetLvID(key, level, skillState), SkillDataManager.GetInstance().GetLvID(key, level + 1, skillState));
				if (string.IsNullOrEmpty(SkillDataManager.GetInstance().GetLvID(key, level + 1, skillState)))
				{
					GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_1"), 3f);
				}
				else
				{
					GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_6"), 3f);
				}
				// A skill upgrade can advance guide stage five, and any upgrade then tries to
				// advance stage three; GuideWindow's Next receives the stage each time.
				if (GuideWindow.Instance != null)
				{
					GuideWindow.Instance.Next(2, GuideState.five, -1);
				}
			}
		}
		if (GuideWindow.Instance != null)
		{
			GuideWindow.Instance.Next(2, GuideState.three, -1);
		}
	}

	/// <summary>
	/// Rebuilds formation data from scratch, clearing SoldierDic first so removed soldiers do not
	/// remain.
	/// </summary>
	public void Data_10156(InputNetworkMessageEvent data)
	{
		GroupDataManager.GetInstance().SoldierDic.Clear();
		GroupDataManager.GetInstance().InitGroupData(data);
		if (LoginWindow.Instance != null)
		{
			LoginWindow.Instance.InitGroup();
		}
	}

	/// <summary>
	/// Saves the formation id; with the login window open, the guide advances to step 18 of stage
	/// one.
	/// </summary>
	public void Data_10158(InputNetworkMessageEvent data)
	{
		GroupDataManager.GetInstance().SetGroupId(data.Data["formationId"].ToString());
		if (LoginWindow.Instance != null)
		{
			LoginWindow.Instance.SaveFormation();
			if (GuideWindow.Instance != null)
			{
				GuideWindow.Instance.Next(2, GuideState.one, 18);
			}
		}
	}

	/// <summary>
	/// Sets the formation in use; with the login window open, the guide advances to step 19 of
	/// stage one.
	/// </summary>
	public void Data_10160(InputNetworkMessageEvent data)
	{
        GroupDataManager.GetInstance().CurUseGroupId = data.Data["curformation"].ToString();
		if (LoginWindow.Instance != null)
		{
			LoginWindow.Instance.UseFormation();
			if (GuideWindow.Instance != null)
			{
				GuideWindow.Instance.Next(2, GuideState.one, 19);
			}
		}
	}

	/// <summary>
	/// Loads the skin list for all soldiers.
	/// </summary>
	public void Data_10162(InputNetworkMessageEvent data)
	{
		SkinManager.GetInstance().InitSoldierSkinData((IList)data.Data["soldierSkin"]);
	}

	/// <summary>
	/// Marks a skin as the selected one for a soldier and refreshes the skin window if open.
	/// </summary>
	public void Data_10164(InputNetworkMessageEvent data)
	{
		string skinId = data.Data["skinId"].ToString();
		int soldierId = Convert.ToInt32(data.Data["soldierId"]);
		SkinManager.GetInstance().ChangeSoldierSkinState(soldierId, skinId);
		if (SelectSkinWindow.Instance)
		{
			SelectSkinWindow.Instance.ChangeSoldierSkinItemState();
		}
	}

	/// <summary>
	/// Adds each received mail to the mail manager and updates the home mail marker.
	/// </summary>
	public void Data_10092(InputNetworkMessageEvent data)
    {
            foreach (IDictionary item in (IList)data.Data["emails"])
            {
                MailDataManager.GetInstance().AddItem(item);
            }
            if (HomeWindow.Instance)
            {
                HomeWindow.Instance.ShowMailDian();
            }
            // InitMailBool suppresses one redraw: when set it is cleared and the window is not
            // reinitialised; later lists redraw an open window.
            if (MailWindow.InitMailBool)
            {
                MailWindow.InitMailBool = false;
            }
            else if (MailWindow.Instance != null)
            {
                MailWindow.Instance.Init();
            }
    }

    /// <summary>
    /// Adds a single new mail, redraws an open mail window and updates the home marker.
    /// </summary>
    public void Data_10094(InputNetworkMessageEvent data)
    {
            MailDataManager.GetInstance().AddItem((IDictionary)data.Data["email"]);
            if (MailWindow.Instance)
            {
                MailWindow.Instance.Init();
            }
            if (HomeWindow.Instance)
            {
                HomeWindow.Instance.ShowMailDian();

            }
	}

	/// <summary>
	/// Marks a mail's reward as taken and shows its items, opening the item window first so
	/// Instance is set before CreateItemObj.
	/// </summary>
	public void Data_10096(InputNetworkMessageEvent data)
	{
		MailDataManager.GetInstance().SetStatus(data.Data);
		IList itemsList = (IList)data.Data["items"];
		if (GetBoxItemWindow.Instance == null)
		{
			UIManager.OpenUIWindow<GetBoxItemWindow>();
		}
		GetBoxItemWindow.Instance.CreateItemObj(itemsList);
		if (MailWindow.Instance != null)
		{
			MailWindow.Instance.ReceiveAward();
		}
	}

	/// <summary>
	/// Marks a mail as read and updates the mail window and the home marker.
	/// </summary>
	public void Data_10098(InputNetworkMessageEvent data)
	{
		MailDataManager.GetInstance().SetReadStatus(data.Data);
		if (MailWindow.Instance)
		{
			MailWindow.Instance.ReadMail();
		}
		if (HomeWindow.Instance)
		{
			HomeWindow.Instance.ShowMailDian();
		}
	}

	/// <summary>
	/// Takes the rewards of many mails at once: each mail's status is updated and its items are
	/// added to one item window.
	/// </summary>
	public void Data_10100(InputNetworkMessageEvent data)
	{
		IList list = (IList)data.Data["emails"];
		if (GetBoxItemWindow.Instance == null)
		{
			UIManager.OpenUIWindow<GetBoxItemWindow>();
		}
		foreach (IDictionary item in list)
		{
			MailDataManager.GetInstance().SetAllReadStatus(item);
			IList itemsList = (IList)item["items"];
			GetBoxItemWindow.Instance.CreateItemObj(itemsList);
		}
		// After the batch the mail list is reinitialised and mails whose rewards were taken are
		// removed from it.
		if (MailWindow.Instance)
		{
			MailWindow.Instance.Init();
			MailWindow.Instance.RemoveAlreadyGetMailItem();
		}
		if (HomeWindow.Instance)
		{
			HomeWindow.Instance.ShowMailDian();
		}
		if (GetBoxItemWindow.Instance == null)
		{
			UIManager.OpenUIWindow<GetBoxItemWindow>();
		}
	}

	/// <summary>
	/// Removes read mails from an open mail window; the payload is not used.
	/// </summary>
	public void Data_10104(InputNetworkMessageEvent data)
	{
		if (MailWindow.Instance)
		{
			MailWindow.Instance.RemoveAlreadyReadMailItem();
		}
	}

	/// <summary>
	/// Loads achievements and refreshes the home display only while the login window is on its main
	/// tab.
	/// </summary>
	public void Data_10170(InputNetworkMessageEvent data)
	{
        AchievementDataManager.GetInstance().InitData(data);
		if (HomeWindow.Instance && LoginWindow.Instance.toggleSate == LoginWindow.ToggleState.MainToggle)
		{
			HomeWindow.Instance.AchievementData();
		}
	}

	/// <summary>
	/// Updates an achievement status and refreshes the home and achievement windows where shown.
	/// </summary>
	public void Data_10172(InputNetworkMessageEvent data)
	{
		AchievementDataManager.GetInstance().SetStatus(data);
		if (HomeWindow.Instance && LoginWindow.Instance.toggleSate == LoginWindow.ToggleState.MainToggle)
		{
			HomeWindow.Instance.AchievementData();
		}
		if (AchieveWindow.Instance)
		{
			AchieveWindow.Instance.AchievementData();
		}
	}

	/// <summary>
	/// Updates an achievement progress count; refreshes the home display only when its component is
	/// enabled and the main tab is active.
	/// </summary>
	public void Data_10174(InputNetworkMessageEvent data)
	{
		AchievementDataManager.GetInstance().SetCount(data);
		if (HomeWindow.Instance.enabled && LoginWindow.Instance.toggleSate == LoginWindow.ToggleState.MainToggle)
		{
			HomeWindow.Instance.AchievementData();
		}
	}

	/// <summary>
	/// Stores season id, start and end time and season counters, then refreshes the home rank
	/// display.
	/// </summary>
	public void Data_20012(InputNetworkMessageEvent data)
	{
		Debug.Log(data.Data["seasonId"].ToString());
		PlayerManager.GetInstance().seasonID = int.Parse(data.Data["seasonId"].ToString());
		GameManager.startTime = Convert.ToInt64(data.Data["startTime"]);
		GameManager.endTime = Convert.ToInt64(data.Data["endTime"]);
		GameManager.seasonWin = int.Parse(data.Data["seasonWin"].ToString());
		GameManager.receive = int.Parse(data.Data["receive"].ToString());
		HomeWindow.Instance.upDanData();
	}

	/// <summary>
	/// Updates season reward counters and refreshes the home display and the season reward window,
	/// playing its icon animation.
	/// </summary>
	public void Data_10178(InputNetworkMessageEvent data)
	{
		GameManager.seasonWin = int.Parse(data.Data["seasonWin"].ToString());
		GameManager.receive = int.Parse(data.Data["receive"].ToString());
		HomeWindow.Instance.upDanData();
		SeasonRewardsWindow.Instance.UpSeasonRewardsWindow();
		SeasonRewardsWindow.Instance.seasonIconAni();
	}

	/// <summary>
	/// Applies experience; the gain tween plays first, then level and exp are stored.
	/// </summary>
	public void Data_20014(InputNetworkMessageEvent data)
	{
		TweenControlWindow.Instance.IsCreateTweenMoveObj(int.Parse(data.Data["addExp"].ToString()));
		// With no level change only exp is stored.
		if (PlayerManager.GetInstance().Level == int.Parse(data.Data["level"].ToString()))
		{
			PlayerManager.GetInstance().Exp = int.Parse(data.Data["exp"].ToString());
		}
		else if (HomeWindow.Instance != null)
		{
			HomeWindow.Instance.RefreshExpFull();
			PlayerManager.GetInstance().level = int.Parse(data.Data["level"].ToString());
			PlayerManager.GetInstance().exp = int.Parse(data.Data["exp"].ToString());
			TalkingdataInitialization.SetUserLv(PlayerManager.GetInstance().Level);
			HomeWindow.Instance.upLevelEvent = delegate
			{
				HomeWindow.Instance.onPlayExpAni();
				HomeWindow.Instance.upLevelEvent = null;
			};
			// The event runs now only if the home window is active; otherwise it stays stored for
			// later.
			if (HomeWindow.Instance.gameObject.active)
			{
				HomeWindow.Instance.upLevelEvent?.Invoke();
			}
		}
		else
		{
			PlayerManager.GetInstance().Level = int.Parse(data.Data["level"].ToString());
			PlayerManager.GetInstance().Exp = int.Parse(data.Data["exp"].ToString());
			TalkingdataInitialization.SetUserLv(PlayerManager.GetInstance().Level);
		}
	}

	/// <summary>
	/// Handles unlocked soldiers or skills: the data and an unlock callback are stored on
	/// UnlockWindow, and the callback runs now or is kept for later.
	/// </summary>
	public void Data_10180(InputNetworkMessageEvent data)
	{
		UnlockWindow.activateData = (IList)data.Data["activateData"];
		UnlockWindow.unlockEvent = delegate
		{
			UIManager.OpenUIWindow<UnlockWindow>();
			// The callback marks each entry active, updates its item in the login window when open
			// and in the unlock window, then clears itself so it runs once.
			for (int i = 0; i < UnlockWindow.activateData.Count; i++)
			{
				IDictionary dictionary = (IDictionary)UnlockWindow.activateData[i];
				int toggleType = int.Parse(dictionary["toggleType"].ToString());
				string activateId = dictionary["activateId"].ToString();
				dictionary["activateType"].ToString();
				SkillDataManager.GetInstance().ChangeSoldierDicisActiveData(activateId, 1, toggleType);
				if (LoginWindow.Instance)
				{
					LoginWindow.Instance.ChangeSkillItem(activateId, toggleType);
				}
				UnlockWindow.Instance.UpUnlockItem(activateId, toggleType);
			}
			UnlockWindow.unlockEvent = null;
		};
		// An open lock window is closed and its static instance cleared before the unlock can be
		// shown.
		if (LockSkillWindow.Instance != null)
		{
			LockSkillWindow.Instance.OnClickCloseBtn(new InputUIOnClickEvent());
			LockSkillWindow.Instance = null;
		}
		// The unlock is shown immediately only while the home window is active.
		if (HomeWindow.Instance.gameObject.active)
		{
			UnlockWindow.unlockEvent?.Invoke();
		}
        LoginWindow.Instance.InitSkillItem();
	}

	/// <summary>
	/// Opens the match history window and fills it with the records list.
	/// </summary>
	public void Data_10186(InputNetworkMessageEvent data)
	{
		UIManager.OpenUIWindow<MyStandingsWindow>();
		MyStandingsWindow.Instance.initItem((IList)data.Data["records"]);
	}

	/// <summary>
	/// Applies a guide stage change from the server; the new stage is always stored at the end.
	/// </summary>
	public void Data_10126(InputNetworkMessageEvent data)
	{
		if ((int)GuideState.two != int.Parse(data.Data["stage"].ToString()))
		{
			// Stage over closes the guide and clears its static instance.
			if ((int)GuideState.over == int.Parse(data.Data["stage"].ToString()))
			{
				if (GuideWindow.Instance != null)
				{
					GuideWindow.Instance.Close();
					GuideWindow.Instance = null;
				}
			}
			else if ((int)GuideState.four == int.Parse(data.Data["stage"].ToString()) && PlayerManager.GetInstance().GuiState != GuideState.four)
			{
				if (GuideWindow.Instance == null)
				{
					UIManager.OpenUIWindow<GuideWindow>();
				}
				PlayerManager.GetInstance().GuiState = (GuideState)int.Parse(data.Data["stage"].ToString());
				GuideWindow.Instance.AddGuide(HomeWindow.Instance.GetGameObject("PVPBtn"));
				GuideWindow.Instance.Next(2, GuideState.four, -1);
			}
		}
		PlayerManager.GetInstance().GuiState = (GuideState)int.Parse(data.Data["stage"].ToString());
	}

	/// <summary>
	/// Opens a box: plays the opening animation with the received items, then removes the box from
	/// the home window by its uid.
	/// </summary>
	public void Data_10120(InputNetworkMessageEvent data)
	{
		string boxUid = data.Data["itemUid"].ToString();
		IList itemsList = (IList)data.Data["items"];
		if (BoxAnimWindow.Instance == null)
		{
			UIManager.OpenUIWindow<BoxAnimWindow>();
		}
		BoxAnimWindow.Instance.initAni();
		BoxAnimWindow.Instance.CreateItemObj(itemsList);
		HomeWindow.Instance.removeItemBox(boxUid);
	}

	/// <summary>
	/// Registration result with the same two cases as Data_10032; other codes show nothing.
	/// </summary>
	public void Data_10030(InputNetworkMessageEvent data)
	{
		switch ((ErrorCode)int.Parse(data.Data["code"].ToString()))
		{
		case ErrorCode.SUCCESS_Register:
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_2"), delegate
			{
			});
			UserLoginWindow.m_Instance.SavePassword();
			UserLoginWindow.m_Instance.OnClickreturnBtn(new InputUIOnClickEvent());
			break;
		case ErrorCode.Already_Register:
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_3"), delegate
			{
			});
			break;
		}
	}

	/// <summary>
	/// Maps general error codes to feedback; the loading indicator is hidden only for the
	/// login-related codes.
	/// </summary>
	public void Data_20008(InputNetworkMessageEvent data)
    {
        switch ((ErrorCode)int.Parse(data.Data["code"].ToString()))
        {
		case ErrorCode.LoginFailure:
			LogingWindow.HideLoging();
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_4"), delegate
			{
			});
			break;
		case ErrorCode.RepeatLogin:
			LogingWindow.HideLoging();
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_5"), delegate
			{
			});
			break;
		// Not enough coin offers a second action that opens the coin shop when the login window
		// exists.
		case ErrorCode.ShortageCoin:
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_0"), GameManager.GetLanguageByString("MessageBox_25"), delegate
			{
				if (LoginWindow.Instance)
				{
					LoginWindow.GoCoinShop();
				}
			});
			break;
		case ErrorCode.ShortageDiamond:
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_1"), delegate
			{
			});
			break;
		// Not enough resources plays a sound and resets the spawn button state instead of showing
		// a message.
		case ErrorCode.ShortageResource:
			AudioPlayManager.PlaySFX2D("ZhiYuanBuZu");
			if (MainUiWindow.Instance != null)
			{
				MainUiWindow.Instance.CreateSoldierError();
			}
			break;
		case ErrorCode.NoFormation:
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_6"), delegate
			{
			});
			break;
		case ErrorCode.ACCOUNT_ERROR:
			LogingWindow.HideLoging();
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_7"), delegate
			{
			});
			break;
		case ErrorCode.PASSWORD_ERROR:
			LogingWindow.HideLoging();
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_8"), delegate
			{
			});
			break;
		// A version error shows a message whose callback opens the store page.
		case ErrorCode.Version_ERROR:
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_9"), delegate
			{
				GameManager.RateToOther("com.tornetia.filemanager", "com.Apex.Warflag");
			});
			break;
		}
	}

	/// <summary>
	/// Shows a notice only when PlayerPrefs holds no key named by its notice id.
	/// </summary>
	public void Data_20010(InputNetworkMessageEvent data)
	{
		string noticeId = data.Data["noticeId"].ToString();
		if (!PlayerPrefs.HasKey(noticeId))
		{
			string noticeName = data.Data["noticeName"].ToString();
			string noticeContent = data.Data["noticeContent"].ToString();
			NoticeWindow.ShowNoticeWindow(noticeId, noticeName, noticeContent);
		}
	}

	/// <summary>
	/// Syncs with the server clock: DiffTimestamp is local minus server time, so local 1000 and
	/// server 940 give 60.
	/// </summary>
	public void Data_10124(InputNetworkMessageEvent data)
	{
		long serverTime = Convert.ToInt64(data.Data["time"]);
		GameManager.DiffTimestamp = GameManager.GetTimeStamp() - serverTime;
		GameManager.serverTime = serverTime;
	}

	/// <summary>
	/// Compares the server's version string with Application.version exactly; any difference shows
	/// the update prompt.
	/// </summary>
	public void Data_20016(InputNetworkMessageEvent data)
	{
		if (!data.Data["version"].ToString().Equals(Application.version))
		{
			MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_9"), delegate
			{
				GameManager.RateToOther("com.tornetia.filemanager", "com.Apex.Warflag");
			});
		}
	}
}
}
