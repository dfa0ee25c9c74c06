// A match between two players, each playing its own side while the other's units
// follow the server; losing the connection in a match, and rejoining it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static GameTests.Game;

namespace GameTests
{
    /// <summary>The network between the Players and the server: a relay on the port the Players dial,
    /// to the server listening on another. It can drop a connection and refuse new ones for a while.</summary>
    sealed class Relay : IDisposable
    {
        readonly TcpListener m_Listener;
        readonly int m_To;
        readonly List<TcpClient[]> m_Pairs = new List<TcpClient[]>();

        public Relay(int port, int to)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_To = to;
            Mend();
        }

        /// <summary>New connections are taken again.</summary>
        public void Mend()
        {
            m_Listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient a = await m_Listener.AcceptTcpClientAsync(), b = new TcpClient();
                    await b.ConnectAsync(IPAddress.Loopback, m_To);
                    lock (m_Pairs) m_Pairs.Add(new[] { a, b });
                    _ = Pump(a, b);
                    _ = Pump(b, a);
                }
            });
        }

        static async Task Pump(TcpClient from, TcpClient to)
        {
            try { await from.GetStream().CopyToAsync(to.GetStream()); } catch (Exception) { }
            from.Close();
            to.Close();
        }

        /// <summary>Drops the nth connection made through it (from 0) and refuses new ones.</summary>
        public void Cut(int n)
        {
            m_Listener.Stop();
            lock (m_Pairs) Array.ForEach(m_Pairs[n], c => c.Close());
        }

        public void Dispose()
        {
            m_Listener.Stop();
            lock (m_Pairs) m_Pairs.ForEach(pair => Array.ForEach(pair, c => c.Close()));
        }
    }

    public class PvpTests
    {
        /// <summary>No AI comes; resources come fast; the flag's progress and its hold as given.</summary>
        static Dictionary<string, string> Settings(string flag, string hold) => new Dictionary<string, string>
        {
            { "GAME_SERVER_GUIDE", "over" }, { "GAME_SERVER_MATCH_WAIT", "60" }, { "GAME_SERVER_RES_RATE", "100" },
            { "GAME_SERVER_FLAG_RATE", flag }, { "GAME_SERVER_MATCH_HOLD", hold },
        };

        /// <summary>Lets game time pass until the screen passes the check; the screen then.</summary>
        static List<string> Until(Player p, Func<List<string>, bool> check, double seconds = 60)
        {
            var clock = Stopwatch.StartNew();
            List<string> screen;
            while (!check(screen = p.Show()) && clock.Elapsed.TotalSeconds < seconds)
            {
                p.Do("wait 0.2");
                Thread.Sleep(20);
            }
            Assert.True(check(screen), string.Join("\n", screen.Where(l => !l.Contains("LoginWindow"))) + "\nlog:\n" + string.Join("\n", p.Log.TakeLast(30)));
            return screen;
        }

        /// <summary>Frames run without a pause for that many seconds of real time, as on a phone.</summary>
        static void Run(Player p, double seconds)
        {
            for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds;) p.Do("wait 0.1");
        }

        /// <summary>Two phones run side by side: both players' frames run at once.</summary>
        static void Both(Action p, Action q) => Parallel.Invoke(p, q);

        static string Resources(int n) => "SourceNumText: text <color=#FFFFFF>" + n + "</color>";

        /// <summary>Two new players tap PVP at once and meet in a match; the first one readies first.</summary>
        static void Paired(Player p, Player q, Action<Player> ready = null)
        {
            NewPlayer(p, "ann@example.com");
            NewPlayer(q, "bob@example.com");
            foreach (Player each in new[] { p, q }) each.WaitFor("FormationUseBtn/Text: text " + Tr("Login_16"));
            ready?.Invoke(p);
            // Both tap PVP at once, and both run frames while the match scene loads and its data comes.
            Both(() => { p.Do("click PVPBtn"); Run(p, 3); Until(p, s => s.Any(l => l.EndsWith("EnemyName: text bob@example.com")) && s.Any(l => l.Contains(Resources(100)))); },
                () => { q.Do("click PVPBtn"); Run(q, 3); Until(q, s => s.Any(l => l.EndsWith("EnemyName: text ann@example.com"))); });
        }

        [Fact]
        public void Two_players_meet_each_plays_its_side_and_the_other_follows_to_the_end()
        {
            using var server = Server.Start(Settings("10", "3"));
            using var p = Player.Start(server);
            using var q = Player.Start(server);
            Paired(p, q);
            foreach (string soldier in new[] { "15001", "13001", "12001" }) p.Do("click Content/" + soldier);
            // Ann's soldiers walk to the flag and take it; Bob sees them as the other side's, come
            // where her client moves them.
            Both(() => Until(p, s => s.Any(l => l.EndsWith("Field/Flag: texture qizi_green"))),
                () => Until(q, s => Count(s, "Other_HP_BG") == 3 && s.Any(l => l.EndsWith("Field/Flag: texture qizi_red"))));
            // Bob drops a bomb where he sees them (his dealt skills come after the intro and cool down
            // for 5 s): it falls on Ann's soldiers on her screen too.
            q.Do("wait 11");
            q.Do("click RandomSkillItems2");
            q.Do("tap Soldier#1");
            Both(() => Until(p, s => Count(s, "Self_HP_BG") < 3), () => Until(q, s => Count(s, "Other_HP_BG") < 3));
            p.WaitFor(Resources(100));
            foreach (string soldier in new[] { "15001", "13001", "12001" }) p.Do("click Content/" + soldier);
            List<string> won = null, lost = null;
            Both(() => won = Until(p, s => s.Any(l => l.Contains("ClearingWindow"))), () => lost = Until(q, s => s.Any(l => l.Contains("ClearingWindow"))));
            Assert.Contains(won, l => l.EndsWith("ClearingWindow/m_uiRoot/NumText: text +30"));
            Assert.Contains(won, l => l.EndsWith("FlagGameManager/Flag/m_TextMesh: text 100/100"));
            Assert.Contains(lost, l => l.EndsWith("ClearingWindow/m_uiRoot/expNumText: text +20"));
            Assert.Contains(lost, l => l.EndsWith("Field/Flag: texture qizi_red"));
        }

        [Fact]
        public void A_blow_is_reported_by_the_side_of_the_soldier_that_strikes_it_alone()
        {
            var settings = Settings("10", "60");
            settings["GAME_SERVER_LEVEL"] = "2";
            using var server = Server.Start(settings);
            using var p = Player.Start(server);
            using var q = Player.Start(server);
            // Ann puts her shield guard, who fights hand to hand, in her formation's first slot.
            Paired(p, q, ann =>
            {
                ann.Do("click FormationToggle");
                ann.WaitFor("FormationSoldierGroups0/Name: text " + Tr("Soldier_10001"));
                ann.Do("click FormationSoldierGroups0/IconBG");
                ann.WaitFor("FormationTipsWindow", "SoldierName: text " + Tr("Soldier_10001"));
                ann.Do("click SoldierTiHuanBtn");
                ann.WaitFor("ChooseFormationWindow/m_uiRoot/Content/16001");
                ann.Do("click ChooseFormationWindow/16001");
                ann.WaitFor("FormationTipsWindow", "SoldierName: text " + Tr("Soldier_16001"));
                ann.Do("click SoldierBattleBtn");
                ann.WaitFor("FormationSoldierGroups0/Name: text " + Tr("Soldier_16001"));
                ann.Do("click FormationSaveBtn");
                ann.WaitFor("FormationSaveTips/Text: text " + Tr("Login_21"));
            });
            p.Do("click Content/16001");
            q.Do("click Content/10001");
            // The shield guard beats Bob's gunslinger, which both phones show.
            Both(() => Until(p, s => Count(s, "Other_HP_BG") == 1), () => Until(q, s => Count(s, "Self_HP_BG") == 1));
            Both(() => Until(p, s => Count(s, "Other_HP_BG") == 0), () => Until(q, s => Count(s, "Self_HP_BG") == 0));
            // The blows (10061 with a soldier's uid) of each side come from its own connection alone.
            List<string> log;
            lock (server.Log) log = server.Log.ToList();
            var blows = log.Select(l => Regex.Match(l, "connection (\\d+) <- \\{\"actionId\":\"10061\",\"objUid\":\"s.*\"playerId\":\"(\\d+)\""))
                .Where(m => m.Success).Select(m => (m.Groups[1].Value, m.Groups[2].Value)).Distinct().ToList();
            Assert.NotEmpty(blows);
            Assert.Equal(blows.Count, blows.Select(b => b.Item2).Distinct().Count());
        }

        /// <summary>The flag's progress shown.</summary>
        static int Flag(List<string> screen) => int.Parse(screen.Last(l => l.Contains("Flag/m_TextMesh: text ")).Split(' ').Last().Split('/')[0]);

        [Fact]
        public void A_player_who_loses_the_connection_in_a_match_comes_back_to_it()
        {
            int port = Server.FreePort();
            var settings = Settings("1", "60");
            settings["GAME_SERVER_PORT"] = port.ToString();
            using var server = Server.Start(settings);
            // The players dial server.Port: there the relay stands for their network, Ann's the
            // first connection through it.
            using var net = new Relay(server.Port, port);
            string prefs = Directory.CreateTempSubdirectory("prefs").FullName;
            var p = Player.Start(server, prefs);
            p.WaitFor("UserLoginWindow");
            using var q = Player.Start(server);
            int before;
            using (p)
            {
                Paired(p, q);
                p.Do("click UpGradeBtn");
                p.WaitFor(Resources(200));
                foreach (string soldier in new[] { "15001", "13001" }) p.Do("click Content/" + soldier);
                before = Flag(Until(p, s => s.Any(l => l.EndsWith("Field/Flag: texture qizi_green")) && s.Any(l => l.EndsWith("GradeText: text LV: 2"))));
                net.Cut(0);
                p.WaitFor("DisconnectWindow", "AutoText: text " + Tr("Disconnect_0"));
                // While Ann is away Bob sends a soldier in; her retry loop runs out: the continue
                // prompt, and a retry once the network is back.
                q.Do("click Content/10001");
                p.Do("wait 50");
                p.WaitFor("DisconnectWindow", "ManuaText: text " + Tr("Disconnect_1"));
                net.Mend();
                p.Do("click ConfirmBtn");
                var back = Until(p, s => Count(s, "Other_HP_BG") == 1 && Count(s, "Self_HP_BG") == 2 && s.Any(l => l.EndsWith("Field/Flag: texture qizi_green")));
                Assert.DoesNotContain(back, l => l.Contains("DisconnectWindow"));
                Assert.Contains(back, l => l.EndsWith("GradeText: text LV: 2"));
                Assert.True(Flag(back) >= before);
                before = Flag(back);
            }
            // The phone is switched off and on: the game logs in by itself and offers the match.
            using var again = Player.Start(server, prefs);
            again.WaitFor("DisconnectWindow", "ManuaPVPText: text " + Tr("Disconnect_4"));
            again.Do("click ConfirmPVPBtn");
            Run(again, 3);
            var rejoined = Until(again, s => Count(s, "Self_HP_BG") == 2 && s.Any(l => l.EndsWith("Field/Flag: texture qizi_green")));
            Assert.True(Flag(rejoined) >= before);
            Assert.Contains(rejoined, l => l.EndsWith("EnemyHeadName: text bob@example.com"));
            Assert.Contains(rejoined, l => l.EndsWith("GradeText: text LV: 2"));
            Assert.Contains(rejoined, l => l.EndsWith("NeedNumText: text 200"));
        }
    }
}
