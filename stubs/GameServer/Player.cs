// The server stand-in's state of one player (with the account it logs in by).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public class Player
    {
        public int Id;
        public string User, Password;
        public bool Tourist;
        public Session Session;
        public DateTime LastSeen = DateTime.UtcNow;

        public string Name, Head, Frame, Phiz;
        public int Coin, Ingot, Level = 1, Exp, Trophy, Stage = 1, StageLevel = 1, WinNum, Guide;
        public string RoomId = "0";
        public Room Room;
        /// <summary>Friends, and the players whose friend requests wait for an answer.</summary>
        public readonly List<int> Friends = new List<int>(), Applies = new List<int>();
        public readonly List<string> Phizs = new List<string>();
        /// <summary>Unlocked soldiers and skills: id -> level.</summary>
        public readonly Dictionary<string, int> Soldiers = new Dictionary<string, int>(), Skills = new Dictionary<string, int>();
        public readonly SortedDictionary<string, List<string>> Formations = new SortedDictionary<string, List<string>>();
        public string CurFormation = "0";
        /// <summary>Skin fragments held, and the skin worn by soldier and skin type ("soldier_type").</summary>
        public readonly Dictionary<string, int> SkinFragments = new Dictionary<string, int>();
        public readonly Dictionary<string, string> SkinWorn = new Dictionary<string, string>();
        /// <summary>Items by uid: stackable items use their item id as uid, each box a uid of its own.</summary>
        public readonly Dictionary<string, Item> Items = new Dictionary<string, Item>();
        public readonly List<Mail> Mails = new List<Mail>();
        public readonly List<Record> Records = new List<Record>();
        /// <summary>Achievement counts by type, and when a type's unclaimed tier was reached.</summary>
        public readonly Dictionary<int, int> Achievements = new Dictionary<int, int>();
        public readonly Dictionary<int, DateTime> AchieveReached = new Dictionary<int, DateTime>();
        /// <summary>The Param of the highest achievement tier claimed, by type.</summary>
        public readonly Dictionary<int, int> AchieveClaimed = new Dictionary<int, int>();
        public int SignDay;
        public DateTime SignedOn, TaskDay;
        public readonly Dictionary<string, int> ShopBought = new Dictionary<string, int>();
        public readonly Dictionary<string, int> TaskProgress = new Dictionary<string, int>();
        public readonly HashSet<string> TaskClaimed = new HashSet<string>();
        public bool ActivityBoxOpen, SeasonReceived, CumulativeClaimed;
        public int MailCount;
        public int SeasonWin;
        /// <summary>The highest dan stage reached.</summary>
        public int TopStage = 1;

        public bool Online
        {
            get { return Session != null; }
        }

        public void Send(Msg message)
        {
            if (Session != null) Session.Send(message);
        }
    }

    public class Item
    {
        public string Uid, Id;
        public int Num;
        /// <summary>When a box may be opened (UTC).</summary>
        public DateTime OpenAt;
    }

    public class Mail
    {
        public int Id;
        public string Name, Content;
        public int ReadStatus = MailState.Open, Status;
        public readonly List<object> Items = new List<object>();
        public DateTime Time = DateTime.UtcNow;
    }
}
