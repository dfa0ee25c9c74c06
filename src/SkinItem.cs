/*
 * Shows one soldier's icon in a skin list; tapping it opens the skin selection window for that
 * soldier. The open callback stores the ID in SkinManager, then initialises the window if it is a
 * SelectSkinWindow.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour, IPointerClickHandler
{
    public Image soldierIcon;
    private int soldierId;
    public void InitSkinItem(SoldierTableGenerate soldierTable)
    {
        // The table key must be numeric; otherwise int.Parse throws FormatException.
        soldierId = int.Parse(soldierTable.m_key);
        soldierIcon.sprite =ResManager.GetItemAtlas().GetSprite(soldierTable.m_Icon);
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        UIManager.OpenUIWindow("SelectSkinWindow" , (UIWindowBase UI, object[] objs) =>
        {
            SkinManager.GetInstance().CurSoldierID = soldierId;
            SelectSkinWindow skinWindow = UI as SelectSkinWindow;
            if (skinWindow)
            {
                skinWindow.InitSelectSkinUI(soldierId, true);
            }
        });

    }
}
