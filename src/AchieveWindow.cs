/*
 * Shows one achievement's icon, name, unlock hint and progress count. ShowAchieve opens the
 * window, stores the row and table entry on the instance that Awake registered, then draws.
 * AchievementData can be called again later to redraw from the manager's current copy. The close
 * button, or any CloseWindow event while the window is enabled, closes and destroys it.
 */
using UnityEngine;

/// <summary>
/// 成就详情: the icon, name, unlock hint and progress of one achievement.
/// </summary>
public class AchieveWindow : UIWindowBase
{
    private static AchieveWindow m_Instance;
    public static AchieveWindow Instance { get { return m_Instance; } }
    private AchievementData data;
    private AchieveTableGenerate achieveTable;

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
        AddOnClickListener("CloseBtn", e => Close2Window());
    }

    public static void ShowAchieve(AchievementData data, AchieveTableGenerate achieveTable)
    {
        UIManager.OpenUIWindow<AchieveWindow>();
        // Instance is set in Awake, so this works only if OpenUIWindow has created and woken the
        // window by the time it returns.
        Instance.data = data;
        Instance.achieveTable = achieveTable;
        Instance.AchievementData();
    }

    /// <summary>
    /// Shows the achievement again from AchievementDataManager, e.g. after its reward is claimed.
    /// </summary>
    public void AchievementData()
    {
        // The manager's current row for this achieveid replaces the stored one, and the stored
        // data is kept when the manager has none.
        data = AchievementDataManager.GetInstance().GetItem(data.achieveid) ?? data;
        // With a tableKey the table row is looked up again; without one, the row passed to
        // ShowAchieve stays in use.
        if (data.tableKey != null)
        {
            achieveTable = DataGenerateManager<AchieveTableGenerate>.GetData(data.tableKey);
        }
        GetImage("Icon").sprite = ResManager.GetAchievementAtlas().GetSprite(achieveTable.m_Icon);
        GetText("NameText").text = GameManager.GetLanguageByString(achieveTable.m_NameId);
        GetText("UnlockText").text = GameManager.GetLanguageByString(achieveTable.m_UnlockId);
        GetText("CountText").text = data.count + "/" + data.nextCount;
    }
}
