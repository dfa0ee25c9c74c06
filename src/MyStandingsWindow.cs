/*
 * Lists match records by building one StandingsItem per frame from the data passed to initItem,
 * walking from the last entry to the first. Rows come from a queue of disabled rows or are cloned
 * from the "StandingsItem" template under "Content". Each row returns itself through pushPoolLand
 * when it is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyStandingsWindow : UIWindowBase
{
    public static MyStandingsWindow Instance;
    Queue<StandingsItem> PoolItemList = new Queue<StandingsItem>();
    int index;
    IList ItemData;
    private void Awake()
    {
        Instance = this;
    }

    void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs)
        {
            UIManager.DestroyUI(this);
        });
    }

    private void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    private void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }

    public override void OnOpen()
    {
        InitEvent();
        GetText("Title").text = GameManager.GetLanguageByString("MyStandings_0");
        GetText("TishiText").text = GameManager.GetLanguageByString("MyStandings_1");
    }

    private void InitEvent()
    {
        AddOnClickListener("CloseBtn", OnClickCloseBtn);
    }


    /// <summary>
    /// With 3 entries, index starts at 2 and Update fills entries 2, 1 and 0 over three frames; an
    /// empty list gives -1, so no rows are built.
    /// </summary>
    public void initItem(IList data)
    {
        index = data.Count - 1;
        ItemData = data;
    }
    void Start()
    {
    }

    void Update()
    {
        if (index >= 0)
        {
            StandingsItem item = GetPoolItem();
            item.initItem((IDictionary)ItemData[index]);
            index--;
        }
    }


    private void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs)
        {
            UIManager.DestroyUI(this);
        });
    }


    StandingsItem GetPoolItem()
    {
        StandingsItem item = null;
        if (this.PoolItemList.Count <= 0)
        {
            // The clone is placed under the content object; the other branch reuses a queued row
            // and re-enables it.
            GameObject land = GameObject.Instantiate(this.GetGameObject("StandingsItem"), this.GetGameObject("Content").transform);
            land.transform.SetScale(new Vector3(1f, 1f, 1f), true);

            item = land.GetComponent<StandingsItem>();
        }
        else
        {
            item = this.PoolItemList.Dequeue();

            item.gameObject.SetActive(true);
        }
        return item;
    }

    public void pushPoolLand(StandingsItem item)
    {
        // Called from StandingsItem.OnDisable, so each disabled row goes back into the queue for
        // the next GetPoolItem.
        item.gameObject.active = false;
        this.PoolItemList.Enqueue(item);
    }
}
