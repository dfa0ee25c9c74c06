/*
 * One row in the daily task list. DailyTasksWindow calls InitUI with the task's state and its
 * table entry. InitUI parses the target count from m_param, writes the description and progress,
 * sets up the button for the claim state, and fills the reward slots from m_Reward. The button
 * either closes the task window, when the task is not yet claimable, or sends a claim request with
 * actionId 10113.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyTaskItem : MonoBehaviour
{
    public Text taskDes;
    public List<GameObject> taskRewards;
    public Button GetBtn;
    public Text text;
    public Text taskProgress;
    DailyTaskTableGenerate dailyTaskTable;
    TaskItem taskItem;
    public Image GetImage;
    public Sprite[] bg;
    
    // Start is called before the first frame update
    void Start()
    {
        GetBtn.onClick.AddListener(OnClickGetBtn);
    }

    void OnClickGetBtn() {
        // A task that is neither claimable nor claimed makes the button act as a jump, which only
        // closes the task window.
        if (!taskItem.isCanGet && !taskItem.isGet) {
            //跳转
            UIManager.CloseUIWindow<DailyTasksWindow>();
            return;
        }
        // Already claimed tasks send nothing; the key is parsed as an integer, so it must be
        // numeric.
        if (taskItem.isCanGet && !taskItem.isGet) {
            NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", 10113 }, { "key", int.Parse(taskItem.key) } });
        }
    }

    public void InitUI(TaskItem taskItem, DailyTaskTableGenerate dailyTaskTable)
    {
        this.dailyTaskTable = dailyTaskTable;
        this.taskItem = taskItem;
        int target = 0;
        // With a comma, the target is the second field after quotes are stripped. For example,
        // "\"3,5\"" gives 5. Otherwise the whole parameter is parsed.
        if (dailyTaskTable.m_param.Contains(",")) {
            target = int.Parse(dailyTaskTable.m_param.Replace("\"","").Split(',')[1]);
        } else {
            target = int.Parse(dailyTaskTable.m_param);
        }

        // A target of 0 means the description has no placeholder to fill.
        if (target == 0)
        {
            taskDes.text = GameManager.GetLanguageByString(dailyTaskTable.m_DesId);
        } else
        {
            taskDes.text = string.Format(GameManager.GetLanguageByString(dailyTaskTable.m_DesId), target);
        }
        taskProgress.text = string.Format("({0}/{1})", taskItem.progress, target);
        // The progress text is hidden once progress reaches or passes the target.
        if (taskItem.progress >= target)
        {
            taskProgress.gameObject.SetActive(false);
        }
        if (!taskItem.isCanGet && !taskItem.isGet)
        {
            GetBtn.gameObject.SetActive(true);
            GetImage.sprite = bg[1];
            text.text = GameManager.GetLanguageByString("DailyTasksItem_1");
        }
        else if(taskItem.isCanGet && !taskItem.isGet)
        {
            GetBtn.gameObject.SetActive(true);
            GetImage.sprite = bg[0];
            text.text = GameManager.GetLanguageByString("DailyTasksItem_0");
        }
        else if(taskItem.isCanGet && taskItem.isGet)
        {
            GetBtn.gameObject.SetActive(false);
        }
        // Every slot is hidden first so slots left over from a longer reward list do not stay
        // visible.
        HideReward();
        ShowRewards();
    }

    void HideReward()
    {
        for (int i = 0; i < taskRewards.Count; i++)
        {
            taskRewards[i].SetActive(false);
        }
    }

    void ShowRewards()
    {
        // m_Reward holds "key,count" pairs separated by ';'. For example, "A,2;B,5" yields two
        // goods. taskRewards needs at least as many slots as there are pairs.
        string[] goodsStr = dailyTaskTable.m_Reward.Replace("\"", "").Split(';');
        List<Good> goods = new List<Good>();
        for (int i = 0; i < goodsStr.Length; i++)
        {
            Good good = new Good();
            good.key = goodsStr[i].Split(',')[0];
            good.count = int.Parse(goodsStr[i].Split(',')[1]);
            goods.Add(good);
            
        }
        for (int i = 0; i < goods.Count; i++)
        {
            taskRewards[i].SetActive(true);
            taskRewards[i].GetComponent<DailyTaskRewardItem>().InitUI(goods[i]);
        }
    }
}
