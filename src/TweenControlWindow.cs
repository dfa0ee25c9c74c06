using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 顶部状态栏: a gain flies from the middle of the screen to its counter (coin, diamond or exp)
/// and is removed when it arrives.
/// </summary>
public class TweenControlWindow : UIWindowBase
{
    public static TweenControlWindow Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 道具: only coins and diamonds have a counter.
    /// </summary>
    public void IsCreateTweenMoveObj(int count, ItemType itemType)
    {
        if (itemType == ItemType.Coin)
        {
            CreateTweenMoveObj("CoinIcon", count);
        }
        else if (itemType == ItemType.Diamond)
        {
            CreateTweenMoveObj("DiamondIcon", count);
        }
    }

    /// <summary>
    /// 101002 金币, 101001 钻石
    /// </summary>
    public void IsCreateTweenMoveObj(string itemId, int count)
    {
        if (itemId == "101002")
        {
            CreateTweenMoveObj("CoinIcon", count);
        }
        else if (itemId == "101001")
        {
            CreateTweenMoveObj("DiamondIcon", count);
        }
    }

    /// <summary>
    /// 经验
    /// </summary>
    public void IsCreateTweenMoveObj(int addExp)
    {
        CreateTweenMoveObj("ExpIcon", addExp);
    }

    private void CreateTweenMoveObj(string target, int count)
    {
        if (count <= 0)
        {
            return;
        }
        GameObject go = Instantiate(GetGameObject("TweenMoveObj"), m_uiRoot.transform);
        go.SetActive(true);
        go.GetComponent<Text>().text = "+" + count;
        AnimSystem.Move(go, m_uiRoot.transform.position, GetRectTransform(target).position, 0f, 0.8f, false,
            callBackFunc: objs => Destroy(go));
    }
}
