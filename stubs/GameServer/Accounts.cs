// The server stand-in's accounts: connect (heartbeat, time, version, notice), register, log in
// (with the player's data), guest login and binding, the guide state, logging out.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static partial class Game
    {
        static void On10087(Session s, Req r)
        {
            s.Send(new Msg(10088));
        }

        static void On10123(Session s, Req r)
        {
            s.Send(new Msg(10124) { ["time"] = Ms(DateTime.UtcNow) });
            if (s.Greeted) return;
            s.Greeted = true;
            s.Send(new Msg(20016) { ["version"] = s_Version });
            string[] notice = s_Notice.Split('|', 2);
            if (notice.Length == 2)
            {
                uint hash = 2166136261;
                foreach (char c in s_Notice) hash = (hash ^ c) * 16777619;
                s.Send(new Msg(20010) { ["noticeId"] = "notice" + hash, ["noticeName"] = notice[0], ["noticeContent"] = notice[1] });
            }
        }

        static void On10029(Session s, Req r)
        {
            string user = r.S("userId"), password = r.S("password");
            if (user.Length == 0 || password.Length == 0) return;
            bool taken = s_Accounts.ContainsKey(user);
            if (!taken) NewPlayer(user, password, false);
            s.Send(new Msg(10030) { ["code"] = taken ? Code.AlreadyRegistered : Code.Registered });
        }

        static void On10001(Session s, Req r)
        {
            string user = r.S("openid"), password = r.S("password");
            if (user.Length == 0)
            {
                s.Send(new Msg(20008) { ["code"] = Code.LoginFailure });
                return;
            }
            s_Accounts.TryGetValue(user, out Player p);
            if (p == null && r.I("isTourist") == 1) p = NewPlayer(user, password, true);
            int error = p == null ? Code.AccountError : p.Password != password ? Code.PasswordError : p == s.Player ? Code.RepeatLogin : 0;
            if (error != 0)
            {
                s.Send(new Msg(20008) { ["code"] = error });
                return;
            }
            if (s.Player != null) LogOut(s.Player);
            if (p.Session != null)
            {
                p.Session.Send(new Msg(10084) { ["code"] = Code.RepeatLogin });
                LogOut(p);
            }
            NewDay(p);
            p.Session = s;
            s.Player = p;
            s.Send(new Msg(10002));
            if (p.MailCount == 0) WelcomeMail(p);
        }

        static void On10183(Player p, Req r)
        {
            p.Send(new Msg(10184)
            {
                ["playerId"] = p.Id, ["name"] = p.Name, ["headURL"] = p.Head, ["headFrame"] = p.Frame, ["curPhiz"] = p.Phiz,
                ["coin"] = p.Coin, ["ingot"] = p.Ingot, ["level"] = p.Level, ["exp"] = p.Exp, ["trophy"] = p.Trophy,
                ["stage"] = p.Stage, ["stageLevel"] = p.StageLevel, ["winNum"] = p.WinNum, ["newPlayer"] = p.Guide,
                ["signinDay"] = SignDay(p), ["todaySignin"] = p.SignedOn == DateTime.Today ? 0 : 1,
                ["activity"] = Activity(p), ["isOpenBox"] = p.ActivityBoxOpen, ["roomId"] = p.RoomId, ["leaveTime"] = 0
            });
            p.Send(Season(p, new Msg(20012)));
            p.Send(new Msg(20002) { ["items"] = ItemList(p.Items.Values) });
            PushSkins(p, T("SkinTable").Keys);
            // The formation (10156) and the home screen read the soldier and skill levels, so both lists come unasked.
            On10151(p, new Req("{\"toggleType\":0}"));
            On10151(p, new Req("{\"toggleType\":1}"));
            // The home screen's coin and diamond buttons open the shop on pages listed only from 10006.
            On10005(p, null);
        }

        static void On10031(Player p, Req r)
        {
            string user = r.S("userId").Length > 0 ? r.S("userId") : r.S("openid"), password = r.S("password");
            if (!p.Tourist || user.Length == 0 || password.Length == 0) return;
            if (s_Accounts.ContainsKey(user))
            {
                p.Send(new Msg(10032) { ["code"] = Code.AlreadyRegistered });
                return;
            }
            s_Accounts.Remove(p.User);
            p.User = user;
            p.Password = password;
            p.Tourist = false;
            s_Accounts[user] = p;
            p.Send(new Msg(10032) { ["code"] = Code.Bound });
        }

        static void On10083(Player p, Req r)
        {
            LogOut(p);
        }

        static void On10125(Player p, Req r)
        {
            p.Guide = r.I("stage");
            p.Send(new Msg(10126) { ["stage"] = p.Guide });
        }

        /// <summary>A new account: the coins and diamonds of GAME_SERVER_PURSE, the level of GAME_SERVER_LEVEL, the sign-in days of GAME_SERVER_SIGNIN, the first head, frame and emotion group of the tables, the soldiers and
        /// skills open at level 1, and a formation of those soldiers unless the tutorial (guide state
        /// one) is to have the player make it.</summary>
        static Player NewPlayer(string user, string password, bool tourist)
        {
            var p = new Player { Id = 10001 + s_Players.Count, User = user, Password = password, Tourist = tourist, Guide = s_NewGuide };
            p.Coin = s_Purse[0];
            p.Ingot = s_Purse[1];
            p.Level = s_Level;
            p.SignDay = s_SignedDays;
            p.Name = tourist ? "游客" + p.Id : user;
            p.Head = First(T("HeadTable").Keys);
            p.Phiz = First(T("PhizGroupTable").Keys);
            if (p.Phiz.Length > 0) p.Phizs.Add(p.Phiz);
            Table items = T("ItemTable");
            p.Frame = First(items.Keys.FindAll(k => items.I(k, "ItemType") == ItemKind.HeadFrame));
            if (p.Frame.Length > 0) p.Items[p.Frame] = new Item { Uid = p.Frame, Id = p.Frame, Num = 1 };
            SetTrophy(p, 0);
            Unlock(p, null);
            if (p.Guide != Guide.One) DefaultFormation(p);
            s_Players.Add(p);
            s_Accounts[user] = p;
            Program.Log("new account " + user + " as player " + p.Id);
            return p;
        }

        static string First(List<string> keys)
        {
            return keys.Count > 0 ? keys[0] : "";
        }

        /// <summary>Sets the trophies and the dan: the last RankStage row (key "stage_level") whose
        /// Integral they reach.</summary>
        static void SetTrophy(Player p, int trophy)
        {
            p.Trophy = Math.Max(0, trophy);
            Table t = T("RankStage");
            foreach (string key in t.Keys)
            {
                string[] parts = key.Split('_');
                if (parts.Length != 2 || t.I(key, "Integral") > p.Trophy) continue;
                p.Stage = int.Parse(parts[0]);
                p.StageLevel = int.Parse(parts[1]);
            }
        }

        static List<object> ItemList(IEnumerable<Item> items)
        {
            var list = new List<object>();
            foreach (Item i in items)
            {
                long wait = Math.Max(0, Ms(i.OpenAt) - Ms(DateTime.UtcNow));
                list.Add(new Dictionary<string, object> { ["itemidUid"] = i.Uid, ["itemId"] = i.Id, ["itemNum"] = i.Num, ["openTime"] = i.OpenAt == default ? 0 : wait });
            }
            return list;
        }
    }
}
