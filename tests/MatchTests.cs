// A match against the AI, from the home screen's PVP button to the result and back; and the
// rules it rests on: resources, picking a skill's ground or enemy, the flag, surrender.
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static GameTests.Game;

namespace GameTests
{
    public class MatchTests
    {
        /// <summary>A short match: the AI comes after a second; resources, the flag's progress and its
        /// hold as given.</summary>
        static Dictionary<string, string> Match(string res, string flag = "2", string hold = "30", string level = "1") => new Dictionary<string, string>
        {
            { "GAME_SERVER_GUIDE", "over" }, { "GAME_SERVER_MATCH_WAIT", "1" }, { "GAME_SERVER_RES_RATE", res },
            { "GAME_SERVER_FLAG_RATE", flag }, { "GAME_SERVER_MATCH_HOLD", hold }, { "GAME_SERVER_LEVEL", level },
        };

        /// <summary>A new player with the formation loaded taps PVP and is in the match once the
        /// countdown is over.</summary>
        static void InMatch(Player p, string user)
        {
            NewPlayer(p, user);
            p.WaitFor("FormationUseBtn/Text: text " + Tr("Login_16"));
            p.Do("click PVPBtn");
            p.WaitFor("MainUiWindow", "RemainingTime: text 05:");
        }

        static string Resources(int n) => "SourceNumText: text <color=#FFFFFF>" + n + "</color>";

