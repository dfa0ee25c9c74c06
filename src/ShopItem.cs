/*
 * Shows one shop product and passes the player's choice to the owning LoginWindow. InitUI stores
 * the product and fills its name, description, daily limit and price. It then styles the price by
 * cost type: real-money goods get a yuan prefix and white text, while diamond and coin goods show
 * their currency icon and pale yellow text. The buy button selects the product in ShopManager and
 * asks the LoginWindow to show it along with a buy prompt. A pointer click only selects and shows
 * it. loginWindow must be assigned before any click.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopItem : MonoBehaviour, IPointerClickHandler
{
    //icon图标
    public Image icon;
    //商品名字
    public Text nameText;
    //描述
    public Text des;
    //限购数量
    public Text limit;
    //价格
    public Text price;
    //价格图标
    public Image moneyIcon;
    //购买按钮部分
    public Button buyBtn;
    public Image buyBtnImg;

    public LoginWindow loginWindow;

    //数据
    private ShopItemData shopData;
    void Start()
    {
        buyBtn.onClick.AddListener(OnClickBuyBtn);
    }

    //初始化接口
    public void InitUI(ShopItemData good)
    {
        this.shopData = good;
        nameText.text = good.name;
        des.text = good.des;

        // Only the Good case overwrites this plain price. An unknown cost type keeps it and leaves
        // the icon and the button sprite as they were.
        price.text = good.price.ToString();
        // The limit label is optional, so prefabs without it skip the daily count.
        if(limit != null)
            limit.text = "今日: "+good.limiteNum.ToString();

        switch ((CostType)good.costType)
        {
            case CostType.Good:
                {
                    price.text = "￥ " + good.price;
                    moneyIcon.gameObject.SetActive(false);
                    if(buyBtnImg)
                        buyBtnImg.sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Shop_Icon");
                    price.color = Utils.GetColorByString("[FFFFFFFF]");
                    break;
                }
            case CostType.Diamond:
                {
                    moneyIcon.gameObject.SetActive(true);
                    moneyIcon.sprite = ResManager.GetItemAtlas().GetSprite("Item101001");
                    if(buyBtnImg)
                        buyBtnImg.sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Shop_Diamond");
                    price.color = Utils.GetColorByString("[FFFFA5FF]");
                    break;
                }
            case CostType.Coin:
                {
                    moneyIcon.gameObject.SetActive(true);
                    moneyIcon.sprite = ResManager.GetItemAtlas().GetSprite("Item101002");
                    if (buyBtnImg)
                        buyBtnImg.sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Shop_Icon");
                    price.color = Utils.GetColorByString("[FFFFA5FF]");
                    break;
                }
        }
    }
    
    /// <summary>
    /// Updates only the daily limit label and leaves the stored product unchanged.
    /// </summary>
    public void InitUI(int count)
    {
        if (limit != null)
            limit.text = "今日: " + count.ToString();
    }

    private void OnClickBuyBtn()
    {
        ShopManager.GetInstance().CurChooseGood = shopData;

        loginWindow.curShopItem = this;
        loginWindow.ShowCurShopItem();
        loginWindow.ShowBuyTips();

    }

    //ui点击购买事件
    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks that arrive before InitUI has stored a product are ignored.
        if(shopData != null)
        {
            ShopManager.GetInstance().CurChooseGood = shopData;
            loginWindow.ShowCurShopItem();
        }
      
    }


}
