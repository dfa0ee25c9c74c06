/*
 * A purchase dialog with a quantity stepper. InitUI takes a shop item, sets the limit from
 * limiteNum and clamps the kept quantity. The reduce, plus and max buttons move the quantity
 * between 1 and that limit, then refresh the count and the price-times-count total. Buying checks
 * the limit and the coin or diamond balance, then either sends action 10007 with the parsed shop
 * id and quantity or shows a notice. Cancel and close only hide the dialog.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BuyTips : MonoBehaviour 
{
	public Image icon;
	public Text nameText;
	public Text des;
	public Text buyCount;
	public Text SinginMoneyText;
	public Text AllMoneyText;
	public Image SinginMoneyIcon;
	public Image AllMoneyIcon;
	public Button buyBtn;
	public Button cancelBtn;
	public Button closeTipsBtn;
	public Button reducebtn;
	public Button plusBtn;
	public Button maxBtn;

	public LoginWindow loginWindow;

	private ShopItemData shopItemData;
	void Start () 
	{
		buyBtn.onClick.AddListener(OnClickBuyBtn);
		cancelBtn.onClick.AddListener(OnClickCancelBtn);
		closeTipsBtn.onClick.AddListener(OnClickcloseTipsBtn);
		reducebtn.onClick.AddListener(OnClickReducebtn);
		plusBtn.onClick.AddListener(OnClickPlusbtn);
		maxBtn.onClick.AddListener(OnClickMaxbtn);
	}

	/// <summary>
	/// The price and max defaults hold only until InitUI replaces them. count starts at 1 and is
	/// kept between calls.
	/// </summary>
	private int price = 1000;
	private int count = 1;
	private int max = 10;

	/// <summary>
	/// count is not reset here, so a reopened dialog keeps the last quantity, but no more than the
	/// new item's limit while any is left. The totals use that quantity.
	/// </summary>
	public void InitUI(ShopItemData shopData)
	{
		shopItemData = shopData;
		max = shopData.limiteNum;
		if (count > max && max > 0)
		{
			count = max;
		}
		nameText.text = shopData.name;
		des.text = shopData.des;
		buyCount.text = count.ToString();
		SinginMoneyText.text = shopData.price.ToString();
		AllMoneyText.text = (shopData.price * count).ToString();
		price = shopData.price;
	}
	private void OnClickBuyBtn()
	{
		// A limit of zero or less shows AddNotify_2. A cost type other than coin or diamond always
		// fails the balance test and shows AddNotify_5.
		if (shopItemData.limiteNum > 0)
		{
			// Example: price 50 and count 3 need a balance of at least 150.
			if ((shopItemData.costType == (int)CostType.Coin && PlayerManager.GetInstance().Coin >= shopItemData.price * count) ||
			    (shopItemData.costType == (int)CostType.Diamond && PlayerManager.GetInstance().Diamond >= shopItemData.price * count))
			{
				NetworkManager.SendMessage(new Dictionary<string, object>{{"actionId", 10007}, {"shopID", int.Parse(shopItemData.shopID)},{"num", count}});
			}
			else
			{
				GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_5"),3);
			}
		}
		else
		{
			GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_2"),3);
		}
	}
	private void OnClickCancelBtn()
	{
		gameObject.SetActive(false);
	}
	private void OnClickcloseTipsBtn()
	{
		gameObject.SetActive(false);
	}
	private void OnClickReducebtn()
	{
		if (count > 1)
		{
			count -= 1;
		}
		buyCount.text = count.ToString();
		AllMoneyText.text = (price * count).ToString();
	}
	private void OnClickPlusbtn()
	{
		if (count < max)
		{
			count += 1;
		}
		buyCount.text = count.ToString();
		AllMoneyText.text = (price * count).ToString();
	}
	private void OnClickMaxbtn()
	{
		if (count < max)
		{
			count = max;
		}
		buyCount.text = count.ToString();
		AllMoneyText.text = (price * count).ToString();
	}

}
