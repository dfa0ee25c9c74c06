/*
 * Fills one reward cell in the box-reward list with the item's count, name and icon. Both
 * overloads look up the item table and set the icon at its native size; for three item names they
 * override it with a fixed 148 by 150 size.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 这个类用于宝箱获得物品的显示
/// </summary>
public class GetBoxItem : MonoBehaviour
{
    public Image ItemIcon;
    public Text ItemNameLabel;
    public Text CountLabel;

    public void InitData(Good good)
    {
        // This overload prefixes the count with "X"; the id-and-number overload below shows the
        // bare number.
        CountLabel.text = "X"+good.count.ToString();
        ItemTableGenerate itemTable = DataGenerateManager<ItemTableGenerate>.GetData(good.key);
        ItemNameLabel.text = itemTable.m_ItemName;
        ItemIcon.sprite = ResManager.GetItemAtlas().GetSprite(itemTable.m_Icon);
        ItemIcon.SetNativeSize();
        // SetNativeSize runs first, so for these three names the fixed size replaces the sprite's
        // own size.
        if (itemTable.m_ItemName=="金币")
        {
            ItemIcon.rectTransform.sizeDelta = new Vector2(148, 150);
        }
        if (itemTable.m_ItemName == "钻石")
        {
            ItemIcon.rectTransform.sizeDelta = new Vector2(148, 150);
        }
        if (itemTable.m_ItemName == "经验")
        {
            ItemIcon.rectTransform.sizeDelta = new Vector2(148, 150);

        }

    }
    public void InitData(string itemId,int num)
    {
        CountLabel.text = num.ToString();
        ItemTableGenerate itemTable = DataGenerateManager<ItemTableGenerate>.GetData(itemId);
        ItemNameLabel.text = itemTable.m_ItemName;
        ItemIcon.sprite = ResManager.GetItemAtlas().GetSprite(itemTable.m_Icon);
        ItemIcon.SetNativeSize();
        if (itemTable.m_ItemName == "金币")
        {
            ItemIcon.rectTransform.sizeDelta = new Vector2(148, 150);
        }
        if (itemTable.m_ItemName == "钻石")
        {
            ItemIcon.rectTransform.sizeDelta = new Vector2(148, 150);
        }
        if (itemTable.m_ItemName == "经验")
        {
            ItemIcon.rectTransform.sizeDelta = new Vector2(148, 150);

        }

    }
    private void OnDisable()
    {
        // Disabling returns the item to the window pool; the window's close disables each item
        // before it hides.
        GetBoxItemWindow.Instance.pushPoolLand(this);

    }

}
