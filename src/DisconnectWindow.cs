/*
 * Disconnect popup with three panels: auto reconnect, manual reconnect and PVP reconnect. The
 * static Show methods either switch panels on the existing instance or open the window and enable
 * the requested panel in the open callback. Confirm retries the connection and returns to the auto
 * panel. Cancel tears down any flag match, clears user data and goes back to login. The PVP
 * buttons send 10079 or 10085 and close.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DisconnectWindow : UIWindowBase
{
    /// <summary>
    /// Set in Awake and cleared by HideDisconnect; the static Show methods use it to decide whether
    /// a new window must be opened.
    /// </summary>
    static DisconnectWindow m_Instance;
    public static DisconnectWindow Instance { get { return m_Instance; } }


    void Awake()
    {
        m_Instance = this;
    }

    public override void OnOpen()
    {
        InitEvent();
        GetText("AutoText").text = GameManager.GetLanguageByString("Disconnect_0");
        GetText("ManuaText").text = GameManager.GetLanguageByString("Disconnect_1");
        GetText("ConfirmText").text = GameManager.GetLanguageByString("Disconnect_2");
        GetText("CancelText").text = GameManager.GetLanguageByString("Disconnect_3");

        GetText("ConfirmPVPText").text = GameManager.GetLanguageByString("Disconnect_2");
        GetText("CancelPVPText").text = GameManager.GetLanguageByString("Disconnect_3");
        GetText("ManuaPVPText").text = GameManager.GetLanguageByString("Disconnect_4");
    }

    private void InitEvent()
    {
        AddOnClickListener("ConfirmBtn", OnClickConfirmBtn);
        AddOnClickListener("CancelBtn", OnClickCancelBtn);
        AddOnClickListener("ConfirmPVPBtn", OnClickConfirmPVPBtn);
        AddOnClickListener("CancelPVPBtn", OnClickCancelPVPBtn);
    }

    private void OnClickConfirmBtn(InputUIOnClickEvent e)
    {

        // Retries with ContinueConnect(10), then switches this window back to the auto reconnect
        // panel.
        NetworkDataManager.Instance.ContinueConnect(10);
        ShowDisconnect();
    }

    private void OnClickCancelBtn(InputUIOnClickEvent e)
    {
        // Tears down a running flag match before user data is cleared and login is flagged false.
        if (FlagGameManager.Instance != null)
        {
            GameManager.ClearGameObjectList();
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("VSFlagMain");
            ApplicationStatusManager.EnterStatus<LoginStatus>(true);
        }
        GameManager.ClearUserData();
        GameManager.Instance.IsLogin = false;


        // Opens the login window only when none exists, so a second copy is not created.
        if (UserLoginWindow.m_Instance == null)
        {
            UIManager.OpenUIWindow<UserLoginWindow>();
        }
        UIManager.CloseUIWindow(this, true, (a, b) => { UIManager.DestroyUI(this); });
    }

    private void OnClickConfirmPVPBtn(InputUIOnClickEvent e)
    {
        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10079" } });
        UIManager.CloseUIWindow(this, true, (a, b) => { UIManager.DestroyUI(this); });

    }

    private void OnClickCancelPVPBtn(InputUIOnClickEvent e)
    {
        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10085" } });
        UIManager.CloseUIWindow(this, true, (a, b) => { UIManager.DestroyUI(this); });
    }

    public void HideDisconnect()
    {
        // m_Instance is nulled after closing, so repeated calls close the window only once.
        if (m_Instance)
        {
            UIManager.CloseUIWindow(this, true, (a, b) => { UIManager.DestroyUI(this); });
            m_Instance = null;
        }
    }

    public static void ShowDisconnect()
    {
        if (m_Instance != null)
        {
            m_Instance.GetGameObject("AutoConnectBG").SetActive(true);
            m_Instance.GetGameObject("ManualConnectionBG").SetActive(false);
            m_Instance.GetGameObject("ManualPVPConnectionBG").SetActive(false);
        }
        else
        {
            // On a fresh open, only the auto panel is switched on; the other panels keep the state
            // they have in the window's prefab.
            UIManager.OpenUIWindow("DisconnectWindow", (a, b) => {
                if (m_Instance != null)
                {
                    m_Instance.GetGameObject("AutoConnectBG").SetActive(true);
                }
            });
        }
    }

    public static void ShowContinueDisconnect() {
        if (m_Instance != null)
        {
            m_Instance.GetGameObject("AutoConnectBG").SetActive(false);
            m_Instance.GetGameObject("ManualConnectionBG").SetActive(true);
            m_Instance.GetGameObject("ManualPVPConnectionBG").SetActive(false);
        }
        else
        {
            UIManager.OpenUIWindow("DisconnectWindow", (a, b) => {
                if (m_Instance != null)
                {
                    m_Instance.GetGameObject("ManualConnectionBG").SetActive(true);
                }
            });
        }
    }

    public static void ShowPVPDisconnect() {
        if (m_Instance != null)
        {
            m_Instance.GetGameObject("AutoConnectBG").SetActive(false);
            m_Instance.GetGameObject("ManualConnectionBG").SetActive(false);
            m_Instance.GetGameObject("ManualPVPConnectionBG").SetActive(true);
        }
        else
        {
            UIManager.OpenUIWindow("DisconnectWindow", (a, b) => {
                if (m_Instance != null)
                {
                    m_Instance.GetGameObject("ManualPVPConnectionBG").SetActive(true);
                }
            });
        }
    }

    #region 动画

    /// <summary>
    /// The base enter animation is started separately; this coroutine ends after one frame without
    /// waiting for it.
    /// </summary>
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();

    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();

    }

    #endregion
}
