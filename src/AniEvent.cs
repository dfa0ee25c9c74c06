/*
 * Receives animation events: onEvent refreshes the home window's experience bar for 1 and its
 * level otherwise, and onEvent1 drives the box animation for 1 and 2 only.
 */
using UnityEngine;

public class AniEvent : MonoBehaviour
{
    public void onEvent(int type)
    {
        if (type == 1)
        {
            HomeWindow.Instance.RefreshExp();
        }
        else
        {
            HomeWindow.Instance.RefreshLevel();
        }
    }

    public void onEvent1(int type)
    {
        if (type == 1)
        {
            BoxAnimWindow.Instance.TweenMoveItem();
        }
        else if (type == 2)
        {
            BoxAnimWindow.Instance.PlayLoop();
        }
    }
}
