// Numbers the client reads on the wire, the same as its enums in src (ErrorCode, GuideState,
// ItemType, MailStatus, MatchingState, SkinWaerState) and its fixed item ids.
namespace GameServer
{
    public static class Code
    {
        public const int LoginFailure = 1, RepeatLogin = 2, ShortageCoin = 3, ShortageDiamond = 4, ShortageResource = 5,
            NoFormation = 6, AccountError = 7, PasswordError = 8, Registered = 10, AlreadyRegistered = 11, Bound = 12;
    }

    public static class Guide
    {
        public const int One = 1, Over = 100;
    }

    public static class ItemKind
    {
        public const int Diamond = 1, Coin = 2, Box = 3, HeadFrame = 4;
        public const string DiamondId = "101001", CoinId = "101002";
        /// <summary>The item table's exp.</summary>
        public const string ExpId = "102001";
    }

    public static class MailState
    {
        public const int Open = 1, Done = 2;
    }

    public static class Matching
    {
        public const int Match = 1, AgreeMatch = 2, MatchSucceed = 3, Cancel = 4, CancelSucceed = 5, Ask = 7, AgreedAsk = 8,
            Accept = 9, Refuse = 10;
    }

    public static class SkinState
    {
        public const int NotOwned = 0, Owned = 1, Worn = 2;
    }
}
