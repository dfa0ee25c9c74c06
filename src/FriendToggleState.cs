/// <summary>
/// The tab of the friend page.
/// </summary>
public enum FriendToggleState
{
    MyFriend,
    ApplyFriend
}
