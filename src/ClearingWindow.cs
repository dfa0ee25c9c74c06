/*
 * Shows the end-of-match result panel. ShowClearingWindow opens the window through UIManager. Once
 * it is open, the callback fills it from the server data through the singleton set in Awake.
 * InitUI updates the stored trophy count, picks the win, loss or other branch from the result
 * string, advances the guide while it is showing, and builds one ClearingItem row per ClearingDic
 * entry before emptying that dictionary. Closing clears game objects, and if a flag match exists
 * it returns to login status and unloads that scene, then destroys the window. Update keeps the
 * wing background spinning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class ClearingWindow : UIWindowBase
{
    /// <summary>
    /// Assigned in Awake and read by ShowClearingWindow's open callback, so the window must have
    /// awoken before that callback runs.
    /// </summary>
    private static ClearingWindow m_Instance;
    public static ClearingWindow Instance { get { return m_Instance; } }

    #region UI组件

    [SerializeField]
    List<GameObject> StarOriginals = new List<GameObject>();

    [SerializeField]
    RectTransform WingBGTF;
    [SerializeField]
    RectTransform WingStarTF;


    #endregion
    void Awake()
    {
        m_Instance = this;
    }

    void Update()
    {
        // Spins the background 20 degrees per second around the z axis, scaled by frame time so
        // the speed does not depend on frame rate.
        WingBGTF.eulerAngles += Vector3.forward * Time.deltaTime * 20;
    }

    public override void OnOpen()
    {
        InitEvent();
        GetText("PrizeText").text = GameManager.GetLanguageByString("Clearing_0");
        GetText("CloseText").text = GameManager.GetLanguageByString("Clearing_1");
        // While the guide window exists, the PVPGuideManager component is removed from the main UI
        // window when the result opens.
        if(GuideWindow.Instance != null) {
            Destroy(MainUiWindow.Instance.GetComponent<PVPGuideManager>());
        }
    }

    private void InitEvent()
    {
        AddOnClickListener("CloseBtn", OnClickCloseBtn);
    }

    public void OnClickCloseBtn(InputUIOnClickEvent e)
    {
        if (GuideWindow.Instance != null) {
            GuideWindow.Instance.HideTalk(0);
        }
        
        // Turns the background mask fully opaque black before the scene objects are cleared.
        m_bgMask.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1);
        GameManager.ClearGameObjectList();
        // Only when a flag match manager exists does closing switch to login status and unload the
        // "VSFlagMain" scene.
        if (FlagGameManager.Instance != null)
        {
            ApplicationStatusManager.EnterStatus<LoginStatus>(true);
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("VSFlagMain");
        }
        if (GuideWindow.Instance != null) {
            GuideWindow.Instance.HideTalk(0);
        }

        UIManager.CloseUIWindow(this, true, (a, b) => { UIManager.DestroyUI(this); });
    }

    public void Close()
    {
        UIManager.CloseUIWindow(this, true, (a, b) => { UIManager.DestroyUI(this); });
    }

    private void InitUI(Dictionary<string, object> Data,string result)
    {
        // The difference is taken before the stored trophy count is overwritten on the next line.
        // For example, server 1020 against stored 1000 gives 20. Swapping the two lines would
        // always give 0.
        int trophyChange = int.Parse(Data["trophy"].ToString())-PlayerManager.GetInstance().trophy;
        PlayerManager.GetInstance().trophy=int.Parse(Data["trophy"].ToString());
        GetText("expNumText").text = "+"+ Data["exp"].ToString();
        string trophyText = "";
        // Negative values already carry their minus sign, so only zero and positive changes get a
        // "+" prefix.
        if (trophyChange < 0)
        {
            trophyText = trophyChange.ToString();
        }
        else
        {
            trophyText = "+" + trophyChange.ToString();
        }
        // The result is matched against two fixed strings; any other value falls to the last
        // branch, which only advances the guide.
        if (result.Equals("战败!"))
        {
            GetGameObject("Lose").SetActive(true);
            // On a loss with no change, the label reads "-0" rather than "+0".
            if(trophyChange == 0)
            {
                trophyText = "-" + trophyChange.ToString();
            }
            if (GuideWindow.Instance != null) {
                GuideWindow.Instance.HideTalk(8);
                GuideWindow.Instance.Next(2, PlayerManager.GetInstance().GuiState);
            }
        }
        else if(result.Equals("获胜!"))
        {
            GetGameObject("Win").SetActive(true);
            if (trophyChange == 0)
            {
                trophyText = "+" + trophyChange.ToString();
            }
            // Scatters 30 stars, alternating between the first two templates, so StarOriginals
            // needs at least two entries. The integer Random.Range excludes its maximum, so x
            // falls in 0..761 and y in 0..246.
            for (int i = 0; i < 30; i++)
            {
                GameObject obj = Instantiate(StarOriginals[i % 2], WingStarTF);
                obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(UnityEngine.Random.Range(0,762), UnityEngine.Random.Range(0,247), 0);
            }
            if(GuideWindow.Instance != null)
            {
                // Guide stages two and four each advance to the next stage and report the new
                // stage number to the server with actionId 10125.
                if (PlayerManager.GetInstance().GuiState == GuideState.two)
                {
                    GuideWindow.Instance.HideTalk(8);
                    GuideWindow.Instance.Next(2, GuideState.two);
                    PlayerManager.GetInstance().GuiState = GuideState.three;
                    NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10125" }, { "stage", (int)PlayerManager.GetInstance().GuiState } });
                }
                else if (PlayerManager.GetInstance().GuiState == GuideState.four)
                {
                    GuideWindow.Instance.HideTalk(8);
                    GuideWindow.Instance.Next(2, GuideState.four);
                    PlayerManager.GetInstance().GuiState = GuideState.five;
                    NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10125" }, { "stage", (int)PlayerManager.GetInstance().GuiState } });
                }

            }
        }
        else {
            if (GuideWindow.Instance != null) {
                GuideWindow.Instance.HideTalk(8);
                GuideWindow.Instance.Next(2, PlayerManager.GetInstance().GuiState);
            }
        }
        GetText("NumText").text = trophyText;
        // Each ClearingDic entry becomes one row. The dictionary is cleared afterwards so the next
        // result does not show these rows again.
        foreach (var item in GameManager.Instance.ClearingDic)
        {
            GameObject obj = Instantiate(GetGameObject("ClearingItem"), GetRectTransform("BoxContent"));
            obj.GetComponent<RectTransform>().localScale = Vector3.one;
            ClearingItem clearingItem = obj.GetComponent<ClearingItem>();
            clearingItem.Init(item.Key, item.Value);
        }

        GameManager.Instance.ClearingDic.Clear();
        if (GuideWindow.Instance != null &&GuideWindow.Instance.IsGuiding()){
            GuideWindow.Instance.Next(2,PlayerManager.GetInstance().GuiState);
        }
    }
    /// <summary>
    /// Appends rows for the given items without removing existing ones, so it can be combined with
    /// the rows InitUI builds.
    /// </summary>
    public void InitGetItem(Dictionary<string, int> items) {
        foreach (var item in items)
        {
            GameObject obj = Instantiate(GetGameObject("ClearingItem"), GetRectTransform("BoxContent"));
            obj.GetComponent<RectTransform>().localScale = Vector3.one;
            ClearingItem clearingItem = obj.GetComponent<ClearingItem>();
            clearingItem.Init(item.Key, item.Value);
        }

    }
    /// <summary>
    /// When Data is null, the window opens but InitUI is never called, so no texts, stars or rows
    /// are filled in.
    /// </summary>
    public static void ShowClearingWindow(string result, Dictionary<string, object> Data = null)
	{
        UIManager.OpenUIWindow("ClearingWindow", (a, b) => {
            if (Data != null)
            {
                m_Instance.InitUI(Data, result);
            }
        });
    }


    #region 动画

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // The base animation runs as its own coroutine; this one only waits for the end of the
        // frame and does not wait for the base to finish.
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
