/*
 * Holds the shop's item list as a lazily created singleton. ChangeValue(IList) rebuilds the list
 * from server dictionaries, ChangeValue(string, int) lowers a purchase limit and records the
 * chosen good, and GetShopItems filters by type. The items it returns are the same objects held in
 * ShopItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopManager
{
    private static ShopManager mInstance;

    public static ShopManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new ShopManager();
        }

        return mInstance;
    }

    public List<ShopItemData> ShopItems = new List<ShopItemData>();

    public ShopItemData CurChooseGood;

    public void Clear()
    {
        this.ShopItems.Clear();
    }

    public void ChangeValue(IList list)
    {
        // The list is replaced, not merged; each entry must carry every key read below or the
        // dictionary indexer throws KeyNotFoundException, and a non-numeric value throws in
        // Convert.ToInt32.
        ShopItems.Clear();

        for (int i = 0; i < list.Count; i++)
        {
            Dictionary<string, object> info = (Dictionary<string, object>) list[i];
            ShopItemData item = new ShopItemData();
            item.shopID = info["shopID"].ToString();
            item.type = Convert.ToInt32(info["type"]);
            item.limiteNum = Convert.ToInt32(info["limiteNum"]);
            item.costType = Convert.ToInt32(info["costType"]);
            item.itemId = info["itemId"].ToString();
            item.itemNum = info["itemNum"].ToString();
            item.price = Convert.ToInt32(info["price"]);
            item.name = info["name"].ToString();
            item.icon = info["icon"].ToString();
            item.des = info["des"].ToString();
            // The server key is double; its value lands in isDouble.
            item.isDouble = Convert.ToInt32(info["double"]);

            ShopItems.Add(item);
        }
    }

    int GetItemValue(List<ShopItemData> shops, ShopTableGenerate shopTable)
    {
        int value = shopTable.m_LimiteNum;
        for (int i = 0; i < shops.Count; i++)
        {
            if (shopTable.m_key == shops[i].shopID)
            {
                value -= shops[i].limiteNum;
                break;
            }
        }

        if (value < 0)
        {
            value = 0;
        }

        return value;
    }

    /// <summary>
    /// Every entry with a matching shopID loses value from limiteNum, with no floor at zero: 5
    /// minus 1 gives 4, and 0 minus 1 gives -1. CurChooseGood ends as the last match and is left
    /// unchanged when nothing matches.
    /// </summary>
    public void ChangeValue(string key, int value)
    {
        for (int i = 0; i < ShopItems.Count; i++)
        {
            if (key == ShopItems[i].shopID)
            {
                ShopItems[i].limiteNum -= value;
                CurChooseGood = ShopItems[i];
            }
        }
    }

    /// <summary>
    /// Builds a fresh list on each call, so adding or removing entries in it leaves ShopItems
    /// untouched.
    /// </summary>
    public List<ShopItemData> GetShopItems(int type)
    {

        List<ShopItemData> list = new List<ShopItemData>();

        for (int i = 0; i < ShopItems.Count; i++)
        {
            if (ShopItems[i].type == type)
            {
                list.Add(ShopItems[i]);
            }
        }

        return list;
    }
}

public class ShopItemData
{
    public string shopID;
    public int type;
    public int limiteNum;
    public int costType;
    public string itemId;
    public string itemNum;
    public int price;
    public string name;
    public string icon;
    public string des;
    public int isDouble;
}
