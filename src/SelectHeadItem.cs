/*
 * One clickable entry used for both HeadWindow's head list and its frame list; the Init overload
 * decides which table field and icon atlas it uses. A click updates whichever of the two panels is
 * active, moving only the window's Cur reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectHeadItem : MonoBehaviour
{
    /// <summary>
    /// Not assigned by HeadWindow's cloning code, so it must come from the template's serialized
    /// reference.
    /// </summary>
    public HeadWindow HeadWindow;

    [HideInInspector] public HeadTableGenerate HeadTable;
    [HideInInspector] public ItemTableGenerate ItemTable;

    [SerializeField] private Image Icon;
    public GameObject Check;

    private void Awake()
    {
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void Init(HeadTableGenerate headTable)
    {
        HeadTable = headTable;
        Icon.sprite = ResManager.GetHeadIconAtlas().GetSprite(HeadTable.m_Icon);
    }

    public void Init(ItemTableGenerate itemTable)
    {
        ItemTable = itemTable;
        Icon.sprite = ResManager.GetSpecAtlas().GetSprite(ItemTable.m_Icon);
    }

    private void OnClick()
    {
        // The head and frame checks run independently. Each skips the item that is already
        // current, moves Check from the previous Cur to this one and updates that panel's preview
        // image.
        if (HeadWindow.GetGameObject("HeadBody").activeSelf && this != HeadWindow.CurSelectHeadItem)
        {
            if (HeadWindow.CurSelectHeadItem != null)
            {
                HeadWindow.CurSelectHeadItem.Check.SetActive(false);
            }
            Check.SetActive(true);
            HeadWindow.CurSelectHeadItem = this;
            HeadWindow.GetImage("H_HeadIcon").sprite = Icon.sprite;
        }
        if (HeadWindow.GetGameObject("HeadKuangBody").activeSelf && this != HeadWindow.CurSelectHeadKuangItem)
        {
            if (HeadWindow.CurSelectHeadKuangItem != null)
            {
                HeadWindow.CurSelectHeadKuangItem.Check.SetActive(false);
            }
            Check.SetActive(true);
            HeadWindow.CurSelectHeadKuangItem = this;
            HeadWindow.GetImage("HK_HeadKuang").sprite = Icon.sprite;
        }
    }
}
