// The server stand-in's state and dispatch: a request with actionId N goes to the method OnN of
// Game (under one lock), taking (Session, Req) before login and (Player, Req) after it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace GameServer
{
    public static partial class Game
    {
        public static readonly object Gate = new object();
        static string s_DataFolder;
        static readonly Dictionary<string, Table> s_Tables = new Dictionary<string, Table>();
        static readonly Dictionary<string, Player> s_Accounts = new Dictionary<string, Player>();
        static readonly List<Player> s_Players = new List<Player>();
        static int s_NewGuide;
        static string s_Version, s_Notice;
        static int[] s_Purse;
        /// <summary>The ms every box takes to open (GAME_SERVER_BOX_OPEN); -1: its OpenTime in the item table.</summary>
        static int s_BoxOpen;
        static int s_Level;
        /// <summary>The sign-in days a new account has behind it.</summary>
        static int s_SignedDays;

        public static void Load(string dataFolder)
        {
            s_DataFolder = dataFolder;
            string guide = Program.Setting("GAME_SERVER_GUIDE", Guide.One.ToString());
            s_NewGuide = guide == "over" ? Guide.Over : int.Parse(guide);
            s_Version = Program.Setting("GAME_SERVER_VERSION", "1.0.0");
            s_Notice = Program.Setting("GAME_SERVER_NOTICE", "");
            s_Purse = Array.ConvertAll(Program.Setting("GAME_SERVER_PURSE", "500,50").Split(','), int.Parse);
            s_BoxOpen = int.Parse(Program.Setting("GAME_SERVER_BOX_OPEN", "-1"));
            s_Level = int.Parse(Program.Setting("GAME_SERVER_LEVEL", "1"));
            s_SignedDays = int.Parse(Program.Setting("GAME_SERVER_SIGNIN", "0"));
            Program.Log("data " + dataFolder + ", new accounts at guide state " + s_NewGuide);
        }

        public static Table T(string name)
        {
            if (!s_Tables.TryGetValue(name, out Table t)) s_Tables[name] = t = new Table(Path.Combine(s_DataFolder, name + ".txt"));
            return t;
        }

        public static void Handle(Session s, string line)
        {
            Req r;
            try
            {
                r = new Req(line);
            }
            catch (JsonException)
            {
                Program.Log("connection " + s.Id + ": not JSON: " + line);
                return;
            }
            lock (Gate)
            {
                MethodInfo m = typeof(Game).GetMethod("On" + r.Action, BindingFlags.Static | BindingFlags.NonPublic);
                if (m == null)
                {
                    Program.Log("connection " + s.Id + ": nothing answers " + line);
                    return;
                }
                bool forPlayer = m.GetParameters()[0].ParameterType == typeof(Player);
                if (forPlayer && s.Player == null)
                {
                    Program.Log("connection " + s.Id + ": not logged in for " + line);
                    return;
                }
                if (r.Action != 10087 && r.Action != 10057) Program.Log("connection " + s.Id + " <- " + line);
                if (forPlayer) NewDay(s.Player);
                try
                {
                    m.Invoke(null, new object[] { forPlayer ? (object)s.Player : s, r });
                }
                catch (TargetInvocationException e)
                {
                    Program.Log("connection " + s.Id + ": " + r.Action + " failed: " + e.InnerException);
                }
            }
        }

        public static void Closed(Session s)
        {
            lock (Gate)
            {
                if (s.Player != null) LogOut(s.Player);
            }
        }

        static void LogOut(Player p)
        {
            if (p.Room != null && p.Room.Sides == null) CloseRoom(p.Room, new Msg(10052) { ["state"] = Matching.CancelSucceed, ["roomId"] = "0" });
            s_Waiting.Remove(p);
            if (p.Session != null) p.Session.Player = null;
            p.Session = null;
            p.LastSeen = DateTime.UtcNow;
        }

        public static long Ms(DateTime utc)
        {
            return new DateTimeOffset(utc).ToUnixTimeMilliseconds();
        }

        static Player Find(long id)
        {
            return id > 10000 && id - 10000 <= s_Players.Count ? s_Players[(int)(id - 10001)] : null;
        }
    }
}
