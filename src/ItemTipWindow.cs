/*
 * Displays an item tooltip: InitData fills icon, name and description from an item table row, and
 * a click on the background closes the window and destroys it once closed.
 */
using UnityEngine;

public class ItemTipWindow : UIWindowBase
{

    public override void OnOpen()
    {
        AddOnClickListener("BG",(e) => {
            UIManager.CloseUIWindow(this, true, (UI, objs) =>
            {
                UIManager.DestroyUI(this);
            });
        });    
    }
    public void InitData(ItemTableGenerate itemTable)
    {
        GetImage("ItemIcon").sprite = ResManager.GetItemAtlas().GetSprite(itemTable.m_Icon);
        GetText("NameText").text = itemTable.m_ItemName;
        GetText("DesText").text = itemTable.m_Des;
    }
}
