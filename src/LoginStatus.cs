/*
 * On entering the login state, starts audio once and opens the user login window if not logged in
 * and not already open. It then sets a fixed camera pose and opens LoginWindow. If the guide
 * window exists and the guide is at step two or five, it restores that step.
 */
using UnityEngine;
using FrameWork;
public class LoginStatus : IApplicationStatus {
    public override void OnEnterStatus() {

        if (AudioPlayManager.a2DPlayer == null) {            
            AudioPlayManager.Init();
        }
        // Both checks are needed so an existing login window is not opened a second time.
        if(!GameManager.Instance.IsLogin&& UserLoginWindow.m_Instance==null)
        {
             UIManager.OpenUIWindow<UserLoginWindow>();
        }
        GameManager.Instance.IsAI = false;
        // Position and a 45-degree pitch together point the camera down the diagonal at the
        // origin.
        Camera.main.transform.position = new Vector3(0, 60.2f, -60.2f);
        Camera.main.transform.eulerAngles = new Vector3(45, 0, 0);
        OpenUI<LoginWindow>();

        // This branch reads HomeWindow.Instance without a check, so the home window must exist
        // whenever guide step two is resumed here.
        if (PlayerManager.GetInstance().GuiState == GuideState.two && GuideWindow.Instance != null)
        {
            GuideWindow.Instance.Restore();
            GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_10"), 8, false);
            GuideWindow.Instance.AddGuide(HomeWindow.Instance.GetGameObject("PVPBtn"));
            GuideWindow.Instance.Next(2, GuideState.two, -1);
        }

        if (PlayerManager.GetInstance().GuiState == GuideState.five && GuideWindow.Instance != null)
        {
            GuideWindow.Instance.Restore();
            GuideWindow.Instance.initUpgradeSkillGuideEventArray();
            GuideWindow.Instance.Next(2, GuideState.five, -1);
           
        }
    }
}
