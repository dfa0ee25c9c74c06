/// <summary>
/// Keys of GlobalEvent for the UI.
/// </summary>
public enum UIEventType
{
    CloseWindow,
    RefreshCoin,
    RefreshDiamond,
    RefreshExp,
    RefreshLevel,
    RefreshSignInDot,
    RefreshDailyTaskLevel,
    RefreshDailyTaskBox
}
