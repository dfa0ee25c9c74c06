using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 飘字提示: a notice shown for the given seconds, then removed.
/// </summary>
public static class GUIData
{
    private static readonly List<Text> notifyList = new List<Text>();

    /// <param name="isRepeat">false: not shown again while the same notice still shows</param>
    public static void AddNotifyData(string content, float time = 2f, bool isRepeat = true)
    {
        notifyList.RemoveAll(t => t == null);
        if (!isRepeat && notifyList.Exists(t => t.text == content))
        {
            return;
        }
        GameObject go = GameObjectManager.CreateGameObject("NotifyItem");
        Text text = go.GetComponent<Text>();
        text.text = content;
        notifyList.Add(text);
        Object.Destroy(go, time);
    }
}
