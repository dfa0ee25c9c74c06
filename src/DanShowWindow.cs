/*
 * Popup announcing a rank stage change. On open, it compares the stored previous stage with the
 * current one and shows promotion or demotion text with the stage name, looked up by a
 * "stage_level" key. It then records the current stage as the previous one so the same change is
 * not announced again. Closing after a promotion asks HomeWindow to apply its delayed promotion
 * data.
 */
using UnityEngine;
using UnityEngine.UI;

public class DanShowWindow : UIWindowBase
{
    /// <summary>
    /// 1 after a promotion and 0 otherwise; read when the window closes.
    /// </summary>
    public int isUpDan = 0;
    public override void OnOpen()
    {
        // The sure button is bound straight to the close handler.
        AddOnClickListener("SureBtn", OnClickCloseBtn);
        GetText("ContentText").text = GameManager.GetLanguageByString("DanShow_0");
        initDanShowWindow();
        
    }
    void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, (a, b) => { UIManager.DestroyUI(this); });
    }

    void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);

    }

    void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }

    private void initDanShowWindow()
    {
        // Equal stages match neither branch and keep the DanShow_0 text set in OnOpen.
        if (PlayerManager.GetInstance().beforeStage < PlayerManager.GetInstance().stage)
        {
            isUpDan = 1;
            // The key joins stage and level. For example, stage 3, level 2 gives "3_2".
            RankStageGenerate ranks = DataGenerateManager<RankStageGenerate>.GetData(PlayerManager.GetInstance().stage + "_" + PlayerManager.GetInstance().stageLevel);
            GetText("ContentText").text = string.Format(GameManager.GetLanguageByString("DanShow_1"), GameManager.GetLanguageByString(ranks.m_NameID));
        }
        if (PlayerManager.GetInstance().beforeStage > PlayerManager.GetInstance().stage)
        {
            isUpDan = 0;
            RankStageGenerate ranks = DataGenerateManager<RankStageGenerate>.GetData(PlayerManager.GetInstance().stage + "_" + PlayerManager.GetInstance().stageLevel);
            GetText("ContentText").text = string.Format(GameManager.GetLanguageByString("DanShow_2"), GameManager.GetLanguageByString(ranks.m_NameID));
        }
        // The extra line appears only when firstStage is 1; otherwise it is blanked.
        if (PlayerManager.GetInstance().firstStage == 1)
        {
            GetText("Content1Text").text = GameManager.GetLanguageByString("DanShow_3");
        }
        else
        {
            GetText("Content1Text").text = "";
        }
        PlayerManager.GetInstance().beforeStage = PlayerManager.GetInstance().stage;
    }

    void OnClickSureBtn(InputUIOnClickEvent inputEvent)
    {
        OnClickCloseBtn(new InputUIOnClickEvent());
    }

    void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        if(isUpDan == 1)
        {
            HomeWindow.Instance.DelayInvokeUpDanData();
        }
        UIManager.CloseUIWindow(this, true, (a, b) => { UIManager.DestroyUI(this); });
    }
    void Update()
    {
    }
}
