// The tutorial. A new account (the server's default guide state, one) is led through its
// formation and its first matches state by state, and resumes where it stood after logging in again.
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static GameTests.Game;

namespace GameTests
{
    public class TutorialTests
    {
        /// <summary>The default guide state; short waits, fast resources and a quick flag.</summary>
        static readonly Dictionary<string, string> Settings = new Dictionary<string, string>
        {
            { "GAME_SERVER_MATCH_WAIT", "1" }, { "GAME_SERVER_RES_RATE", "50" }, { "GAME_SERVER_FLAG_RATE", "10" }, { "GAME_SERVER_MATCH_HOLD", "3" },
        };

        static readonly string[] Soldiers = { "10001", "12001", "13001", "14001", "15001" };

        /// <summary>Waits for the guide to say the line of that key.</summary>
        static void Says(Player p, string key, double seconds = 20) => p.WaitFor(seconds, "GuideWindow/m_uiRoot/Character/Talk: text " + Tr(key));

        /// <summary>A tap on a UI object, then the moment a player gives the screen to settle (a tab's
        /// slide, a window's opening) before the guide's next step is there.</summary>
        static void Click(Player p, string path)
        {
            p.Do("click " + path);
            p.Do("wait 0.5");
        }

        /// <summary>Lets game time pass until the match's resources (the server's, growing in real
        /// time, the same on both sides) reach n.</summary>
        static void Resources(Player p, int n) => Until(p, "SourceNumText: text <color=#FFFFFF>", '<', n);

        /// <summary>Lets game time pass until the other side's flag progress (red) reaches n.</summary>
        static void RedFlag(Player p, int n)
        {
            p.WaitFor(30, "Field/Flag: texture qizi_red");
            Until(p, "FlagGameManager/Flag/m_TextMesh: text ", '/', n);
        }

        /// <summary>Lets game time pass until the number after <paramref name="prefix"/> on a shown line reaches n.</summary>
        static void Until(Player p, string prefix, char end, int n)
        {
            for (int i = 0; i < 200; i++)
            {
                string line = p.Show().FirstOrDefault(l => l.Contains(prefix));
                if (line != null && int.Parse(line.Substring(line.IndexOf(prefix) + prefix.Length).Split(end)[0]) >= n) return;
                p.Do("wait 0.2");
                System.Threading.Thread.Sleep(50);
            }
            Assert.Fail("no " + prefix + n);
        }

        /// <summary>A touch anywhere on the field, which moves the match's guide past a talk step.</summary>
        static void TapOn(Player p) => p.Do("tap FlagGameManager/Flag");

        /// <summary>Guide state one: the welcome, the PVP button without a formation, the five soldiers
        /// the guide points at, saved and used, then home, where it points at PVP (state two).</summary>
        static void Formation(Player p)
        {
            Says(p, "Guide_15");
            Says(p, "Guide_1");
            Click(p, "PVPBtn");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_13"));
            Says(p, "Guide_2");
            Click(p, "SureBtn");
            for (int i = 0; i < Soldiers.Length; i++)
            {
                Click(p, "FormationSoldierGroups" + i);
                if (i < 2) Says(p, i == 0 ? "Guide_3" : "Guide_6");
                p.WaitFor("ChooseFormationWindow/m_uiRoot/Content/" + Soldiers[i] + "/SoldierName");
                Click(p, "ChooseFormationWindow/" + Soldiers[i] + "/SoldierInfo");
                p.WaitFor("FormationTipsWindow", "SoldierName: text " + Tr("Soldier_" + Soldiers[i]));
                if (i == 0) Says(p, "Guide_4");
                Click(p, "SoldierBattleBtn");
                p.WaitFor("FormationSoldierGroups" + i + "/Name: text " + Tr("Soldier_" + Soldiers[i]));
            }
            Says(p, "Guide_7");
            Click(p, "FormationSaveBtn");
            Says(p, "Guide_8");
            Click(p, "FormationUseBtn");
            Says(p, "Guide_9");
            Click(p, "MainToggle");
            Says(p, "Guide_10");
        }

        /// <summary>Guide state two, the first match: the flag, a soldier sent, the next one, the
        /// resources upgraded; the win moves the tutorial to state three.</summary>
        static void FirstMatch(Player p)
        {
            Click(p, "PVPBtn");
            Says(p, "Guide_30", 30);
            Resources(p, 50);
            TapOn(p);
            Says(p, "Guide_16");
            TapOn(p);
            Click(p, "Content/10001");
            Says(p, "Guide_19");
            TapOn(p);
            Click(p, "Content/12001");
            Says(p, "Guide_22");
            TapOn(p);
            Says(p, "Guide_28");
            Resources(p, 100);
            Click(p, "UpGradeBtn");
            Says(p, "Guide_25");
            p.WaitFor(60, "ClearingWindow", "NumText: text +30");
            Click(p, "ClearingWindow/CloseBtn");
            p.WaitFor("HomeWindow", "winning_Text: text " + string.Format(Tr("Home_4"), 1));
        }

