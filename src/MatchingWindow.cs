/*
 * Runs the matchmaking waiting screen. On open it plays a sound, wires the close button, and fills
 * its labels with localized text plus one randomly picked tip. ShowMatching opens the window and,
 * in its callback, sets the state to AgreedAsk. That state later decides which status the close
 * button sends to the server. Update spins one element and scrolls another every frame, and a
 * global CloseWindow event closes and destroys any open copy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MatchingWindow : UIWindowBase
{
    /// <summary>
    /// Set in Awake and cleared only by CloseMatching; ShowMatching's callback reaches the open
    /// window through it.
    /// </summary>
    private static MatchingWindow m_Instance;
    private MatchingState    matchingState;
    [SerializeField] private RectTransform RotRTF;
    [SerializeField] private RectTransform RunTF;
    public static MatchingWindow Instance
    {
        get
        {
            return m_Instance;
        }
    }

    private void Awake()
    {
        m_Instance = this;
    }

    void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs)
        {
            UIManager.DestroyUI(this);
        });
    }

    private void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    private void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }

    public override void OnOpen()
    {
        AudioPlayManager.PlaySFX2D("匹配界面切入");
        InitEvent();

        //随机提示
        Dictionary<string, LoginTipsTableGenerate> tips = DataGenerateManager<LoginTipsTableGenerate>.GetAllData();
        // The int upper bound is exclusive, so index lies in 0..Count-1; an empty tips table would
        // make ElementAt throw.
        int index = UnityEngine.Random.Range(0, tips.Count);
        LoginTipsTableGenerate loginTips = tips.ElementAt(index).Value;
        GetText("TipsText").text = GameManager.GetLanguageByString(loginTips.m_DesId);

        GetText("Text").text = GameManager.GetLanguageByString("Matching_0");
        GetText("CloseText").text = GameManager.GetLanguageByString("Matching_1");
        GetText("TipsBgText").text = GameManager.GetLanguageByString("Matching_2");
    }

    public static void ShowMatching()
    {
        UIManager.OpenUIWindow("MatchingWindow", new UICallBack((UIWindowBase a, object[] b) =>
        {
            m_Instance.GetText("Text").text = GameManager.GetLanguageByString("Matching_3");
            // Without this callback the field keeps the enum's default value, which changes the
            // state that OnCloseBtn sends.
            m_Instance.matchingState = MatchingState.AgreedAsk;
        }));
    }

    /// <summary>
    /// 关闭匹配界面
    /// </summary>
    public void CloseMatching()
    {
        m_Instance = null;
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs)
        {
            UIManager.DestroyUI(this);
        });
    }

    private void InitEvent()
    {
        AddOnClickListener("CloseBtn", OnCloseBtn);
    }

    private void OnCloseBtn(InputUIOnClickEvent e)
    {
        // Only sends an action 10051 request and does not close the window here; AgreedAsk sends
        // state 10, any other state sends 4.
        if (matchingState.Equals(MatchingState.AgreedAsk))
        {
            NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10051" }, { "state", 10 } });
        }
        else
        {
            NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10051" }, { "state", 4 } });
        }
    }

    void Update()
    {
        // The step is per frame and not scaled by deltaTime, so the spin speed follows the frame
        // rate.
        RotRTF.eulerAngles -= Vector3.forward * 3;

        // Moves at 100 units per second and jumps back to x = -100 once x reaches 1410, so one
        // pass of 1510 units takes about 15 seconds.
        if (RunTF.anchoredPosition3D.x >= 1410)
        {
            RunTF.anchoredPosition3D = new Vector3(-100, 0, 0);
        }
        RunTF.anchoredPosition3D += Vector3.right  * Time.deltaTime * 100;
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // The base animation runs as its own coroutine while this one finishes after one frame, so
        // a caller waiting on it does not wait for the animation.
        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }
}
