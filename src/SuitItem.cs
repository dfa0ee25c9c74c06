/*
 * Shows and selects one skin in the skin window's list. SelectSkinWindow creates or reuses each
 * row and calls InitSuitItem. The row reads the skin table, shows the name and state text, and, if
 * the skin is worn, highlights itself and becomes the window's CurSuitItem. Clicking a row records
 * its skin as SkinManager.CurSkinId, previews it on SpinWithMouse, and moves the highlight from
 * the previous CurSuitItem to this row.
 */
using DG.Tweening;

using UnityEngine;

using UnityEngine.UI;

using UnityEngine.EventSystems;
/// <summary>
/// 选择士兵界面皮肤切换
/// </summary>
public class SuitItem : MonoBehaviour , IPointerClickHandler
{

    public Image BGImg;

    public Image img;

    public Text nameText;

    public Text countText;

    public Image StateImage;

    SkinTableGenerate skinTable;

    SkinItemData skinItemData;

    SelectSkinWindow skinWindow;

    /// <summary>
    /// Rows are pooled, so each call rewrites the name, count text, highlight and state for the
    /// given skin.
    /// </summary>
    public void InitSuitItem(SkinItemData skinItemData,SelectSkinWindow skinWindow)
    {
        this.skinItemData = skinItemData;
        this.skinWindow = skinWindow;
        // Resets the scale and the OFF background before applying state, so a reused row does not
        // keep an old highlight.
        transform.localScale = Vector3.one;
        BGImg.sprite = ResManager.GetBtnBGAtlas().GetSprite("SuitItme_OFF");
        skinTable = DataGenerateManager<SkinTableGenerate>.GetData(skinItemData.skinId);
        nameText.text = skinTable.m_NameWord;
        switch (skinItemData.skinWearState)
        {

            case SkinWaerState.NoActive:
                StateImage.gameObject.SetActive(false);
                // A fragment count of 0 marks the default skin, which is also recorded as
                // OldSkinId. Other skins show progress, for example num 3 of 10 as "3/10".
                if (skinTable.m_FragmentCount == 0)
                {
                    countText.text = "默认";
                    SkinManager.GetInstance().OldSkinId = skinItemData.skinId;
                }
                else
                    countText.text = string.Format("{0}/{1}", skinItemData.num , skinTable.m_FragmentCount);
                break;
            case SkinWaerState.Active:
                countText.text = "已拥有";
                StateImage.gameObject.SetActive(false);
                break;
            case SkinWaerState.AlreadyWorn:
                countText.text = "已穿戴";
                // A worn row claims the window highlight; if several rows claim it, the last one
                // initialised wins.
                this.skinWindow.CurSuitItem = this;
                transform.localScale = Vector3.one * 1.1f;
                BGImg.sprite = ResManager.GetBtnBGAtlas().GetSprite("SuitItme_ON");
                StateImage.gameObject.SetActive(true);
                SkinManager.GetInstance().OldSkinId = skinItemData.skinId;
                break;
        }
    }
    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // OldSkinId stays the worn skin InitSuitItem recorded, which an equip sets back to Active.
        SkinManager.GetInstance().CurSkinId = skinItemData.skinId;
        // Without a preview object, only CurSkinId changes and the highlight stays where it was.
        if (SpinWithMouse.Instance)
        {
            // The branch follows the skin's own type. Body skins pass the window's current tab,
            // and ChangeSoldierSkin applies the texture only when that tab is Equip.
            switch ((SkinToggleState)skinTable.m_SkinType)
            {
                case SkinToggleState.Equip:
                    SpinWithMouse.Instance.ChangeSoldierSkin(skinItemData.skinId, SelectSkinWindow.Instance.skinToggleState);
                    break;
                case SkinToggleState.weapon:
                    SpinWithMouse.Instance.ChangeWeapon(skinItemData.skinId);
                    break;
            }
            // Restores the previous row's normal scale and background before this row takes the
            // highlight.
            if (skinWindow.CurSuitItem != null)
            {
                skinWindow.CurSuitItem.transform.localScale = Vector3.one;
                skinWindow.CurSuitItem.BGImg.sprite = ResManager.GetBtnBGAtlas().GetSprite("SuitItme_OFF");
            }
            transform.localScale = Vector3.one * 1.1f;
            BGImg.sprite = ResManager.GetBtnBGAtlas().GetSprite("SuitItme_ON");
            skinWindow.CurSuitItem = this;
        }
    }
}
