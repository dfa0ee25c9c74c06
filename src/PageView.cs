using System;
using UnityEngine;

/// <summary>
/// 翻页: shows one page of its content at a time, each page as wide as the view.
/// </summary>
public class PageView : MonoBehaviour
{
    public RectTransform content;
    public Action<int> OnPageChanged;

    public void pageTo(int index)
    {
        float width = ((RectTransform)transform).rect.width;
        content.anchoredPosition = new Vector2(-index * width, content.anchoredPosition.y);
        OnPageChanged?.Invoke(index);
    }
}
