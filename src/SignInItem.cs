/*
 * Shows one day of the daily sign-in rewards. InitSignInItem reads a sign-in table row and marks
 * the day as claimed, as today's target, or as neither. It does this by comparing the row's day
 * number with SignInManager's signDay and TodaySignIn. It also fills in the day label and the
 * first reward's icon and count. Clicking today's cell while TodaySignIn is 1 sends sign-in
 * request 10003. ShowItemTips opens the item tip window after half a second.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using UnityEngine.EventSystems;
/// <summary>
/// 签到界面每日签到的道具
/// </summary>
public class SignInItem : MonoBehaviour , IPointerClickHandler , IPointerDownHandler,IPointerUpHandler
{

    public Image icon;

    public Image choose;

    public Image yetGet;

    public Text numText;

    public Text dayText;

    SignInTableGenerate signInTable;

    string itemId;

    int count;

    public SignInWindow signInWindow;

    ItemTableGenerate itemTable;

    public void InitSignInItem(SignInTableGenerate signInTable)
    {
        this.signInTable = signInTable;

        // Example with signDay 3. When TodaySignIn is 0, days 1–3 show yetGet. Otherwise days 1–2
        // show yetGet, day 3 shows choose, and later days show nothing.
        if (SignInManager.GetInstance().TodaySignIn == 0)
        {
            if (int.Parse(signInTable.m_key) <= (SignInManager.GetInstance().signDay))
            {
                choose.gameObject.SetActive(false);
                yetGet.gameObject.SetActive(true);
            }
            else
            {
                choose.gameObject.SetActive(false);
                yetGet.gameObject.SetActive(false);
            }
        }
        else
        {
            if (int.Parse(signInTable.m_key) < (SignInManager.GetInstance().signDay))
            {
                choose.gameObject.SetActive(false);
                yetGet.gameObject.SetActive(true);
            }
            else if (int.Parse(signInTable.m_key) == (SignInManager.GetInstance().signDay))
            {
                choose.gameObject.SetActive(true);
                yetGet.gameObject.SetActive(false);
            }
            else
            {
                choose.gameObject.SetActive(false);
                yetGet.gameObject.SetActive(false);
            }
        }
        dayText.text = string.Format(GameManager.GetLanguageByString("SignInItem_0"), signInTable.m_key);
        // Quotes are stripped and only the first ';' entry is used. Its "id,count" pair gives the
        // item, so "1001,5;1002,2" yields item "1001" with count 5. A malformed count makes
        // int.Parse throw.
        string[] array = signInTable.m_Reward.Replace("\"", "").Split(new char[] { ';' });
        itemId = array[0].Split(new char[] { ',' })[0];
        count = int.Parse(array[0].Split(new char[] { ',' })[1]);
        numText.text = count.ToString();
        // Kept in a field so the tip window can be given the same item.
        itemTable = DataGenerateManager<ItemTableGenerate>.GetData(itemId);
        icon.sprite = ResManager.GetItemAtlas().GetSprite(itemTable.m_Icon);
    }

    /// <summary>
    /// 延迟显示道具Tips界面
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowItemTips()
    {
        yield return new WaitForSeconds(0.5f);
        UIManager.OpenUIWindow("ItemTipWindow", (ui, objs) =>
        {
            ItemTipWindow script = ui as ItemTipWindow;
            // The cast yields null if the opened window is not an ItemTipWindow, and the tip data
            // is then not set.
            if (script)
            {
                script.InitData(itemTable);
            }
        });
    }
    /// <summary>
    /// 点击签到道具
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Only today's cell reacts, and only while TodaySignIn is 1. The request carries no other
        // parameters, and this cell's display is not changed here.
        if ((int.Parse(signInTable.m_key)) == (SignInManager.GetInstance().signDay) && SignInManager.GetInstance().TodaySignIn == 1)
        {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("actionId", 10003);
                NetworkManager.SendMessage(param);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
       
    }
    public void OnPointerUp(PointerEventData eventData)
    {
  
    }

}
