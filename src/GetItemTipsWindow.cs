using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 获得物品提示: each gained item rises as a tip; the next tip starts when the one before has
/// risen, and a tip that has faded goes back to the pool.
/// </summary>
public class GetItemTipsWindow : UIWindowBase
{
    public static GetItemTipsWindow Instance;

    private Queue<GetItemTipsItem> PoolItemList = new Queue<GetItemTipsItem>();
    private Queue<Good> goodList = new Queue<Good>();
    private bool isCreating;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 下一个提示
    /// </summary>
    public void CreateNextItemObj()
    {
        isCreating = goodList.Count > 0;
        if (!isCreating)
        {
            return;
        }
        GetItemTipsItem item;
        if (PoolItemList.Count > 0)
        {
            item = PoolItemList.Dequeue();
            item.gameObject.SetActive(true);
        }
        else
        {
            item = Instantiate(GetGameObject("GetItemTipsItem"), GetGameObject("ItemParent").transform).GetComponent<GetItemTipsItem>();
        }
        item.InitData(goodList.Dequeue());
    }

    //回收
    public void pushPoolLand(GetItemTipsItem item)
    {
        item.gameObject.SetActive(false);
        PoolItemList.Enqueue(item);
    }
}
