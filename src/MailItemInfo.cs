/*
 * Shows one mail attachment as the item's icon and its count.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailItemInfo : MonoBehaviour
{
    [SerializeField] private Text Num;

    [SerializeField] private Image Icon;
    ItemTableGenerate ItemTable;
    public void Init(string id,int num)
    {

        // The id selects an item table row whose m_Icon names the sprite.
        ItemTable = DataGenerateManager<ItemTableGenerate>.GetData(id);
        Icon.sprite = ResManager.GetItemAtlas().GetSprite(ItemTable.m_Icon);
        Num.text = num.ToString();
    }
}
