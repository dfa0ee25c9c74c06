/// <summary>
/// The state of 10052. Requests of 10051 send 1 match, 4 cancel the match, 7 challenge a friend,
/// 9 accept a challenge, 10 withdraw or refuse it; each answer follows its request.
/// </summary>
public enum MatchingState
{
    AgreeMatch = 2,
    MatchSucceed = 3,
    CancelMatchSucceed = 5,
    AgreedAsk = 8
}
