/*
 * Holds shared constants: a sentinel for invalid IDs and the game version.
 */
using UnityEngine;

public class GameDefine
{
    public static int INVALID_ID = -1;
    public const string GameVersion = "1.0.0";
}
