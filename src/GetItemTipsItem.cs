/*
 * Plays a floating reward notice: the item's icon and count pop up from below, rise and fade out.
 * Each InitData overload sets the icon and count text and then starts TweenItem. The short rise
 * asks GetItemTipsWindow for the next notice, so notices follow one another, and the end of the
 * fade hands this item back to the window's pool.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
/// <summary>
/// 这个类用于获得物品提示的动画显示
/// </summary>
public class GetItemTipsItem : MonoBehaviour
{
    public Image ItemIcon;
    public Text CountLabel;
    public RectTransform rectTransform;
    public Image image;
    // Use this for initialization
    void Start()
    {

    }
    public void InitData(Good good)
    {
        // Both overloads prefix the count with "+". Unlike the box reward cell, only two item
        // names get the fixed icon size here.
        CountLabel.text = "+" + good.count.ToString();
        ItemTableGenerate itemTable = DataGenerateManager<ItemTableGenerate>.GetData(good.key);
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
        TweenItem();
    }

    public void InitData(string itemId,int num)
    {
        CountLabel.text = "+" + num.ToString();
        ItemTableGenerate itemTable = DataGenerateManager<ItemTableGenerate>.GetData(itemId);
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
        TweenItem();
    }
    void TweenItem()
    {
        Sequence seqImage = DOTween.Sequence();
        // Each run resets scale, colors and position first, so a pooled item starts from the same
        // state as a new one.
        ExpandMethod.SetScale(rectTransform, new Vector3(0f, 0f, 0f), false);
        // Color takes components from 0 to 1, so this is full white and full opacity; the fades
        // below take the alpha to 0 (their 255 clamps to full white).
        ItemIcon.color = new Color(1, 1, 1, 1);
        ExpandMethod.SetScale(ItemIcon.rectTransform, new Vector3(0.5f, 0.5f, 0.5f), false);
        CountLabel.color = new Color(1, 1, 1, 1);
        rectTransform.localPosition = new Vector3(0f, -220f, 0f);
        image.color = new Color(1, 1, 1, 1);
        // This first move is not part of the sequence: it runs beside the sequence's opening
        // scale, and after 0.3 seconds at y = -140 it calls on_rise_end.
        rectTransform.DOLocalMove(new Vector3(0f, -140f, 0f), 0.3f, false).OnComplete<TweenerCore<Vector3, Vector3, VectorOptions>>(new TweenCallback(on_rise_end)).SetEase(Ease.InOutQuad);
        seqImage.Join(rectTransform.DOScale(new Vector3(1f, 1f, 1f), 0.3f)).SetEase(Ease.InOutQuad);
        // Appended, so it starts after the 0.3-second scale-up. The item then rises from -140 to
        // 180 over 2 seconds while the joined fades run with it.
        seqImage.Append(rectTransform.DOLocalMove(new Vector3(0f, 180f, 0f), 2.0f, false)).SetEase(Ease.InOutQuad);
        seqImage.Join(ItemIcon.DOColor(new Color(255, 255, 255, 0), 2)).SetEase(Ease.InOutQuad);
        // The pool return is tied to the end of the count label's fade, the last joined tween, so
        // the item is reused only once it is invisible.
        seqImage.Join(CountLabel.DOColor(new Color(255, 255, 255, 0), 2).OnComplete<TweenerCore<Color, Color, ColorOptions>>(new TweenCallback(on_tween_end))).SetEase(Ease.InOutQuad);
        seqImage.Join(image.DOColor(new Color(255, 255, 255, 0), 2)).SetEase(Ease.InOutQuad);

    }

    void on_tween_end()
    {
        GetItemTipsWindow.Instance.pushPoolLand(this);
    }
    void on_rise_end()
    {
        GetItemTipsWindow.Instance.CreateNextItemObj();
        
    }
    // Update is called once per frame
    void Update()
    {



    }




}
