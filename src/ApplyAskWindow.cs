/*
 * Asks the player to answer a friend's match challenge, with the challenger's name put into a
 * localized format string. Either button sends action 10051 with state 9 or 10 and then calls
 * CloseApplyAsk, which clears the static instance before it closes and destroys the window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 好友挑战: a friend asks for a match; accepting sends 10051 state 9, refusing state 10.
/// </summary>
public class ApplyAskWindow : UIWindowBase
{
    private static ApplyAskWindow m_Instance;
    public static ApplyAskWindow Instance { get { return m_Instance; } }

    private void Awake()
    {
        m_Instance = this;
    }

    public override void OnOpen()
    {
        AddOnClickListener("AgreeBtn", e => Answer(9));
        AddOnClickListener("RefuseBtn", e => Answer(10));
        GetText("AgreeText").text = GameManager.GetLanguageByString("ApplyAsk_1");
        GetText("RefuseText").text = GameManager.GetLanguageByString("ApplyAsk_2");
    }

    public static void ShowApplyAsk(string name)
    {
        UIManager.OpenUIWindow<ApplyAskWindow>();
        Instance.GetText("Text").text = string.Format(GameManager.GetLanguageByString("ApplyAsk_0"), name);
    }

    private void Answer(int state)
    {
        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10051" }, { "state", state } });
        CloseApplyAsk();
    }

    /// <summary>
    /// 关闭挑战界面
    /// </summary>
    public void CloseApplyAsk()
    {
        // Clearing it first leaves Instance null after an answer, until another window runs Awake.
        m_Instance = null;
        UIManager.CloseUIWindow(this, true, (UIWindowBase UI, object[] objs) => UIManager.DestroyUI(this));
    }
}
