/// <summary>
/// readStatus: 0未到时间不可读，1未读，2已读; status: 0未到时间不可领，1可领取，2已领取.
/// </summary>
public enum MailStatus
{
    UnRead = 1,
    Read = 2
}
