/*
 * Confirmation dialog for removing a friend. ShowRemoveFriend opens it and, in the open callback,
 * writes the target player id into the instance reached through the static Instance set in Awake.
 * The confirm button sends that id to the server and closes the dialog, while the back button only
 * closes it. Every close path also destroys the window, and while enabled it closes on the global
 * CloseWindow event.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RemoveFriendWindow : UIWindowBase
{
    /// <summary>
    /// Target player id. It stays 0 until the ShowRemoveFriend callback sets it, and it is sent as
    /// is on confirm.
    /// </summary>
    private long uuid;

    private static RemoveFriendWindow m_Instance;
    public static RemoveFriendWindow Instance { get { return m_Instance; } }
    private void Awake() { m_Instance = this; }
    
    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true,
            delegate (UIWindowBase UI, object[] objs) { UIManager.DestroyUI(this); });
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
        InitEvent();
        GetText("Text").text = GameManager.GetLanguageByString("RemoveFriend_0");
        GetText("RemoveText").text = GameManager.GetLanguageByString("RemoveFriend_1");
    }

    private void InitEvent()
    {
        AddOnClickListener("SureRemoveFriendBtn", OnSureRemoveFriendBtnClick);
        AddOnClickListener("BackRemoveFriendBtn", e=>UIManager.CloseUIWindow(this, true,
            delegate (UIWindowBase UI, object[] objs) { UIManager.DestroyUI(this); }));
    }

    private void OnSureRemoveFriendBtnClick(InputUIOnClickEvent e)
    {
        NetworkManager.SendMessage(new Dictionary<string, object>
        {
            { "actionId",10101},{"playerId",uuid}
        });
        UIManager.CloseUIWindow(this, true,
            delegate (UIWindowBase UI, object[] objs) { UIManager.DestroyUI(this); });
    }

    public static void ShowRemoveFriend(long uuid)
    {
        UIManager.OpenUIWindow("RemoveFriendWindow", delegate (UIWindowBase a, object[] b)
        {
            // Runs after the window is opened and goes through Instance, so Awake of that window
            // must already have set m_Instance.
            Instance.uuid = uuid;
        });
    }
    
    /// <summary>
    /// The base animation runs as a separate coroutine. This one ends after the end of the frame
    /// without waiting for the animation to finish; ExitAnim below does the same.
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
}
