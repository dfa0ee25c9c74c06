/*
 * Shows a purchase dialog for one shop entry: ShowBuyTips opens the window and, once it is open,
 * InitUI fills it from the ShopItemData and sets the quantity limit. The reduce, plus and max
 * buttons keep count between 1 and that limit and refresh the total, and the buy button checks the
 * player's balance before sending the purchase request. Listeners are added in OnOpen, and the
 * window closes and destroys itself on its close button or on the global CloseWindow event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuyTipsWindow : UIWindowBase
{

    private static BuyTipsWindow m_Instance;

    public static BuyTipsWindow Instance
    {
        get { return m_Instance; }
    }



    public Image icon;

    public Text nameText;

    public Text des;

    public Text buyCount;

    public Text SinginMoneyText;

    public Text AllMoneyText;

    public Image SinginMoneyIcon;

    public Image AllMoneyIcon;

    public Button buyBtn;

    public Button closeTipsBtn;

    public Button reducebtn;

    public Button plusBtn;

    public Button maxBtn;

    /// <summary>
    /// Unit price, copied from the shop data in InitUI; the quantity buttons multiply it by count
    /// for the total.
    /// </summary>
    private int price = 1000;

    private int count = 1;//购买数量

    /// <summary>
    /// Upper bound for count, taken from limiteNum in InitUI.
    /// </summary>
    private int max = 10;
    
    private ShopItemData shopItemData;

    void Awake()
    {
        m_Instance = this;
    }
    
    void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true,
            (UIWindowBase UI, object[] objs) => { UIManager.DestroyUI(this); });
    }
    void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }
    
    public static void ShowBuyTips(ShopItemData data)
    {
        UIManager.OpenUIWindow("BuyTipsWindow", (a, b) =>
        {
            // Runs in the open callback, after Awake has set the instance.
            Instance.InitUI(data);
        });
    }

    public void InitUI(ShopItemData shopData)
    {
        shopItemData = shopData;
        // count is not reset here; it starts at 1 for a new window.
        max = shopData.limiteNum;
        
        nameText.text = shopData.name;
        des.text = shopData.des;
        buyCount.text = count.ToString();
        SinginMoneyText.text = shopData.price.ToString();
        AllMoneyText.text = (shopData.price * count).ToString();
        price = shopData.price;
        // Real-money prices get a "￥" prefix and no icon; diamond and coin prices show the
        // matching atlas sprite on both icons.
        switch (shopItemData.costType)
        {
            case (int)CostType.Good: //人民币
                SinginMoneyIcon.gameObject.SetActive(false);
                AllMoneyIcon.gameObject.SetActive(false);
                SinginMoneyText.text = "￥" + shopData.price.ToString();
                AllMoneyText.text = "￥" + (shopData.price * count).ToString();
                break;
            case (int)CostType.Diamond://钻石
                SinginMoneyIcon.gameObject.SetActive(true);
                AllMoneyIcon.gameObject.SetActive(true);
                SinginMoneyIcon.sprite = ResManager.GetItemAtlas().GetSprite("Item101001");
                AllMoneyIcon.sprite = SinginMoneyIcon.sprite;
                break;
            case (int)CostType.Coin://金币
                SinginMoneyIcon.gameObject.SetActive(true);
                AllMoneyIcon.gameObject.SetActive(true);
                SinginMoneyIcon.sprite = ResManager.GetItemAtlas().GetSprite("Item101002");
                AllMoneyIcon.sprite = SinginMoneyIcon.sprite;
                break;
        }
    }

    void OnClickBuyBtn()
    {
        // A limiteNum of zero or less blocks the purchase with a notice.
        if (shopItemData.limiteNum > 0)
        {
            int totalPrice = shopItemData.price * count;
            // Only coin and diamond prices are checked against the player's balance, and any other
            // cost type shows the notice; for example, price 200 with count 3 needs 600 coins.
            if ((shopItemData.costType == (int)CostType.Coin&&PlayerManager.GetInstance().Coin>=totalPrice)||(shopItemData.costType == (int)CostType.Diamond&&PlayerManager.GetInstance().Diamond>=totalPrice))
            {
                // Sends action 10007 with the shop id parsed as an int and the chosen quantity.
                NetworkManager.SendMessage(new Dictionary<string, object>()
                {
                    {"actionId", 10007},
                    {"shopID", int.Parse(shopItemData.shopID)},
                    {"num", count}
                });
            }
            else
            {
                GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_5"), 3);
            }
        }
        else
        {
            GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_2"),3);
        }

    }

    void OnClickcloseTipsBtn()
    {
        UIManager.CloseUIWindow(this, true,
            (UIWindowBase UI, object[] objs) => { UIManager.DestroyUI(this); });
    }

    void OnClickReducebtn()
    {
        // count never drops below 1.
        if (count > 1)
        {
            count--;
        }

        buyCount.text = count.ToString();
        AllMoneyText.text = (price * count).ToString();
    }

    void OnClickPlusbtn()
    {
        if (count < max)
        {
            count++;
        }
        buyCount.text = count.ToString();
        AllMoneyText.text= (price * count).ToString();
    }

    void OnClickMaxbtn()
    {
        // Jumps straight to max; for example, max 5 and count 2 give count 5 and a total of price
        // × 5.
        if (count < max)
        {
            count = max;
        }

        buyCount.text = count.ToString();
        AllMoneyText.text = (price * count).ToString();
    }

    public override void OnOpen()
    {
        buyBtn.onClick.AddListener(OnClickBuyBtn);
        closeTipsBtn.onClick.AddListener(OnClickcloseTipsBtn);
        reducebtn.onClick.AddListener(OnClickReducebtn);
        plusBtn.onClick.AddListener(OnClickPlusbtn);
        maxBtn.onClick.AddListener(OnClickMaxbtn);
        
        GetText("Singin").text = GameManager.GetLanguageByString("BuyTips_0");
        GetText("BuyCount").text = GameManager.GetLanguageByString("BuyTips_1");
        GetText("All").text = GameManager.GetLanguageByString("BuyTips_2");
        GetText("BuyText").text = GameManager.GetLanguageByString("BuyTips_3");
    }

    /// <summary>
    /// Starts the base enter animation as a separate coroutine and waits only until the end of the
    /// frame, so this coroutine ends without waiting for the animation.
    /// </summary>
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }

}
