// Stand-in for the TalkingData analytics plug-in: keeps the player id, name and level it is
// given and sends nothing.
public static class TalkingdataInitialization
{
    public static string PlayerId { get; private set; }
    public static string Name { get; private set; }
    public static int Level { get; private set; }

    public static void SetUserPlayerId(string playerId) => PlayerId = playerId;
    public static void SetUserName(string name) => Name = name;
    public static void SetUserLv(int level) => Level = level;
}
