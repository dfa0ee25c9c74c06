/*
 * Daily task list window. OnOpen wires the buttons, rebuilds the rows from DailyTaskManager,
 * subscribes to the box refresh event and sets the localized texts. Progress is shown as a level
 * out of 4. The box button sprite shows whether the box has been opened, and the box can only be
 * claimed at level 4 or higher. While enabled, the window also closes itself on the global
 * CloseWindow event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyTasksWindow : UIWindowBase
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awoken instance.
    /// </summary>
    public static DailyTasksWindow Instance;
    /// <summary>
    /// Filled by InitDailyTaskItems and destroyed and cleared at the start of each rebuild.
    /// </summary>
    public List<DailyTaskItem> DailyTaskList = new List<DailyTaskItem>();
    protected void Awake()
    {
        Instance = this;
    }

    void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, (a, b) => { UIManager.DestroyUI(this); });
    }
    void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
        // The refresh subscription is added in OnOpen but removed here, so each enable and open
        // cycle pairs one add with one remove.
        GlobalEvent.RemoveEvent(UIEventType.RefreshDailyTaskBox, RefreshDailyTaskBox);
    }
    public override void OnOpen()
    {
        AddOnClickListener("AllGetBtn", OnClickAllGetBtn);
        AddOnClickListener("CloseBtn", OnClickCloseBtn);
        AddOnClickListener("DailyTaskBoxBtn", OnClickDailyTaskBoxBtn);
        InitDailyTaskItems();
        GlobalEvent.AddEvent(UIEventType.RefreshDailyTaskBox, RefreshDailyTaskBox);
        RefreshDailyTaskBox();
        GetText("Title").text = GameManager.GetLanguageByString("DailyTasks_0");
        GetText("TiShi").text = GameManager.GetLanguageByString("DailyTasks_1");
        GetText("AllGeText").text = GameManager.GetLanguageByString("DailyTasks_2");
    }

    /// <summary>
    /// Makes the same sprite choice as the end of InitDailyTaskItems, so the box button can be
    /// refreshed without rebuilding the list.
    /// </summary>
    public void SetOpenBox()
    {
        if (DailyTaskManager.GetInstance().IsOpenBox)
        {
            GetImage("DailyTaskBoxBtn").sprite = ResManager.GetItemAtlas().GetSprite("LIHE022");
        } else
        {
            GetImage("DailyTaskBoxBtn").sprite = ResManager.GetItemAtlas().GetSprite("LIHE02");
        }
    }
    void OnClickDailyTaskBoxBtn(InputUIOnClickEvent inputEvent)
    {
        // The box request 10117 is sent only at level 4 or above and only while the box is still
        // unopened; otherwise the click does nothing.
        if (DailyTaskManager.GetInstance().DailyTaskLevel >= 4 && !DailyTaskManager.GetInstance().IsOpenBox)
        {
            NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10117" } });
        }
    }
    /// <summary>
    /// 初始化任务列表
    /// </summary>
    public void InitDailyTaskItems()
    {
        GetText("DailyTaskTrophyNumText").text = string.Format("{0}/4", DailyTaskManager.GetInstance().DailyTaskLevel);
        // Dividing by 4f keeps the fraction. For example, level 3 gives 0.75, where integer
        // division would give 0.
        GetSlider("DailyTaskSlider").value = DailyTaskManager.GetInstance().DailyTaskLevel / 4f;
        // Old rows are destroyed before new ones are made, so repeated calls do not duplicate
        // rows.
        DesDailyTaskItems();
        for (int i = 0; i < DailyTaskManager.GetInstance().DailyTaskItems.Count; i++)
        {
            DailyTaskTableGenerate dailyTaskTable = DataGenerateManager<DailyTaskTableGenerate>.GetData(DailyTaskManager.GetInstance().DailyTaskItems[i].key);
            // Only enabled, unclaimed tasks get a row; the keys "11" and "11101" are always left
            // out.
            if (dailyTaskTable.m_Enable == 1 && dailyTaskTable.m_key!="11" && !DailyTaskManager.GetInstance().DailyTaskItems[i].isGet && dailyTaskTable.m_key!= "11101")
            {

                GameObject obj = GameObjectManager.CreateGameObject(GetGameObject("DailyTaskItem"), GetGameObject("Content"));
                obj.GetComponent<RectTransform>().localScale = Vector3.one;
                obj.GetComponent<DailyTaskItem>().InitUI(DailyTaskManager.GetInstance().DailyTaskItems[i], dailyTaskTable);
                DailyTaskList.Add(obj.GetComponent<DailyTaskItem>());
            }
        }
        if (DailyTaskManager.GetInstance().IsOpenBox)
        {
            GetImage("DailyTaskBoxBtn").sprite = ResManager.GetItemAtlas().GetSprite("LIHE022");
        }
        else
        {
            GetImage("DailyTaskBoxBtn").sprite = ResManager.GetItemAtlas().GetSprite("LIHE02");
        }
    }

    void DesDailyTaskItems() {
        for (int i = 0; i < DailyTaskList.Count; i++)
        {
            UnityEngine.Object.Destroy(DailyTaskList[i].gameObject);
        }
        DailyTaskList.Clear();
    }

    void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this, true, (a, b) => { UIManager.DestroyUI(this); });
    }
    void OnClickAllGetBtn(InputUIOnClickEvent inputEvent)
    {
        // Sends the claim-all request 10115; the list itself is not rebuilt here.
        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10115" } });
    }

    //刷新任务宝箱
    public void RefreshDailyTaskBox(params object[] args)
    {

    }
}
