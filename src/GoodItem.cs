/*
 * Shows an item icon and count. InitUI looks up and keeps the item table row, and a click opens
 * ItemTipWindow and passes that row once the window is ready.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GoodItem : MonoBehaviour, IPointerClickHandler
{
    public Image icon;
    public Text num;

    private ItemTableGenerate itemTable;

    public void InitUI(string itemId, string count)
    {
        itemTable = DataGenerateManager<ItemTableGenerate>.GetData(itemId);
        icon.sprite = ResManager.GetItemAtlas().GetSprite(itemTable.m_Icon);
        num.text = count;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        UIManager.OpenUIWindow("ItemTipWindow", (UI, objs) => 
        {
            var window = UI as ItemTipWindow;
            // The row is passed only when the opened window is an ItemTipWindow.
            if (window)
            {
                window.InitData(itemTable);
            }
        });
    }
}
