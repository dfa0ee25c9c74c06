// Jobs 13 to 16 and 19 of the server stand-in: mail, sign-in, daily tasks, achievements, season.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static partial class Game
    {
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
        }

        /// <summary>The activity level: the ActivityLevel of the daily tasks claimed today.</summary>
        static int Activity(Player p)
        {
            int level = 0;
            foreach (string key in p.TaskClaimed) level += T("DailyTaskTable").I(key, "ActivityLevel");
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

        /// <summary>New players get the mails of the Mail table (Name, Content, Items "id,count|...").</summary>
        static void WelcomeMail(Player p)
        {
            Table t = T("Mail");
            foreach (string key in t.Keys)
            {
                var mail = new Mail { Id = p.Mails.Count + 1, Name = t.S(key, "Name"), Content = t.S(key, "Content") };
                foreach (var item in Pairs(t.S(key, "Items")))
                {
                    mail.Items.Add(item.Key);
                    mail.Items.Add(item.Value);
                }
                mail.Status = mail.Items.Count > 0 ? MailState.Open : MailState.Done;
                p.Mails.Add(mail);
            }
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

        /// <summary>When the type's reached tier became claimable, or Never when none is unclaimed.</summary>
        static long AchieveTime(Player p, int type)
        {
            return p.AchieveReached.TryGetValue(type, out DateTime at) ? Ms(at) : Never;
        }
    }
}
