// The server stand-in's rewards: mail, sign-in, daily tasks, achievements, season.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static partial class Game
    {
        /// <summary>What the player does that tasks and achievements count, as [daily task type (of its param
        /// "type,target"), achievement Type] (0: none): play a match, win one, send a soldier, cast a
        /// skill, log in on a day.</summary>
        public static readonly int[] DeedMatch = { 1, 0 }, DeedWin = { 2, 1 }, DeedSoldier = { 3, 2 }, DeedSkill = { 4, 3 }, DeedLogin = { 5, 0 };
        /// <summary>The daily task row that is the activity box, not a task.</summary>
        const string ActivityBox = "11";
        /// <summary>The activity level that opens the activity box.</summary>
        const int ActivityFull = 4;
        /// <summary>A claimed achievement's time: never reached again.</summary>
        static readonly long Never = Ms(DateTime.MaxValue.Date);

        /// <summary>The sign-in day shown: the day signed today, else the next day of the SignInTable's cycle.</summary>
        static int SignDay(Player p)
        {
            if (p.SignedOn == DateTime.Today) return p.SignDay;
            int days = Math.Max(1, T("SignInTable").Keys.Count);
            return p.SignDay >= days ? 1 : p.SignDay + 1;
        }

        /// <summary>A new day resets the daily tasks, the activity box and the shop's daily limits.</summary>
        static void NewDay(Player p)
        {
            if (p.TaskDay == DateTime.Today) return;
            p.TaskDay = DateTime.Today;
            p.TaskProgress.Clear();
            p.TaskClaimed.Clear();
            p.ActivityBoxOpen = false;
            p.ShopBought.Clear();
            Deed(p, DeedLogin, 1);
        }

        /// <summary>The activity level: the ActivityLevel of the daily tasks claimed today.</summary>
        static int Activity(Player p)
        {
            int level = 0;
            foreach (string key in p.TaskClaimed) level += key == ActivityBox ? 0 : T("DailyTaskTable").I(key, "ActivityLevel");
            return level;
        }

        /// <summary>The season: the first row of SpecialReward, running through the current month.</summary>
        static Msg Season(Player p, Msg m)
        {
            DateTime now = DateTime.UtcNow, start = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc);
            string id = First(T("SpecialReward").Keys);
            m["seasonId"] = id.Length > 0 ? id : "1";
            m["startTime"] = Ms(start);
            m["endTime"] = Ms(start.AddMonths(1));
            m["seasonWin"] = p.SeasonWin;
            m["receive"] = p.SeasonReceived ? 1 : 0;
            return m;
        }

        /// <summary>New players get the mails of the Mail table (Name, Content, Items "id,count|...") as they first log in.</summary>
        static void WelcomeMail(Player p)
        {
            Table t = T("Mail");
            foreach (string key in t.Keys) SendMail(p, t.S(key, "Name"), t.S(key, "Content"), Pairs(t.S(key, "Items")));
        }

        /// <summary>Puts a mail in the player's box, pushed (10094) when online.</summary>
        static void SendMail(Player p, string name, string content, List<KeyValuePair<string, int>> items)
        {
            var mail = new Mail { Id = ++p.MailCount, Name = name, Content = content, Status = items.Count > 0 ? MailState.Open : MailState.Done };
            foreach (var item in items)
            {
                mail.Items.Add(item.Key);
                mail.Items.Add(item.Value);
            }
            p.Mails.Add(mail);
            p.Send(new Msg(10094) { ["email"] = MailData(mail) });
        }

        static List<KeyValuePair<string, int>> Pairs(List<object> flat)
        {
            var list = new List<KeyValuePair<string, int>>();
            for (int i = 0; i + 1 < flat.Count; i += 2) list.Add(new KeyValuePair<string, int>((string)flat[i], (int)flat[i + 1]));
            return list;
        }

        /// <summary>Reward text "id,count" items separated by ';' or '|', quotes ignored.</summary>
        static List<KeyValuePair<string, int>> Pairs(string text)
        {
            var list = new List<KeyValuePair<string, int>>();
            foreach (string part in text.Replace("\"", "").Split(';', '|'))
            {
                string[] f = part.Split(',');
                if (f.Length == 2 && int.TryParse(f[1].Trim(), out int n)) list.Add(new KeyValuePair<string, int>(f[0].Trim(), n));
            }
            return list;
        }

        static Dictionary<string, object> MailData(Mail m)
        {
            return new Dictionary<string, object>
            {
                ["emailId"] = m.Id, ["emailName"] = m.Name, ["emailContent"] = m.Content, ["readStatus"] = m.ReadStatus,
                ["status"] = m.Status, ["items"] = m.Items, ["time"] = Ms(m.Time)
            };
        }

        static void On10091(Player p, Req r)
        {
            var list = new List<object>();
            foreach (Mail m in p.Mails) list.Add(MailData(m));
            p.Send(new Msg(10092) { ["emails"] = list });
        }

        /// <summary>The achievement types of the AchieveTable, in its order.</summary>
        static List<int> AchieveTypes()
        {
            var types = new List<int>();
            Table t = T("AchieveTable");
            foreach (string key in t.Keys)
            {
                if (!types.Contains(t.I(key, "Type"))) types.Add(t.I(key, "Type"));
            }
            return types;
        }

        static void On10169(Player p, Req r)
        {
            var counts = new List<object>();
            var status = new List<object>();
            foreach (int type in AchieveTypes())
            {
                p.Achievements.TryGetValue(type, out int count);
                counts.Add(type);
                counts.Add(count);
                status.Add(type);
                status.Add(AchieveTime(p, type));
            }
            p.Send(new Msg(10170) { ["counts"] = counts, ["status"] = status });
        }

        /// <summary>When the type's unclaimed tier was reached; 0 while no tier is reached (so one reached
        /// later shows as claimable), Never when every tier reached is claimed.</summary>
        static long AchieveTime(Player p, int type)
        {
            if (p.AchieveReached.TryGetValue(type, out DateTime at)) return Ms(at);
            return p.AchieveClaimed.ContainsKey(type) ? Never : 0;
        }
    
        static Mail FindMail(Player p, Req r)
        {
            return p.Mails.Find(m => m.Id == r.I("emailId"));
        }

        static void On10097(Player p, Req r)
        {
            Mail m = FindMail(p, r);
            if (m == null) return;
            m.ReadStatus = MailState.Done;
            p.Send(new Msg(10098) { ["emailId"] = m.Id, ["readStatus"] = m.ReadStatus });
        }

        static void On10095(Player p, Req r)
        {
            Mail m = FindMail(p, r);
            if (m == null || m.Status != MailState.Open) return;
            m.Status = m.ReadStatus = MailState.Done;
            Grant(p, Pairs(m.Items));
            p.Mails.Remove(m);
            p.Send(new Msg(10096) { ["emailId"] = m.Id, ["status"] = m.Status, ["items"] = m.Items });
        }

        static void On10099(Player p, Req r)
        {
            var items = new List<KeyValuePair<string, int>>();
            var list = new List<object>();
            foreach (Mail m in p.Mails)
            {
                if (m.Status != MailState.Open) continue;
                m.Status = m.ReadStatus = MailState.Done;
                items.AddRange(Pairs(m.Items));
                list.Add(MailData(m));
            }
            if (list.Count == 0) return;
            Grant(p, items);
            p.Mails.RemoveAll(m => m.ReadStatus == MailState.Done && m.Status == MailState.Done);
            p.Send(new Msg(10100) { ["emails"] = list });
        }

        /// <summary>Deletes the read mails that hold no items, as the client's list does.</summary>
        static void On10103(Player p, Req r)
        {
            p.Mails.RemoveAll(m => m.ReadStatus == MailState.Done && m.Items.Count == 0);
            p.Send(new Msg(10104));
        }

        /// <summary>Signs today: the SignInTable row of the day gives its Reward.</summary>
        static void On10003(Player p, Req r)
        {
            if (p.SignedOn != DateTime.Today)
            {
                p.SignDay = SignDay(p);
                if (p.SignDay == 1) p.CumulativeClaimed = false;
                p.SignedOn = DateTime.Today;
                Grant(p, Pairs(T("SignInTable").S(p.SignDay.ToString(), "Reward")));
            }
            p.Send(new Msg(10004) { ["signinDay"] = p.SignDay, ["todaySignin"] = 0 });
        }

        /// <summary>The reward for a whole cycle of sign-ins (the SumReward of the SignInTable's last row),
        /// once the last day is signed.</summary>
        static void On10121(Player p, Req r)
        {
            Table t = T("SignInTable");
            if (t.Keys.Count == 0 || p.SignDay != t.Keys.Count || p.SignedOn != DateTime.Today || p.CumulativeClaimed) return;
            p.CumulativeClaimed = true;
            p.Send(new Msg(10122) { ["items"] = Grant(p, Pairs(t.S(t.Keys[t.Keys.Count - 1], "SumReward"))) });
        }

        /// <summary>Counts a deed for the daily tasks of its type and the achievements of its Type; an
        /// achievement's count is pushed (10174), and a tier it reaches becomes claimable.</summary>
        static void Deed(Player p, int[] kinds, int n)
        {
            Table tasks = T("DailyTaskTable");
            foreach (string key in tasks.Keys)
            {
                if (Task(key)[0] == kinds[0]) p.TaskProgress[key] = (p.TaskProgress.TryGetValue(key, out int done) ? done : 0) + n;
            }
            int deed = kinds[1];
            if (deed == 0 || !AchieveTypes().Contains(deed)) return;
            p.Achievements[deed] = (p.Achievements.TryGetValue(deed, out int count) ? count : 0) + n;
            bool reached = !p.AchieveReached.ContainsKey(deed) && ReachedTier(p, deed) != null;
            if (reached) p.AchieveReached[deed] = DateTime.UtcNow;
            p.Send(new Msg(10174) { ["countid"] = deed, ["count"] = p.Achievements[deed] });
            // The client takes a tier's time from the list only, so a tier reached after one was claimed comes with it.
            if (reached) On10169(p, null);
        }

        /// <summary>A daily task's type and target from its param "type,target" (a lone target: no type).</summary>
        static int[] Task(string key)
        {
            string[] f = T("DailyTaskTable").S(key, "param").Replace("\"", "").Split(',');
            int.TryParse(f[f.Length - 1], out int target);
            return new[] { f.Length > 1 && int.TryParse(f[0], out int type) ? type : -1, target };
        }

        static bool TaskDone(Player p, string key)
        {
            return key != ActivityBox && T("DailyTaskTable").I(key, "Enable") == 1 && !p.TaskClaimed.Contains(key)
                && p.TaskProgress.TryGetValue(key, out int done) && done >= Task(key)[1];
        }

        static void On10111(Player p, Req r)
        {
            var list = new List<object>();
            foreach (string key in T("DailyTaskTable").Keys)
            {
                if (T("DailyTaskTable").I(key, "Enable") != 1) continue;
                list.Add(key);
                list.Add(p.TaskProgress.TryGetValue(key, out int done) ? done : 0);
                list.Add(p.TaskClaimed.Contains(key));
            }
            p.Send(new Msg(10112) { ["DailyTasks"] = list, ["isOpen"] = p.ActivityBoxOpen });
        }

        static void On10113(Player p, Req r)
        {
            string key = r.S("key");
            if (TaskDone(p, key))
            {
                p.TaskClaimed.Add(key);
                Grant(p, Pairs(T("DailyTaskTable").S(key, "Reward")));
            }
            p.Send(new Msg(10114) { ["key"] = key, ["isGet"] = p.TaskClaimed.Contains(key) ? 1 : 0, ["activity"] = Activity(p) });
        }

        static void On10115(Player p, Req r)
        {
            var items = new List<KeyValuePair<string, int>>();
            var list = new List<object>();
            foreach (string key in T("DailyTaskTable").Keys)
            {
                if (!TaskDone(p, key)) continue;
                p.TaskClaimed.Add(key);
                items.AddRange(Pairs(T("DailyTaskTable").S(key, "Reward")));
                list.Add(key);
                list.Add(1);
            }
            if (items.Count > 0) Grant(p, items);
            p.Send(new Msg(10116) { ["Dailys"] = list, ["activity"] = Activity(p) });
        }

        /// <summary>The activity box, once a day at full activity: the Reward of its DailyTaskTable row.</summary>
        static void On10117(Player p, Req r)
        {
            if (p.ActivityBoxOpen || Activity(p) < ActivityFull) return;
            p.ActivityBoxOpen = true;
            Grant(p, Pairs(T("DailyTaskTable").S(ActivityBox, "Reward")));
            p.Send(new Msg(10118) { ["isOpen"] = true });
        }

        /// <summary>The highest AchieveTable row of the type that the count reaches and is not claimed.</summary>
        static string ReachedTier(Player p, int type)
        {
            Table t = T("AchieveTable");
            p.Achievements.TryGetValue(type, out int count);
            p.AchieveClaimed.TryGetValue(type, out int claimed);
            string reached = null;
            foreach (string key in t.Keys)
            {
                if (t.I(key, "Type") == type && t.I(key, "Param") <= count && t.I(key, "Param") > claimed) reached = key;
            }
            return reached;
        }

        static void On10171(Player p, Req r)
        {
            int type = r.I("achieveid");
            string tier = ReachedTier(p, type);
            if (tier == null) return;
            p.AchieveClaimed[type] = T("AchieveTable").I(tier, "Param");
            p.AchieveReached.Remove(type);
            Grant(p, Pairs(T("AchieveTable").S(tier, "Reward")));
            p.Send(new Msg(10172) { ["achieveid"] = type, ["time"] = Never });
        }
    }
}
