/*
 * Hides the main window's "VSanim" object and shows "CountDown_Fight"; does nothing when no window
 * is assigned.
 */
using UnityEngine;

/// <summary>
/// VS动画
/// </summary>
public class VSanim : MonoBehaviour
{
    [SerializeField]
        private MainUiWindow mainUiWindow;

    public void End()
    {
        if (!mainUiWindow) return;
        mainUiWindow.GetGameObject("VSanim").SetActive(false);
        //播放倒计时结束的动画
        mainUiWindow.GetGameObject("CountDown_Fight").SetActive(true);
    }
}
