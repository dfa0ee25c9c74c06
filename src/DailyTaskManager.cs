/*
 * Holds the daily task list sent by the server, sorted for display, along with an activity level
 * and a box flag whose setters broadcast refresh events. InitDailyTask builds the list from flat
 * triples, and the ChangeValue overloads update claimed flags from pairs. GetDailyTaskLevel sums
 * m_ActivityLevel over enabled table rows other than key "11", each passed through ReturnLevel's
 * rule.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class DailyTaskManager
{
	private static DailyTaskManager mInstance;

	public static DailyTaskManager GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new DailyTaskManager();
		}
		return mInstance;
	}

	private int dailyTasklevel;
	public int DailyTaskLevel
	{
		get { return dailyTasklevel; }
		// Dispatches on every assignment, even when the value is unchanged.
		set
		{
			dailyTasklevel = value;
			GlobalEvent.DispatchEvent(UIEventType.RefreshDailyTaskLevel);
		}
	}

	private bool isOpenBox ;
	public bool IsOpenBox
	{
		get { return isOpenBox; }
		set
		{
			isOpenBox = value;
			GlobalEvent.DispatchEvent(UIEventType.RefreshDailyTaskBox);
		}
	}
	public List<TaskItem> DailyTaskItems = new List<TaskItem>();

	public void Clear()
	{
		DailyTaskItems.Clear();
	}

	/// <summary>
	/// Every addition goes through the property, so RefreshDailyTaskLevel fires once for the reset
	/// and once more per counted row.
	/// </summary>
	private void GetDailyTaskLevel()
	{
		DailyTaskLevel = 0;
		foreach (var item in DataGenerateManager<DailyTaskTableGenerate>.GetAllData())
		{
			if (item.Value.m_Enable == 1 && item.Value.m_key != "11")
			{
				ReturnLevel(item.Value);

			}
		}
	}
	/// <summary>
	/// A row counts unless the list is empty or an item with its key is unclaimed. Example: items 1
	/// (claimed) and 2 (unclaimed): row "1" counts, row "2" breaks with false, and row "3", which
	/// has no item, counts because non-matching items set isTrue.
	/// </summary>
	private void ReturnLevel(DailyTaskTableGenerate dailyTaskTable)
	{
		bool isTrue = false;
		for (int i = 0; i < DailyTaskItems.Count; i++)
		{
			if (dailyTaskTable.m_key == DailyTaskItems[i].key)
			{
				if (DailyTaskItems[i].isGet)
				{
					isTrue = true;
					continue;
				}
				else
				{
					isTrue = false;
					break;
				}				
			}
			isTrue = true;
		}
		if (isTrue)		
			DailyTaskLevel=DailyTaskLevel+ dailyTaskTable.m_ActivityLevel;
	}
	/// <summary>
	/// isGet 0 means unclaimed and any other value claimed; every item with this key is updated.
	/// </summary>
	public void ChangeValue(string key,int isGet)
	{
		for (int i = 0; i < DailyTaskItems.Count; i++)
		{
			if (key == DailyTaskItems[i].key)
			{
				if (isGet == 0)
				{
					DailyTaskItems[i].isGet = false;				
				}
				else
				{
					DailyTaskItems[i].isGet = true;
				}
			}
		}
	}

	/// <summary>
	/// The list is flat triples of key, progress and claimed flag; i is advanced twice inside the
	/// body and once by the loop.
	/// </summary>
	public void InitDailyTask(System.Collections.IList list)
	{
		DailyTaskItems.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			TaskItem taskItem = new TaskItem();
			taskItem.key =list[i].ToString();
			DailyTaskTableGenerate dailyTaskTable = DataGenerateManager<DailyTaskTableGenerate>.GetData(taskItem.key);
			int target = 0;
			// m_param is either a plain number or a quoted comma list whose second field is the
			// target. Example: "\"x,5\"" gives 5.
			if (dailyTaskTable.m_param.Contains(","))
			{
				target = int.Parse(dailyTaskTable.m_param.Replace("\"","").Split(',')[1]);
			}
            else
            {
                target = int.Parse(dailyTaskTable.m_param);
            }				
			taskItem.progress =Convert.ToInt32(list[++i]);				
			// Set from progress alone, whether or not the task is already claimed.
			taskItem.isCanGet = taskItem.progress >= target;
			taskItem.isGet =Convert.ToBoolean(list[++i]);			
			DailyTaskItems.Add(taskItem);
		}

        // Orders by numeric key; a key that is not an integer makes int.Parse throw.
        DailyTaskItems.Sort(delegate (TaskItem s1 , TaskItem s2)
        {
            return int.Parse(s1.key) - int.Parse(s2.key);
        });

        //排序
        string[] fields = { "isCanGet",};
        bool[] type = { true, };
        // Runs after the key sort, and the list is replaced by the result of MultiSortByFields on
        // isCanGet.
        DailyTaskItems = Utils.MultiSortByFields<TaskItem>(
            DailyTaskItems,
            fields,
            type
            );
    }

    /// <summary>
    /// Flat pairs of task key and claimed value, handed to ChangeValue(string, int).
    /// </summary>
    public void ChangeValue(System.Collections.IList list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			string id =  Convert.ToString(list[i]);
			int isGet = Convert.ToInt32(list[++i]);
			ChangeValue(id, isGet);
		}
	}
}
public class TaskItem
{
	public string key;
	public bool isCanGet;
	public int progress;
	public bool isGet;
}
