/*
 * Binds the guest account to a user name and a password that is typed twice. Confirm rejects an
 * empty field or mismatched passwords with a message box, and otherwise sends action 10031. The
 * user name and password are held in static fields, because success is reported later through
 * SavePassword. SavePassword stores them in PlayerPrefs, marks the player as no longer a guest,
 * and closes the window if one is still open.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 绑定游客帐号: binds the guest account to an account and password (10031). On success
/// SavePassword keeps them for the next login.
/// </summary>
public class BindTouristAccountWindow : UIWindowBase
{
    private static BindTouristAccountWindow m_Instance;
    //等待绑定结果的帐号和密码
    private static string user, password;

    private void Awake()
    {
        m_Instance = this;
    }

    public override void OnOpen()
    {
        AddOnClickListener("confirmBtn", OnClickconfirmBtn);
        AddOnClickListener("CloseBtn", e => Close());
        GetText("Title").text = GameManager.GetLanguageByString("BindTourist_0");
        GetText("BindUserPlaceholder").text = GameManager.GetLanguageByString("UserLogin_5");
        GetText("BindPasswordPlaceholder").text = GameManager.GetLanguageByString("UserLogin_7");
        GetText("BindPassword1Placeholder").text = GameManager.GetLanguageByString("UserLogin_9");
        GetText("confirmText").text = GameManager.GetLanguageByString("UserLogin_11");
    }

    private void OnClickconfirmBtn(InputUIOnClickEvent inputEvent)
    {
        string pass = GetInputField("BindPassword").text;
        // Only the user and first password fields are checked for emptiness here; an empty repeat
        // field fails the match check that follows.
        if (GetInputField("BindUser").text.Length < 1 || pass.Length < 1)
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_20"), (a) => { });
            return;
        }
        if (!pass.Equals(GetInputField("BindPassword1").text))
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_21"), (a) => { });
            return;
        }
        // These stay set until the next confirm overwrites them, so SavePassword stores the last
        // pair that was sent.
        user = GetInputField("BindUser").text;
        password = pass;
        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10031" }, { "userId", user }, { "password", password } });
    }

    /// <summary>
    /// 绑定成功: the account is no longer a guest's and logs in by itself next time.
    /// </summary>
    public static void SavePassword()
    {
        GameManager.Instance.isTourist = false;
        PlayerPrefs.SetString("User", user);
        PlayerPrefs.SetString("Password", password);
        PlayerPrefs.Save();
        // Unity's bool check on the object is false once the window has been destroyed, so a
        // closed window is skipped.
        if (m_Instance)
        {
            m_Instance.Close();
        }
    }

    private void Close()
    {
        UIManager.CloseUIWindow(this, true, (UIWindowBase UI, object[] objs) => UIManager.DestroyUI(this));
    }
}
