/*
 * Shows one entry of the recharge shop and sends a purchase request for it. InitUI must run before
 * any click, because both click handlers read the ShopItemData it stores. It looks up the shop
 * table row by shop ID, sets the icon, adds a star object once, and picks the background and price
 * format by the item's type. A click through the button or through the pointer first shows a
 * message box for cost types 1 and 2 when the price exceeds the player's diamonds. It then sends
 * the same purchase message in every case.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoneyItem : MonoBehaviour, IPointerClickHandler
{      
    public Image icon;
    public Text num;
    public Button rechargeBtn;
    public Image moneyIcon;
    public Text priceText;
    //充值背景转换
    public GameObject CoinBG;
    public GameObject DiamondBG;

    //数据
    private ShopItemData shopItemData;
    /// <summary>
    /// Row found by shopItemData.shopID in InitUI; its m_Icon and m_Star fields set the visuals.
    /// </summary>
    private ShopTableGenerate ShopTable;
    /// <summary>
    /// Created only on the first InitUI. Later calls keep this object even if the new row names a
    /// different star.
    /// </summary>
    private GameObject star;
    private void Start()
    {

        rechargeBtn.onClick.AddListener(OnRechargeClick);
    }
    //初始化接口
    public void InitUI(ShopItemData shopItemData)
    {
        ShopTable = DataGenerateManager<ShopTableGenerate>.GetData(shopItemData.shopID);
        icon.sprite = ResManager.GetBtnBGAtlas().GetSprite(ShopTable.m_Icon);
        icon.SetNativeSize();

        if(star == null)
        {
            star = GameObjectManager.CreateGameObject(ShopTable.m_Star, icon.gameObject);
            star.transform.localScale = Vector3.one;
            star.GetComponent<RectTransform>().anchoredPosition3D = Vector3.one;
        }
      
        this.shopItemData = shopItemData;
        // Type 2 shows the coin background and the currency icon with a bare number. Type 3 shows
        // the diamond background, a yuan sign prefix and no icon; for example, price 6 shows "￥
        // 6". Any other type hides the icon and leaves both backgrounds as they were.
        if (shopItemData.type == 2)//2为金币
        {
            CoinBG.SetActive(true);
            DiamondBG.SetActive(false);
            priceText.text = "" + shopItemData.price;
            moneyIcon.gameObject.SetActive(true);
        }
        else if (shopItemData.type == 3)//3为人民币
        {
            CoinBG.SetActive(false);
            DiamondBG.SetActive(true);
            priceText.text = "￥ " + shopItemData.price;
            moneyIcon.gameObject.SetActive(false);
        }
        else
        {
            priceText.text = "" + shopItemData.price;
            moneyIcon.gameObject.SetActive(false);
        }
        num.text = "" + shopItemData.itemNum;
    }

    //充值按钮点击事件
    private void OnRechargeClick()
    {
        // Cost type 0 has no check. The message boxes only inform the player: execution continues
        // past every branch to the request below, including when the price exceeds the diamond
        // balance.
        if(shopItemData.costType == 0)
        {

        }
        else if(shopItemData.costType == 1)//用钻石购买
        {
            if(shopItemData.price > PlayerManager.GetInstance().Diamond)
            {
                MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_1"), (object[] a) => { }, null, null, null);
            }
        }
        else if(shopItemData.costType == 2)//用RMB购买
        {
            if (shopItemData.price > PlayerManager.GetInstance().Diamond)
            {
                // The confirm callback opens the coin shop only if a LoginWindow instance exists.
                MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_0"), GameManager.GetLanguageByString("MessageBox_25"),(object[] a)=> {
                    if (LoginWindow.Instance)
                    {
                        LoginWindow.GoCoinShop();    // 前往
                    }
                }, null, null, null);
            }
        }
        //发协议购买
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("actionId", 10007);
        // shopID is held as a string and parsed here. A non-numeric ID throws FormatException
        // before anything is sent.
        dic.Add("shopID", int.Parse(shopItemData.shopID));
        dic.Add("num", 1);
        NetworkManager.SendMessage(dic);
    }

    /// <summary>
    /// Same logic as OnRechargeClick. If the button sits inside this entry, one tap may reach both
    /// handlers, so keep the two in step.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (shopItemData.costType == 0)
        {

        }
        else if (shopItemData.costType == 1)//用钻石购买
        {
            if (shopItemData.price > PlayerManager.GetInstance().Diamond)
            {
                MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_1"), (object[] a) => { }, null, null, null);
            }
        }
        else if (shopItemData.costType == 2)//用RMB购买
        {
            if (shopItemData.price > PlayerManager.GetInstance().Diamond)
            {
                MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_0"), GameManager.GetLanguageByString("MessageBox_25"),(object[] a) => {
                    if (LoginWindow.Instance)
                    {
                        LoginWindow.GoCoinShop();    // 前往
                    }
                }, null, null, null);
            }
        }
        //发协议购买
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("actionId", 10007);
        dic.Add("shopID", int.Parse(shopItemData.shopID));
        dic.Add("num", 1);
        NetworkManager.SendMessage(dic);

    }


}
