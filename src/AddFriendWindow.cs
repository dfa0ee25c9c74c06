/*
 * Shows the result of a friend search: either the found player's name, level, trophies, head,
 * frame and rank with an apply button, or a not-found text. ShowAddFriendInfo opens the window and
 * switches between the two parts by isFind. Only a found player reaches InitUI, which keeps that
 * player's uuid for the apply request. Apply sends action 10015 with the uuid and closes the
 * window; the close button and CloseWindow events also close and destroy it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 查找好友结果: the player found by the search with the apply button, or "nobody found".
/// </summary>
public class AddFriendWindow : UIWindowBase
{
    private static AddFriendWindow m_Instance;
    public static AddFriendWindow Instance { get { return m_Instance; } }
    private int uuid;

    private void Awake()
    {
        m_Instance = this;
    }

    void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, (UIWindowBase UI, object[] objs) => UIManager.DestroyUI(this));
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
        AddOnClickListener("ApplyBtn", OnClickApplyBtn);
        AddOnClickListener("CloseBtn", e => Close2Window());
        GetText("ApplyText").text = GameManager.GetLanguageByString("AddFriend_1");
        GetText("NoFindText").text = GameManager.GetLanguageByString("AddFriend_0");
    }

    /// <summary>
    /// 申请好友, then the window closes.
    /// </summary>
    private void OnClickApplyBtn(InputUIOnClickEvent e)
    {
        NetworkManager.SendMessage(new Dictionary<string, object> { { "actionId", 10015 }, { "playerId", uuid } });
        Close2Window();
    }

    public static void ShowAddFriendInfo(bool isFind, FriendItemData data = null)
    {
        UIManager.OpenUIWindow<AddFriendWindow>();
        Instance.GetGameObject("FriendInfo").SetActive(isFind);
        Instance.GetGameObject("NoFindText").SetActive(!isFind);
        if (isFind)
        {
            // data is read only when isFind is true, so a failed search can leave it at its
            // default null.
            Instance.InitUI(data);
        }
    }

    private void InitUI(FriendItemData data)
    {
        uuid = data.uuid;
        GetText("NameText").text = data.name;
        GetText("LvText").text = "Lv." + data.level;
        GetText("TrophyText").text = data.trophyCount.ToString();
        // The head icon comes from the head table row keyed by headURL, and the frame from the
        // item table row keyed by headKuangID.
        GetImage("HeadIcon").sprite = ResManager.GetHeadIconAtlas().GetSprite(DataGenerateManager<HeadTableGenerate>.GetData(data.headURL).m_Icon);
        GetImage("HeadFrame").sprite = ResManager.GetSpecAtlas().GetSprite(DataGenerateManager<ItemTableGenerate>.GetData(data.headKuangID).m_Icon);
        // The rank row key joins stage and stageLevel with an underscore, so stage 3, level 2
        // looks up "3_2".
        GetText("DanText").text = GameManager.GetLanguageByString(DataGenerateManager<RankStageGenerate>.GetData(data.stage + "_" + data.stageLevel).m_NameID);
    }
}
