using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
public class GetBoxItemWindow : UIWindowBase
{
    public static GetBoxItemWindow Instance;

    private Queue<GetBoxItem> PoolItemList = new Queue<GetBoxItem>();
    private Queue<IList> Listdata = new Queue<IList>();
    private void Awake()
    {
        Instance = this;
        // The window starts hidden. Being active is what marks a reward batch as currently shown.
        gameObject.SetActive(false);
    }
	// Use this for initialization
    void Start()
    {
        AddOnClickListener("CloseBtn", OnClickCloseBtn);
        GetText("Title").text = GameManager.GetLanguageByString("GetBoxItem_0");
    }

    // Update is called once per frame
    void Update()
    {



    }
    void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        // Closing shows the next queued batch if there is one. Hiding first lets CreateItemObj
        // display the batch right away instead of queuing it again. The items are hidden (and so
        // pooled) first: one cannot be deactivated while the window itself is being deactivated.
        foreach (GetBoxItem item in GetGameObject("boxPraent").GetComponentsInChildren<GetBoxItem>())
        {
            item.gameObject.SetActive(false);
        }
        if(Listdata.Count>0)
        {
            gameObject.SetActive(false);
            IList iList = Listdata.Dequeue();
            CreateItemObj(iList);

        }
        else
        {
            gameObject.SetActive(false);
        }
       
    }

    public void CreateItemObj(IList data)
    {
        // While a batch is on screen, new batches are queued and shown one per close.
        if(gameObject.active==true)
        {
            Listdata.Enqueue(data);
        }
        else
        {
            gameObject.SetActive(true);

            for(int i=0;i<data.Count;i++)
            {
                GetBoxItem getBoxItem = GetPoolItem();
                // Data is flat pairs of item id and count, so the index is advanced inside the
                // loop. An odd-length list reads past the end, and a count must parse as an int.
                getBoxItem.InitData(data[i].ToString(), int.Parse(data[++i].ToString()));                
            }
            
        }


    }
    private GetBoxItem GetPoolItem()
    {
        GetBoxItem item = null;
        // A new item is cloned from the template only when the pool is empty.
        if (PoolItemList.Count <= 0)
        {
            GameObject go = GameObject.Instantiate(GetGameObject("GetBoxItem"), GetGameObject("boxPraent").transform);
            ExpandMethod.SetScale(go.transform, new Vector3(1f, 1f, 1f), true);
            item = go.GetComponent<GetBoxItem>();
        }
        else
        {

            item = PoolItemList.Dequeue();
            item.gameObject.SetActive(true);
        }
        return item;
    }
    //回收
    public void pushPoolLand(GetBoxItem item)
    {
        // Returned items are deactivated and queued for reuse.
        item.gameObject.active = false;
        PoolItemList.Enqueue(item);
    }


}
