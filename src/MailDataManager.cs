/*
 * Caches mails by emailId, built or refreshed from server dictionaries. The two AddItem overloads
 * do the same update-or-insert, and only the IDictionary one reads a send time. Read state and
 * reward state can be set apart or together, and UnReadNumber counts mails whose read state is
 * UnRead. Each mail's item list arrives as flat pairs and is turned into a dictionary of item id
 * to count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MailDataManager
{
	private static MailDataManager mInstance;

	public static MailDataManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new MailDataManager();
		}
		return mInstance;
	}
	/// <summary>
	/// Keyed by emailId; each stored mail's emailId equals its key.
	/// </summary>
	private Dictionary<string, MailItemData> EmailDic = new Dictionary<string, MailItemData>();

	/// <summary>
	/// 清空数据
	/// </summary>
	public void Clear()
	{
		EmailDic.Clear();
	}

	/// <summary>
	/// 未读数量
	/// </summary>
	/// <returns></returns>
	public int UnReadNumber()
	{
		int number = 0;
		foreach (var item in EmailDic)
		{
			// Only the read state is counted; the reward state plays no part.
			if (item.Value.readStatus.Equals(MailStatus.UnRead))
			{
				number++;
			}
		}
		return number;
	}

	/// <summary>
	/// This overload never reads "time": an updated mail keeps its old time and a new one has 0.
	/// </summary>
	public void AddItem(Dictionary<string, object> data)
	{
		// An existing mail is changed in place, so references held elsewhere see the new values.
		if (EmailDic.ContainsKey(data["emailId"].ToString()))
		{
			MailItemData mailItem = EmailDic[data["emailId"].ToString()];
			mailItem.emailId = data["emailId"].ToString();
			mailItem.emailName = data["emailName"].ToString();
			mailItem.emailContent = data["emailContent"].ToString();
			// The parsed number is cast straight to MailStatus; int.Parse throws if the text is
			// not numeric.
			mailItem.readStatus = (MailStatus)(int.Parse(data["readStatus"].ToString()));
			mailItem.status = (MailStatus)(int.Parse(data["status"].ToString()));		


			// Flat pairs of item id and count. Example: ["101", 2, "205", 1] gives {101: 2, 205:
			// 1}; a repeated id keeps its first count, and an odd-length list goes out of range.
			Dictionary<string, int> items = new Dictionary<string, int>();
			System.Collections.IList list = (System.Collections.IList)data["items"];
			for (int i = 0; i < list.Count; i += 2)
			{
				if (!items.ContainsKey(list[i].ToString()))
				{
					items.Add(list[i].ToString(), int.Parse(list[i + 1].ToString()));
				}
			}
			// The whole item dictionary is replaced, not merged with the old one.
			mailItem.items = items;
		}
		else
		{
				MailItemData mailItem = new MailItemData()
				{
					emailId = data["emailId"].ToString(),
					emailName = data["emailName"].ToString(),
					emailContent = data["emailContent"].ToString(),
					readStatus = (MailStatus)(int.Parse(data["readStatus"].ToString())),
					status = (MailStatus)(int.Parse(data["status"].ToString()))
				};
				Dictionary<string, int> items = new Dictionary<string, int>();
				System.Collections.IList list = (System.Collections.IList)data["items"];
				for (int i = 0; i < list.Count; i += 2)
				{
					if (!items.ContainsKey(list[i].ToString()))
					{
						items.Add(list[i].ToString(), int.Parse(list[i + 1].ToString()));
				}
			 }

			mailItem.items = items;
			EmailDic.Add(mailItem.emailId, mailItem);
		}
	}
	/// <summary>
	/// Same update or insert for an IDictionary; here time is read as well.
	/// </summary>
	public void AddItem(System.Collections.IDictionary data)
	{
		if (EmailDic.ContainsKey(data["emailId"].ToString()))
		{
			MailItemData mailItem = EmailDic[data["emailId"].ToString()];
			mailItem.emailId = data["emailId"].ToString();
			mailItem.emailName = data["emailName"].ToString();
			mailItem.emailContent = data["emailContent"].ToString();
			mailItem.readStatus = (MailStatus)(int.Parse(data["readStatus"].ToString()));
			mailItem.status = (MailStatus)(int.Parse(data["status"].ToString()));
			// Throws if "time" is missing or not a whole number.
			mailItem.time = long.Parse(data["time"].ToString());

			Dictionary<string, int> items = new Dictionary<string, int>();
			System.Collections.IList list = (System.Collections.IList)data["items"];
			for (int i = 0; i < list.Count; i += 2)
			{
				if (!items.ContainsKey(list[i].ToString()))
				{
					items.Add(list[i].ToString(), int.Parse(list[i + 1].ToString()));
				}
			}
			mailItem.items = items;
		}
		else
		{
			MailItemData mailItem = new MailItemData()
			{
				emailId = data["emailId"].ToString(),
				emailName = data["emailName"].ToString(),
				emailContent = data["emailContent"].ToString(),
				readStatus = (MailStatus)(int.Parse(data["readStatus"].ToString())),
				status = (MailStatus)(int.Parse(data["status"].ToString())),
				time = long.Parse(data["time"].ToString())
			};
			// Same pair parsing as the update branch above.
			Dictionary<string, int> items = new Dictionary<string, int>();
			System.Collections.IList list = (System.Collections.IList)data["items"];
			for (int i = 0; i < list.Count; i += 2)
			{
				if (!items.ContainsKey(list[i].ToString()))
				{
					items.Add(list[i].ToString(), int.Parse(list[i + 1].ToString()));
				}
			}

			mailItem.items = items;
			EmailDic.Add(mailItem.emailId, mailItem);
		}
	}

	/// <summary>
	/// Changes only the read state; unknown ids are ignored.
	/// </summary>
	public void SetReadStatus(Dictionary<string, object> data)
	{
		if (EmailDic.ContainsKey(data["emailId"].ToString()))
		{
			EmailDic[data["emailId"].ToString()].readStatus = (MailStatus)(int.Parse(data["readStatus"].ToString()));
		}
	}

	/// <summary>
	/// Unlike SetReadStatus, this sets both the read state and the reward state.
	/// </summary>
	public void SetAllReadStatus(System.Collections.IDictionary data)
	{
		// Unknown ids are ignored, as in SetReadStatus.
		if (EmailDic.ContainsKey(data["emailId"].ToString()))
		{
			var mail = EmailDic[data["emailId"].ToString()];
			mail.readStatus = (MailStatus)(int.Parse(data["readStatus"].ToString()));
			mail.status= (MailStatus)(int.Parse(data["status"].ToString()));
		}
	}

	/// <summary>
	/// Changes only the reward state; unknown ids are ignored.
	/// </summary>
	public void SetStatus(Dictionary<string, object> data)
	{
		if (EmailDic.ContainsKey(data["emailId"].ToString()))
		{
			EmailDic[data["emailId"].ToString()].status = (MailStatus)(int.Parse(data["status"].ToString()));
		}
	}

	public MailItemData GetItem(string key)
	{
		MailItemData mailItem = null;
		if (EmailDic.ContainsKey(key))
		{
			mailItem = EmailDic[key];
		}
		return mailItem;
	}

	/// <summary>
	/// Does nothing for an unknown key.
	/// </summary>
	public void RemoveItem(string key)
	{
		if (EmailDic.ContainsKey(key))
		{
			EmailDic.Remove(key);
		}
	}

	public bool IsHave(string key)
	{
		return EmailDic.ContainsKey(key);
	}

	/// <summary>
	/// Returns the live dictionary, not a copy.
	/// </summary>
	public Dictionary<string, MailItemData> GetAll()
	{
		return EmailDic;
	}
}
public class MailItemData
{
	/// <summary>
	/// 发送邮件时间
	/// </summary>
	public Int64 time;
	/// <summary>
	/// 邮件ID
	/// </summary>
	public string emailId;
	/// <summary>
	/// 邮件标题
	/// </summary>
	public string emailName;
	/// <summary>
	/// 邮件内容
	/// </summary>
	public string emailContent;
	/// <summary>
	/// 阅读状态 0未到时间不可读，1未读，2已读
	/// </summary>
	public MailStatus readStatus;
	/// <summary>
	/// 发奖状态 奖励状态, 0未到时间不可领，1可领取，2已领取
	/// </summary>
	public MailStatus status;
	/// <summary>
	/// 道具列表
	/// </summary>
	public Dictionary<string, int> items;
}
