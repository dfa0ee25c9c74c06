/*
 * Handles account login, visitor login and registration in one window with two panels, LoginBox
 * and RegisterBox, which the register and return buttons swap. On open it hides the LoginWindow
 * root, shows the app version, prefills saved credentials from PlayerPrefs and localizes the
 * labels. Login and registration validate the input fields, then send a dictionary message through
 * NetworkManager. Account login also stores the entered user and password in PlayerPrefs, which
 * AutomaticLogin later reuses. The static Close hides the loading indicator and destroys the
 * window.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UserLoginWindow : UIWindowBase
{
    /// <summary>
    /// Set in Awake; Close uses it to find the window to destroy.
    /// </summary>
    public static UserLoginWindow m_Instance;
    private void Awake()
    {
        m_Instance = this;
    }

    public override void OnOpen()
    {
        InitEvent();
        if (LoginWindow.Instance != null)
        {
            LoginWindow.Instance.m_uiRoot.SetActive(false);
        }
        GetText("version").text = "App:" + Application.version;
        // OnClickLoginBtn writes both keys together, so only User is checked; if Password were
        // missing, GetString would return an empty string.
        if (PlayerPrefs.HasKey("User"))
        {
            GetInputField("User").text = PlayerPrefs.GetString("User");
            GetInputField("Password").text = PlayerPrefs.GetString("Password");
        }

        GetText("UserPlaceholder").text = GameManager.GetLanguageByString("UserLogin_0");
        GetText("UserText").text = GameManager.GetLanguageByString("UserLogin_1");
        GetText("PasswordPlaceholder").text = GameManager.GetLanguageByString("UserLogin_2");
        GetText("PasswordText").text = GameManager.GetLanguageByString("UserLogin_2");
        GetText("LoginText").text = GameManager.GetLanguageByString("UserLogin_3");
        GetText("RegisterText").text = GameManager.GetLanguageByString("UserLogin_4");
        GetText("VisitorsLoginText").text = GameManager.GetLanguageByString("UserLogin_13");
        GetText("RegisterUserPlaceholder").text = GameManager.GetLanguageByString("UserLogin_5");
        GetText("RegisterUserText").text = GameManager.GetLanguageByString("UserLogin_6");
        GetText("RegisterPasswordPlaceholder").text = GameManager.GetLanguageByString("UserLogin_7");
        GetText("RegisterPasswordText").text =GameManager.GetLanguageByString("UserLogin_8");
        GetText("RegisterPassword1Placeholder").text = GameManager.GetLanguageByString("UserLogin_7");
        GetText("RegisterPassword1Text").text = GameManager.GetLanguageByString("UserLogin_9");
        GetText("returnText").text = GameManager.GetLanguageByString("UserLogin_10");
        GetText("confirmText").text = GameManager.GetLanguageByString("UserLogin_11");
        GetText("Text (3)").text = GameManager.GetLanguageByString("UserLogin_12");
    }
    
    public void AutomaticLogin()
    {
        // Refills the saved credentials and logs in without a click, but only for a saved
        // non-visitor account and not after a logout; in that case the fields are just filled.
        // Passing null works because OnClickLoginBtn never reads its argument.
        if (PlayerPrefs.HasKey("User") && !GameManager.Instance.isTourist)
        {
            GetInputField("User").text = PlayerPrefs.GetString("User");
            GetInputField("Password").text = PlayerPrefs.GetString("Password");
            if (!GameManager.IsLogoutLogin)
            {
                OnClickLoginBtn(null);
            }
        }
    }


    private void InitEvent()
    {
        AddOnClickListener("LoginBtn", OnClickLoginBtn);//登录
        AddOnClickListener("VisitorsLoginBtn", OnClickVisitorsLoginBtn);//游客登录
        AddOnClickListener("RegisterBtn", OnClickRegisterBtn);//注册按钮
        AddOnClickListener("returnBtn", OnClickreturnBtn);//返回按钮
        AddOnClickListener("confirmBtn", OnClickconfirmBtn);//确认按钮
    }

    /// <summary>
    /// 注册按钮
    /// </summary>
    /// <param name="inputEvent"></param>
    private void OnClickRegisterBtn(InputUIOnClickEvent inputEvent)
    {
        GetGameObject("RegisterBox").SetActive(true);
        GetGameObject("LoginBox").SetActive(false);
    }

    /// <summary>
    /// 返回按钮
    /// </summary>
    /// <param name="inputEvent"></param>
    public void OnClickreturnBtn(InputUIOnClickEvent inputEvent)
    {
        GetGameObject("RegisterBox").SetActive(false);
        GetGameObject("LoginBox").SetActive(true);
    }

    /// <summary>
    /// 确认按钮
    /// </summary>
    /// <param name="inputEvent"></param>
    private void OnClickconfirmBtn(InputUIOnClickEvent inputEvent)
    {
        // Checks stop at the first failure, and each shows a message box whose callback does
        // nothing. The order is: agreement ticked, all three fields non-empty, passwords equal,
        // user name an email or phone number, then the password rule. The registration request is
        // sent only when all of them pass.
        if (!(GetToggle("agreementToggle").isOn))
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_19"), (a) =>
            {
                return;
            });
            return;
        }
        if ((GetInputField("RegisterUser").text.Length < 1 || GetInputField("RegisterPassword").text.Length < 1 || GetInputField("RegisterPassword1").text.Length < 1))
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_20"), (a) =>
            {
                return;
            });
            return;
        }
        if (!GetInputField("RegisterPassword").text.Equals(GetInputField("RegisterPassword1").text))
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_21"), (a) =>
            {
                return;
            });
            return;
        }
        if (!IsEmail(GetInputField("RegisterUser").text) && !IsTel(GetInputField("RegisterUser").text))
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_22"), (a) =>
            {
                return;
            });
            return;
        }
        if (!CheckIsAlphanumeric(GetInputField("RegisterPassword1").text))
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_23"), (a) =>
            {
                return;
            });
            return;
        }
        // Both password fields are equal at this point, so sending RegisterPassword1 sends the
        // confirmed password.
        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10029" }, { "userId", GetInputField("RegisterUser").text }, { "password", GetInputField("RegisterPassword1").text } });

    }
    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="inputEvent"></param>
    private void OnClickLoginBtn(InputUIOnClickEvent inputEvent)
    {
        // A visible loading window means a request is already pending, so a second click or
        // AutomaticLogin does nothing.
        if (LogingWindow.Instance != null)
        {
            return;
        }

        if ((GetInputField("User").text.Length < 1 || GetInputField("Password").text.Length < 1))
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_24"), (a) =>
            {
                return;
            });
            return;
        }
        LogingWindow.ShowLoging();
        GameManager.Instance.isTourist = false;
        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10001" }, { "openid", GetInputField("User").text }, { "password", GetInputField("Password").text }, { "version", Application.version }, { "isTourist", 0 } });
        Debug.Log("登录================10001");
        // The credentials are stored as soon as the request is sent, before any reply arrives, so
        // a failed login still replaces the saved ones.
        PlayerPrefs.SetString("User",GetInputField("User").text);
        PlayerPrefs.SetString("Password", GetInputField("Password").text);
        PlayerPrefs.Save();
    }

   

    /// <summary>
    /// 游客登录
    /// </summary>
    /// <param name="inputEvent"></param>
    private void OnClickVisitorsLoginBtn(InputUIOnClickEvent inputEvent)
    {       
        // Visitor login uses the device identifier as openid and its first 10 characters as the
        // password; Substring throws if the identifier is shorter than that. Setting isTourist
        // makes AutomaticLogin skip later runs, and nothing is stored in PlayerPrefs.
        LogingWindow.ShowLoging();
        GameManager.Instance.isTourist = true;
        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10001" }, { "openid",SystemInfo.deviceUniqueIdentifier }, { "password", SystemInfo.deviceUniqueIdentifier.Substring(0,10) }, { "version", Application.version } ,{"isTourist",1 } });
    }

    /// <summary>
    /// 设置帐号和密码，直接填入输入框
    /// </summary>
    public void SavePassword()
    {
        // Copies the just-registered name and confirmed password into the login fields.
        GetInputField("User").text = GetInputField("RegisterUser").text;
        GetInputField("Password").text       = GetInputField("RegisterPassword1").text;
    }

   
    public static void Close()
    {
        // The loading indicator is hidden even when there is no instance to close.
        LogingWindow.HideLoging();
        if (m_Instance)
        {
            UIManager.CloseUIWindow(m_Instance, true, (UIWindowBase UI, object[] objs) => { UIManager.DestroyUI(m_Instance); });
        }
    }
    public bool IsEmail(string strInput)
    {
        Regex reg = new Regex("^\\s*([A-Za-z0-9_-]+(\\.\\w+)*@(\\w+\\.)+\\w{2,5})\\s*$");
        if (reg.IsMatch(strInput))
        {
            return true;
        }
        return false;
    }

    public bool IsTel(string strInput)
    {
        // Each pattern requires exactly 11 digits: a leading 1, a two-digit prefix from its listed
        // set, then 8 more digits. The three sets are tried in turn, and any match returns true.
        Regex reg1 = new Regex(@"^1(3[3]|5[3]|7[7]|8[019])\d{8}$");
        if (reg1.IsMatch(strInput))
        {
            return true;
        }
        Regex reg2 = new Regex(@"^1(3[0-2]|4[5]|7[6]|5[56]|8[56])\d{8}$");
        if (reg2.IsMatch(strInput))
        {
            return true;
        }
        Regex reg3 = new Regex(@"^1(3[4-9]|4[7]|5[012789]|8[3478])\d{8}$");
        if (reg3.IsMatch(strInput))
        {
            return true;
        }
        return false;
    }

    public bool CheckIsAlphanumeric(string input)
    {
        // The length check runs first, which narrows the regex's 6-to-20 range to 8 to 12
        // characters. The lookahead rejects strings made only of letters or only of digits, so
        // "abc12345" passes while "abcdefgh" and "12345678" fail. Any other character, such as an
        // underscore, also fails.
        if (input.Length < 8 || input.Length > 12)
        {
            return false;
        }
        Regex reg = new Regex(@"^(?!([a-zA-Z]+|\d+)$)[a-zA-Z\d]{6,20}$");
        if (reg.IsMatch(input))
        {
            return true;
        }
        return false;
    }
}