        [Fact]
        public void A_new_account_is_led_through_its_formation_and_first_matches_to_the_end_of_the_tutorial()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "ann@example.com");
            Formation(p);
            FirstMatch(p);
            // State three has no guide until a level-up's unlocks are closed; the next match is
            // state four's, where the guide's enemies come and each dealt skill is cast in turn.
            Assert.DoesNotContain(p.Show(), l => l.Contains("GuideWindow/m_uiRoot/Character/Talk"));
            Click(p, "PVPBtn");
            Says(p, "Guide_29", 30);
            Resources(p, 50);
            TapOn(p);
            Says(p, "Guide_17");
            p.WaitFor("Other_HP_BG");
            Says(p, "Guide_18");
            Click(p, "RandomSkillItems0");
            Says(p, "Guide_20");
            TapOn(p);
            Says(p, "Guide_21");
            Click(p, "RandomSkillItems1");
            p.Do("tap " + Enemy(p));
            Says(p, "Guide_24");
            Click(p, "RandomSkillItems2");
            Says(p, "Guide_26");
            for (int i = 0; i < 20 && !p.Show().Any(l => l.Contains("ClearingWindow")); i++)
            {
                foreach (string soldier in Soldiers) p.Do("click Content/" + soldier);
                p.Do("wait 2");
                System.Threading.Thread.Sleep(300);
            }
            p.WaitFor(60, "ClearingWindow", "NumText: text +30");
            // The win brings level 2 with its unlocks, and state five: upgrading a skill.
            Click(p, "ClearingWindow/CloseBtn");
            p.WaitFor("UnlockWindow", "soldierName: text " + Tr("Soldier_16001"));
            Click(p, "UnlockWindow/CloseBtn");
            Click(p, "SkillToggle");
            Says(p, "Guide_13");
            Click(p, "SkillBtn");
            p.WaitFor("SkillContent", "skillName: text " + Tr("Skill_11001"));
            Click(p, "SkillItem(Clone)#1/clickBtn");
            p.WaitFor("UpgradeSoldierSkillWindow", "SkillName: text " + Tr("Skill_11001"));
            Click(p, "UpgradeBtn");
            Says(p, "Guide_14");
            Click(p, "UpgradeSoldierSkillWindow/CloseBtn");
            // States six and seven: the other side takes the flag, the guide points at the
            // interference and then at the god hand; the tutorial is over.
            Click(p, "PVPBtn");
            RedFlag(p, 20);
            Click(p, "FixedSkillItems1");
            RedFlag(p, 30);
            p.Show("GuideWindow");
            Click(p, "FixedSkillItems0");
            // The server keeps stage 100 and its answer closes the guide.
            Assert.Throws<System.InvalidOperationException>(() => p.Show("GuideWindow"));
        }

        /// <summary>The path of the first soldier of the other side on the field.</summary>
        static string Enemy(Player p)
        {
            var bars = p.Show().Where(l => l.Contains("FlagGameManager/Soldier/HPSlider/Background")).ToList();
            return "Soldier#" + (1 + bars.FindIndex(l => l.Contains("Other_HP_BG")));
        }

        [Fact]
        public void A_player_who_leaves_resumes_the_tutorial_where_it_stood()
        {
            using var server = Server.Start(Settings);
            string prefs;
            using (var p = Player.Start(server))
            {
                NewPlayer(p, "bob@example.com");
                Formation(p);
                prefs = p.PrefsDir;
            }
            using (var p = Player.Start(server, prefs))
            {
                p.WaitFor("HomeWindow", "UserName: text bob@example.com");
                Says(p, "Guide_10");
                FirstMatch(p);
            }
            // In state three the guide at login leads to a soldier's upgrade, then back to PVP.
            using (var p = Player.Start(server, prefs))
            {
                Says(p, "Guide_11");
                Click(p, "SkillToggle");
                Says(p, "Guide_12");
                p.WaitFor("SkillContent", "soldierName: text " + Tr("Soldier_10001"));
                Click(p, "SkillItem(Clone)#1/clickBtn");
                p.WaitFor("UpgradeSoldierSkillWindow", "CurSoldierLvText: text LV 1");
                Click(p, "UpgradeBtn");
                p.WaitFor("CurSoldierLvText: text LV 2");
                Click(p, "UpgradeSoldierSkillWindow/CloseBtn");
                Click(p, "MainToggle");
                Click(p, "PVPBtn");
                Says(p, "Guide_29", 30);
                Resources(p, 50);
                TapOn(p);
                p.WaitFor("Other_HP_BG");
                p.Do("wait 1");
                var field = p.Show("FlagGameManager");
                Assert.Equal(3, field.Count(l => l.Contains("Other_HP_BG")));
                Assert.Equal(3, field.Count(l => l.EndsWith("HPSlider/Group: text 1")));
            }
        }
    }
}
