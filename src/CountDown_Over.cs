/*
 * Plays the countdown and fight sounds and, in End, hides the main window's CountDown_Over object
 * if a main window is linked.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDown_Over : MonoBehaviour
{
    [SerializeField]
    MainUiWindow mainUiWindow;
    public void Down()
    {
        AudioPlayManager.PlaySFX2D("CountDown");
    }

    public void Fight()
    {
        AudioPlayManager.PlaySFX2D("Fight");
    }

    public void End()
    {

        if (mainUiWindow)
        {
            mainUiWindow.GetGameObject("CountDown_Over").SetActive(false);
        }
    }

}
