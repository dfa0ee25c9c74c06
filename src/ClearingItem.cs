/*
 * Shows one reward as its count and its item icon at native size, looked up from the item table by
 * id.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClearingItem : MonoBehaviour
{
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Text Num;

    public void Init(string id, int num)
    {
        var itemdata = DataGenerateManager<ItemTableGenerate>.GetData(id);
            
        Num.text = num.ToString();
            
        Icon.sprite = ResManager.GetItemAtlas().GetSprite(itemdata.m_Icon);
            
        Icon.SetNativeSize();
    }
}
