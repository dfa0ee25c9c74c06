/// <summary>
/// 屏蔽字: words a player name may not hold, so that no one passes for the game's staff.
/// </summary>
public class FilteManager
{
    public static string[] filter_word = { "GM", "管理员", "客服", "官方", "系统" };
}
