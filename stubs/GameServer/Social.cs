// The server stand-in's social side: friends (requests, accepting, removing, challenges) and the
// player's profile (name, head, frame, emotion groups).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static partial class Game
    {
        static readonly Dictionary<string, Room> s_Rooms = new Dictionary<string, Room>();
        static int s_RoomCount;

        /// <summary>What the client shows of another player.</summary>
        static Dictionary<string, object> Card(Player p, Dictionary<string, object> into, string idField)
        {
            into[idField] = p.Id;
            into["name"] = p.Name;
            into["stage"] = p.Stage;
            into["stageLevel"] = p.StageLevel;
            into["headURL"] = p.Head;
            into["headFrame"] = p.Frame;
            into["trophy"] = p.Trophy;
            into["level"] = p.Level;
            into["offline"] = p.Online ? 0 : Math.Max(1, Ms(DateTime.UtcNow) - Ms(p.LastSeen));
            return into;
        }

        static List<object> Cards(IEnumerable<int> ids)
        {
            var list = new List<object>();
            foreach (int id in ids) list.Add(Card(Find(id), new Dictionary<string, object>(), "uuid"));
            return list;
        }

        static void On10011(Player p, Req r)
        {
            p.Send(new Msg(10012) { ["friends"] = Cards(p.Friends), ["applyFriends"] = Cards(p.Applies) });
        }

        static void On10013(Player p, Req r)
        {
            Player found = Find(r.L("playerId"));
            p.Send(found == null ? new Msg(10014) { ["playerId"] = 0 } : (Msg)Card(found, new Msg(10014), "playerId"));
        }

        /// <summary>A friend request: the other player gets it (10016); asking oneself gets the notice.</summary>
        static void On10015(Player p, Req r)
        {
            Player other = Find(r.L("playerId"));
            if (other == p)
            {
                p.Send(new Msg(10016) { ["result"] = true, ["playerId"] = p.Id });
                return;
            }
            if (other == null || other.Friends.Contains(p.Id) || other.Applies.Contains(p.Id)) return;
            other.Applies.Add(p.Id);
            other.Send((Msg)Card(p, new Msg(10016) { ["result"] = true }, "playerId"));
        }

        /// <summary>Accepting (isAgree 0) makes both friends and tells both (10018); refusing drops the request.</summary>
        static void On10017(Player p, Req r)
        {
            Player other = Find(r.L("playerId"));
            if (other == null || !p.Applies.Remove(other.Id)) return;
            if (r.I("isAgree") != 0)
            {
                p.Send(new Msg(10018) { ["isAgree"] = 1 });
                return;
            }
            other.Applies.Remove(p.Id);
            if (!p.Friends.Contains(other.Id)) p.Friends.Add(other.Id);
            if (!other.Friends.Contains(p.Id)) other.Friends.Add(p.Id);
            p.Send(new Msg(10018) { ["isAgree"] = 0, ["playerId"] = p.Id });
            other.Send((Msg)Card(p, new Msg(10018) { ["isAgree"] = 0 }, "playerId"));
        }

        static void On10101(Player p, Req r)
        {
            Player other = Find(r.L("playerId"));
            if (other == null || !p.Friends.Remove(other.Id)) return;
            other.Friends.Remove(p.Id);
            p.Send(new Msg(10102) { ["playerId"] = other.Id });
            other.Send(new Msg(10102) { ["playerId"] = p.Id });
        }

        /// <summary>Matching requests: 7 challenges a friend (both get AgreedAsk naming the asker), 9 accepts
        /// (the match begins) and 10 withdraws or refuses (both get CancelMatchSucceed); 1 and 4 queue
        /// for a match and leave the queue. The match itself is Match.cs's.</summary>
        static void On10051(Player p, Req r)
        {
            switch (r.I("state"))
            {
                case Matching.Ask:
                    Player friend = Find(r.L("targetId"));
                    if (friend == null || !friend.Online || !p.Friends.Contains(friend.Id) || p.Room != null || friend.Room != null) return;
                    var room = new Room { Id = (++s_RoomCount).ToString(), Players = { p, friend } };
                    s_Rooms[room.Id] = room;
                    p.Room = friend.Room = room;
                    foreach (Player each in room.Players)
                    {
                        each.Send(new Msg(10052) { ["state"] = Matching.AgreedAsk, ["roomId"] = room.Id, ["targetId"] = p.Id, ["name"] = p.Name });
                    }
                    break;
                case Matching.Accept:
                    if (p.Room == null || p.Room.Players[0] == p) return;
                    BeginMatch(p.Room);
                    break;
                case Matching.Refuse:
                    if (p.Room == null) return;
                    CloseRoom(p.Room, new Msg(10052) { ["state"] = Matching.CancelSucceed, ["roomId"] = "0" });
                    break;
                default:
                    MatchRequest(p, r.I("state"));
                    break;
            }
        }

        static void CloseRoom(Room room, Msg tell)
        {
            s_Rooms.Remove(room.Id);
            foreach (Player each in room.Players)
            {
                each.Room = null;
                if (tell != null) each.Send(tell);
            }
        }

        static void On10019(Player p, Req r)
        {
            p.Send(new Msg(10020) { ["phizId"] = p.Phiz, ["playerId"] = p.Id, ["unlockPhizIds"] = p.Phizs });
        }

        /// <summary>Sets the emotion group, head and frame when each is the player's (an unlocked group, a
        /// head of the HeadTable, a frame item held).</summary>
        static void On10021(Player p, Req r)
        {
            string phiz = r.S("phizId"), head = r.S("headId"), frame = r.S("headFrame");
            if (!p.Phizs.Contains(phiz) || !T("HeadTable").Has(head) || !p.Items.ContainsKey(frame)) return;
            p.Phiz = phiz;
            p.Head = head;
            p.Frame = frame;
            p.Send(new Msg(10022) { ["phizId"] = phiz, ["headId"] = head, ["headFrame"] = frame });
        }

        /// <summary>Unlocks an emotion group for its Price in diamonds (PhizGroupTable).</summary>
        static void On10025(Player p, Req r)
        {
            string key = r.S("phizId");
            if (!T("PhizGroupTable").Has(key) || p.Phizs.Contains(key) || !Pay(p, 1, T("PhizGroupTable").I(key, "Price"))) return;
            p.Phizs.Add(key);
            PushPurse(p);
            p.Send(new Msg(10026) { ["phizId"] = key });
        }

        static void On10027(Player p, Req r)
        {
            string name = r.S("name").Trim();
            if (name.Length == 0) return;
            p.Name = name;
            p.Send(new Msg(10028) { ["name"] = name });
        }
    }

    /// <summary>Players brought together for a match (a friend's challenge waiting for an answer, a match).</summary>
    public partial class Room
    {
        public string Id;
        public readonly List<Player> Players = new List<Player>();
    }
}
