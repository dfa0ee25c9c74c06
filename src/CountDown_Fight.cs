/*
 * Plays the countdown and fight sounds and, in End, hides the countdown UI, starts random skills
 * and hands the remaining match time to the main window.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDown_Fight : MonoBehaviour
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
                mainUiWindow.GetGameObject("CountDown_Fight").SetActive(false);
                mainUiWindow.GetGameObject("CountdownBody").SetActive(false);
                mainUiWindow.isRandomSkill = true;
                mainUiWindow.RandomSkill();
            // Both stamps are divided by 1000 before subtracting; startTime 1,000,000 and server
            // time 1,100,000 give 1000 + 360 - 1100 = 260.
            int time = (int)(PlayerManager.GetInstance().startTime / 1000) + 360 - (int)(GameManager.GetServerTimeStamp() / 1000);//配置时间
            mainUiWindow.SetStartTime(time);
        }

    }


}