        /// <summary>Lets game time pass until the screen passes the check.</summary>
        static void Until(Player p, System.Func<List<string>, bool> check)
        {
            for (int i = 0; i < 100 && !check(p.Show()); i++)
            {
                p.Do("wait 0.2");
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(check(p.Show()), string.Join("\n", p.Show()));
        }

        /// <summary>The path of the first soldier of the other side on the field.</summary>
        static string Enemy(Player p, int nth = 1)
        {
            var bars = p.Show().Where(l => l.Contains("FlagGameManager/Soldier/HPSlider/Background")).ToList();
            return "Soldier#" + (1 + bars.Select((l, i) => l.Contains("Other_HP_BG") ? i : -1).Where(i => i >= 0).ElementAt(nth - 1));
        }

        [Fact]
        public void A_match_against_the_AI_is_won_by_holding_the_flag_and_its_rewards_show_at_home()
        {
            using var server = Server.Start(Match("100", "25", "3"));
            using var p = Player.Start(server);
            NewPlayer(p, "ann@example.com");
            p.WaitFor("FormationUseBtn/Text: text " + Tr("Login_16"));
            p.Do("click PVPBtn");
            p.WaitFor("MatchingWindow", "Text: text " + Tr("Matching_0"));
            p.WaitFor("MainUiWindow", "EnemyName: text AI");
            p.WaitFor(Resources(100));
            p.Do("click UpGradeBtn");
            p.WaitFor("GradeText: text LV: 2");
            p.WaitFor(Resources(200));
            foreach (string soldier in new[] { "15001", "13001", "12001", "10001", "14001" }) p.Do("click Content/" + soldier);
            Until(p, screen => Count(screen, "FlagGameManager/Soldier/HPSlider/Background: image Self_HP_BG") == 5);
            p.WaitFor("Field/Flag: texture qizi_green");
            p.WaitFor(60, "FlagGameManager/Flag/m_TextMesh: text 100/100");
            p.WaitFor(60, "ClearingWindow", "NumText: text +30");
            var result = p.Show();
            Assert.Contains(result, l => l.EndsWith("ClearingWindow/m_uiRoot/expNumText: text +100"));
            Assert.Contains(result, l => l.EndsWith("ClearingItem(Clone)/Num: text 100"));
            Assert.Contains(result, l => l.EndsWith("ClearingItem(Clone)/Icon: image Item103001"));
            p.Do("click ClearingWindow/CloseBtn");
            p.WaitFor("HomeWindow", "winning_Text: text " + string.Format(Tr("Home_4"), 1));
            var home = p.Show();
            Assert.Contains(home, l => l.EndsWith("danNumText: text 30"));
            Assert.DoesNotContain(home, l => l.Contains("MainUiWindow") || l.Contains("FlagGameManager"));
            p.WaitFor("HomeWindow", "LevelNumText: text 2");
        }

        [Fact]
        public void Without_resources_nothing_is_deployed_or_upgraded_and_a_surrender_loses()
        {
            using var server = Server.Start(Match("0"));
            using var p = Player.Start(server);
            InMatch(p, "bob@example.com");
            p.Do("click Content/10001");
            p.Do("click UpGradeBtn");
            p.Do("wait 2");
            var screen = p.Show();
            Assert.Contains(screen, l => l.Contains(Resources(0)));
            Assert.Contains(screen, l => l.EndsWith("GradeText: text LV: 1"));
            Assert.DoesNotContain(screen, l => l.Contains("Self_HP_BG"));
            p.Do("click SurrenderBtn");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_11"));
            p.Do("click SureBtn");
            p.WaitFor("ClearingWindow", "NumText: text -0");
            Assert.Contains(p.Show(), l => l.EndsWith("ClearingWindow/m_uiRoot/expNumText: text +20"));
        }

        [Fact]
        public void An_area_skill_is_picked_on_the_ground_by_a_tap_or_a_drag_and_the_next_one_on_an_enemy()
        {
            using var server = Server.Start(Match("100", level: "4"));
            using var p = Player.Start(server);
            InMatch(p, "cid@example.com");
            p.WaitFor(20, "Other_HP_BG");
            // The second slot deals its skills in the table's order: capture, charm, stink egg, roll away.
            p.Do("wait 5.1");
            p.Do("click RandomSkillItems1");
            p.Do("tap " + Enemy(p));
            p.WaitFor("BuffContent/Original(Clone)/NameText: text " + Tr("Skill_13001"));
            p.WaitFor("RandomSkillItems1/Name: text " + Tr("Skill_14001"));
            p.Do("wait 5.1");
            p.Do("drag RandomSkillItems1 Soldier#1");
            p.WaitFor("RandomSkillItems1/Name: text " + Tr("Skill_17001"));
            p.Do("wait 5.1");
            p.Do("click RandomSkillItems1");
            p.Do("tap Soldier#1");
            p.WaitFor("RandomSkillItems1/Name: text " + Tr("Skill_22001"));
            p.Do("wait 5.1");
            int soldiers = Count(p.Show(), "Soldier/HPSlider: slider");
            p.Do("click RandomSkillItems1");
            p.Do("tap " + Enemy(p));
            p.WaitFor("RandomSkillItems1/Name: text " + Tr("Skill_24001"));
            p.Do("wait 3.5");
            Assert.Equal(soldiers - 1, Count(p.Show(), "Soldier/HPSlider: slider"));
        }

        [Fact]
        public void A_tap_on_another_skill_puts_the_armed_one_down_an_area_takes_its_number_and_a_double_tap_casts_once()
        {
            using var server = Server.Start(Match("100"));
            using var p = Player.Start(server);
            InMatch(p, "gus@example.com");
            // The AI sends a soldier in every 15 s once its side has resources, as the player's has;
            // they stand at the flag.
            p.WaitFor(Resources(100));
            p.Do("wait 38");
            Assert.True(Count(p.Show(), "Other_HP_BG") >= 2);
            // The capture (one enemy) is armed, put down by a tap on the self-destruct, armed again
            // and cast on the flag, where both enemies stand.
            p.Do("click RandomSkillItems1");
            p.Do("click RandomSkillItems0");
            p.Do("click RandomSkillItems1");
            p.Do("tap FlagGameManager/Flag");
            p.WaitFor("BuffContent/Original(Clone)/NameText: text " + Tr("Skill_13001"));
            p.Do("wait 1");
            Assert.Equal(1, Count(p.Show(), "NameText: text " + Tr("Skill_13001")));
            // A double tap on the bomb: the server hears the upgrade tapped next after both taps' casts.
            p.Do("click RandomSkillItems2");
            p.Do("click RandomSkillItems2");
            p.Do("click UpGradeBtn");
            Game.Until(p, () => { lock (server.Log) return server.Log.Any(l => l.Contains("10075")); });
            lock (server.Log) Assert.Single(server.Log, l => l.Contains("\"skillid\":\"16001\""));
        }

        [Fact]
        public void The_flag_goes_to_the_side_whose_units_alone_hold_it()
        {
            using var server = Server.Start(Match("100", "5", "60"));
            using var p = Player.Start(server);
            InMatch(p, "dee@example.com");
            p.WaitFor(30, "Field/Flag: texture qizi_red");
            p.WaitFor("FlagGameManager/Flag/m_TextMesh: text 20/100");
            // The player's side is sent in until its units alone stand at the flag.
            for (int i = 0; i < 20 && !p.Show().Any(l => l.EndsWith("Field/Flag: texture qizi_green")); i++)
            {
                foreach (string soldier in new[] { "15001", "13001", "12001", "10001" }) p.Do("click Content/" + soldier);
                p.Do("wait 2");
                System.Threading.Thread.Sleep(300);
            }
            p.WaitFor(60, "FlagGameManager/Flag/m_TextMesh: text 20/100");
            Assert.Contains(p.Show(), l => l.EndsWith("Field/Flag: texture qizi_green"));
        }

        [Fact]
        public void Two_players_matching_at_once_meet_each_other_and_a_cancel_leaves_the_queue()
        {
            using var server = Server.Start(new Dictionary<string, string> { { "GAME_SERVER_GUIDE", "over" }, { "GAME_SERVER_MATCH_WAIT", "60" } });
            using var p = Player.Start(server);
            using var q = Player.Start(server);
            NewPlayer(p, "eve@example.com");
            NewPlayer(q, "fay@example.com");
            foreach (Player each in new[] { p, q }) each.WaitFor("FormationUseBtn/Text: text " + Tr("Login_16"));
            p.Do("click PVPBtn");
            p.WaitFor("MatchingWindow");
            p.Do("click MatchingWindow/CloseBtn");
            Until(p, screen => Count(screen, "MatchingWindow") == 0);
            p.Do("click PVPBtn");
            p.WaitFor("MatchingWindow");
            q.Do("click PVPBtn");
            // Both run frames while the match scene loads.
            for (int i = 0; i < 30 && !p.Show().Any(l => l.Contains("EnemyName")); i++)
            {
                p.Do("wait 0.1");
                q.Do("wait 0.1");
                System.Threading.Thread.Sleep(50);
            }
            p.WaitFor("EnemyName: text fay@example.com");
            q.WaitFor("EnemyName: text eve@example.com");
        }
    }
}
