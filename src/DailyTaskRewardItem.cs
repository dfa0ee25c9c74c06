/*
 * Shows one reward's icon and count inside a daily task row. InitUI looks up the item table entry
 * by the good's key and takes its sprite from the item atlas; the entry is kept for the item tip
 * window callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DailyTaskRewardItem : MonoBehaviour, IPointerClickHandler
{
    public Image icon;
    public Text numText;
    ItemTableGenerate itemTable;
    // Start is called before the first frame update
    void Start()
    {
        
    }

 
    public void InitUI(Good good)
    {
        itemTable= DataGenerateManager<ItemTableGenerate>.GetData(good.key);
        // Only the "Item102001" icon is resized to 100x80; other icons keep their layout size.
        if (itemTable.m_Icon == "Item102001")
        {
            icon.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 80);
        }
        
        icon.sprite = ResManager.GetItemAtlas().GetSprite(itemTable.m_Icon);
        numText.text = good.count.ToString();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Passes the stored table entry to the window only when it is an ItemTipWindow, so InitUI must
    /// have run first.
    /// </summary>
    void InitItemTipWindow(UIWindowBase UI, object[] objs)
    {
        ItemTipWindow itemTipWindow = UI as ItemTipWindow;
        if (itemTipWindow)
        {
            itemTipWindow.InitData(itemTable);
        }
    }
}
