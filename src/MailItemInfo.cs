using UnityEngine;
using UnityEngine.UI;

public class MailItemInfo : MonoBehaviour
{
    [SerializeField] private Text Num;

    [SerializeField] private Image Icon;
    ItemTableGenerate ItemTavle;
    /// <summary>
    /// The id must exist in the item table, since its icon name is read straight from the row.
    /// </summary>
    public void Init(string id,int num)
    {

        ItemTavle = DataGenerateManager<ItemTableGenerate>.GetData(id);
        Icon.sprite = ResManager.GetItemAtlas().GetSprite(ItemTavle.m_Icon);
        Num.text = num.ToString();
    }
}
