/// <summary>
/// code of 10030, 10032, 10084 and 20008.
/// </summary>
public enum ErrorCode
{
    LoginFailure = 1,
    RepeatLogin = 2,
    ShortageCoin = 3,
    ShortageDiamond = 4,
    ShortageResource = 5,
    NoFormation = 6,
    ACCOUNT_ERROR = 7,
    PASSWORD_ERROR = 8,
    Version_ERROR = 9,
    /// <summary>
    /// Success results share this enum with the failures, so a code alone does not mean an error.
    /// </summary>
    SUCCESS_Register = 10,
    Already_Register = 11,
    SUCCESS_Bind = 12,
    Kick_Out = 13
}
