/*
 * Season reward panel. It shows the season number, the year, the days left, the wins needed for
 * the player's stage with current progress, whether the reward was already taken, and the reward
 * icon. These values come from GameManager, PlayerManager and the SpecialRewardGenerate and
 * ItemTableGenerate tables. The claim button sends the claim request only after checking that the
 * reward is untaken and the win count is met. It closes and destroys itself on its close button or
 * on the CloseWindow event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeasonRewardsWindow : UIWindowBase
{
    public static SeasonRewardsWindow Instance;

    private void Awake()
    {
        Instance = this;
    }

    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true,
            delegate(UIWindowBase UI, object[] objs) { UIManager.DestroyUI(this); });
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
        AddOnClickListener("CloseBtn", OnClickCloseBtn);
        AddOnClickListener("GetBtn", OnClickGetBtn);
        transform.localPosition = new Vector3(0,0,600);
        GetText("Title").text = GameManager.GetLanguageByString("SeasonRewards_0");
        GetText("Text2").text = GameManager.GetLanguageByString("SeasonRewards_1");
    }

    /// <summary>
    /// The texts are filled on Start, which runs once per window instance.
    /// </summary>
    void Start()
    {
        UpSeasonRewardsWindow();
    }

    void Update()
    {
    }

    private void OnClickGetBtn(InputUIOnClickEvent inputEvent)
    {
        // receive acts as a flag: any nonzero value means the reward was already claimed, so a
        // message is shown and nothing is sent.
        if (Convert.ToBoolean(GameManager.receive))
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_14"), delegate { });
            return;
        }

        // Wins needed come from the row for the current seasonID, indexed by stage - 1, so stage 1
        // reads m_NumberWins[0]. With 5 wins needed and seasonWin at 3, the second message is
        // shown.
        var data = DataGenerateManager<SpecialRewardGenerate>.GetData(PlayerManager.GetInstance().seasonID.ToString());
        if (GameManager.receive == 0 && GameManager.seasonWin < data.m_NumberWins[PlayerManager.GetInstance().stage - 1])
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_17"), delegate { });
            return;
        }

        NetworkManager.SendMessage(new Dictionary<string, object>
        {
            {"actionId","10177"}
        });
    }

    public void seasonIconAni()
    {
        // speoIcon1 carries the same reward sprite set in UpSeasonRewardsWindow. It is shown,
        // moved from its current local position to a fixed local point, and hidden again in the
        // completion callback.
        RectTransform seasonIcon2 = GetRectTransform("speoIcon1");
        seasonIcon2.gameObject.SetActive(true);
        AnimSystem.Move(
            seasonIcon2.gameObject,
            seasonIcon2.localPosition,
            new Vector3(-169, 961, 0),
            0f,
            .5f,
            true, InterpType.Default, false, RepeatType.Once, -1, null,
            delegate (object[] obj)
            {
                seasonIcon2.gameObject.SetActive(false);
            }
        );
    }

    public void UpSeasonRewardsWindow()
    {
        DateTime currentdateTime = GetDateTime(GameManager.serverTime);
        DateTime dateTime = GetDateTime(GameManager.endTime);
        // Both times go through GetDateTime and get the same epoch shift. TimeSpan.Days truncates,
        // so 2 days 20 hours left shows as 2.
        TimeSpan timeLeft = dateTime.Subtract(currentdateTime);
        GetText("SeasonIDText").text = $"{PlayerManager.GetInstance().seasonID}";
        GetText("YearText").text = $"{currentdateTime.Year}";
        GetText("TiemText").text = String.Format(GameManager.GetLanguageByString("SeasonRewards_2"), timeLeft.Days);
        var data = DataGenerateManager<SpecialRewardGenerate>.GetData(PlayerManager.GetInstance().seasonID.ToString());
        GetText("Text3").text = String.Format(GameManager.GetLanguageByString("SeasonRewards_3"),
            data.m_NumberWins[PlayerManager.GetInstance().stage - 1]);
        GetText("SeasonNumText").text =
            $"({GameManager.seasonWin}/{data.m_NumberWins[PlayerManager.GetInstance().stage - 1]})";
        // Shown for any nonzero receive.
        GetGameObject("IsGetText").SetActive(Convert.ToBoolean(GameManager.receive));
        var itemTableGenerate =
            DataGenerateManager<ItemTableGenerate>.GetData(data.m_RewardID.ToString());
        GetImage("speoIcon").sprite = ResManager.GetSpecAtlas().GetSprite(itemTableGenerate.m_Icon);
        GetImage("speoIcon1").sprite = ResManager.GetSpecAtlas().GetSprite(itemTableGenerate.m_Icon);
    }

    /// <summary>
    /// Treats timeStamp as milliseconds since the Unix epoch. Appending four zeros multiplies by
    /// 10,000, turning milliseconds into 100-nanosecond ticks, so 1500 becomes 15000000 ticks, or
    /// 1.5 seconds. The epoch is first converted to local time. If parsing or adding throws, for
    /// example on overflow, the result is 30 days before the current local time.
    /// </summary>
    public DateTime GetDateTime(long timeStamp)
    {
        DateTime newTime;
        try
        {
            DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            long lTime = long.Parse(timeStamp + "0000");
            TimeSpan toNow = new TimeSpan(lTime);
            newTime = dateTimeStart.Add(toNow);
        }
        catch
        {
            newTime = DateTime.Now.AddDays(-30);
        }

        return newTime;
    }

    private void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this, true,
            delegate(UIWindowBase UI, object[] objs) { UIManager.DestroyUI(this); });
    }
}
