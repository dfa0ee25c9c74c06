// Mail, sign-in, daily tasks, achievements.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using static GameTests.Game;

namespace GameTests
{
    /// <summary>
    /// Each test starts its own server and fresh game clients with using declarations, which are
    /// disposed when the test ends. The clients are driven by text commands through Do and checked
    /// against the screen lines Show returns, in the "path: text value" or "path: image name" form
    /// the assertions match on.
    /// </summary>
    public class RewardTests
    {
        /// <summary>
        /// Server settings for most tests here; a test that needs more settings builds its own
        /// dictionary and repeats this entry.
        /// </summary>
        static readonly Dictionary<string, string> Settings = new Dictionary<string, string> { { "GAME_SERVER_GUIDE", "over" } };

        /// <summary>Opens the mail; the list the window asks for as it opens (10091) comes back and builds
        /// the rows again.</summary>
        internal static void OpenMail(Player p)
        {
            p.Do("click MailBtn");
            // Seeing the first row's name shows only that the list has arrived once. The sleep and
            // the game-side wait that follow give the rebuild time to finish before a caller reads
            // rows.
            p.WaitFor("MailWindow/m_uiRoot/Content/1/Name: text 欢迎来到战场");
            Thread.Sleep(500);
            p.Do("wait 0.2");
        }

        [Fact]
        public void Mail_lists_the_new_mails_reads_one_and_deletes_what_is_read()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "mia@example.com");
            // A new account starts with two unread mails: row 1 is 欢迎来到战场 and row 2 is 新手指南.
            p.WaitFor("MailBtn/DianBG/MailNum: text 2");
            OpenMail(p);
            p.WaitFor("Content/2/Name: text 新手指南");
            // Both rows are clicked, yet the badge falls only from 2 to 1, and CloseAllBtn later
            // removes row 2 alone. Row 1 stays in the list with a Mail_ON icon.
            p.Do("click MailWindow/Content/1");
            p.Do("click MailWindow/Content/2");
            p.WaitFor("MailInfoBody/MailContent: text 把士兵拖上战场");
            p.WaitFor("MailBtn/DianBG/MailNum: text 1");
            Assert.Contains(p.Show("MailWindow"), l => l.EndsWith("Content/2/Icon: image Mail_ON"));
            p.Do("click CloseMailInfoBodyBtn");
            // CloseAllBtn deletes the read mail. Until then polls until no line under row 2 is
            // left, rather than checking once.
            p.Do("click CloseAllBtn");
            p.Do("wait 0.5");
            Until(p, () => !p.Show("MailWindow").Any(l => l.Contains("Content/2/")));
            Assert.Contains(p.Show("MailWindow"), l => l.EndsWith("Content/1/Icon: image Mail_ON"));
            p.Do("click MailWindow/CloseBtn");
            // Reopening asks the server for the list again. Row 2 missing here shows the deletion
            // was kept by the server and not only dropped from the open window.
            OpenMail(p);
            Assert.DoesNotContain(p.Show("MailWindow"), l => l.Contains("Content/2/"));
        }

        /// <summary>
        /// The test runs once per button, and each run expects the same outcome from the mail on
        /// row 1. That outcome is a reward window counting 200, coins at 700, diamonds at 70, the
        /// row removed and the badge down from 2 to 1.
        /// </summary>
        [Theory]
        [InlineData("GetMailBtn")]
        [InlineData("GetAllBtn")]
        public void A_mail_attachment_is_claimed_alone_or_with_all(string button)
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "ned@example.com");
            OpenMail(p);
            p.Do("click MailWindow/Content/1");
            p.WaitFor("MailInfoBody/ItemContent/101002/Num: text 200");
            p.Do("click " + button);
            p.WaitFor("GetBoxItemWindow", "CountLabel: text 200");
            // A new account shows 50 diamonds (see Claiming_an_unfinished_task_pays_nothing), so
            // 70 means the claim paid 20.
            p.WaitFor("CoinText: text 700");
            p.WaitFor("DiamondText: text 70");
            Assert.DoesNotContain(p.Show("MailWindow"), l => l.Contains("Content/1/"));
            p.WaitFor("MailBtn/DianBG/MailNum: text 1");
            p.Do("click GetBoxItemWindow/CloseBtn");
            p.Do("click MailWindow/CloseBtn");
            // The mail is opened by its button instead of OpenMail, because OpenMail waits for row
            // 1's name, which the claim removed. Row 2 is waited on instead.
            p.Do("click MailBtn");
            p.WaitFor("MailWindow/m_uiRoot/Content/2/Name: text 新手指南");
            p.Do("wait 0.5");
            Assert.DoesNotContain(p.Show("MailWindow"), l => l.Contains("Content/1/"));
        }

        [Fact]
        public void Signing_in_pays_the_day_reward_and_clears_the_dot()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "oli@example.com");
            // The home sign-in dot shows for a new account until the day is signed.
            Assert.True(Shown(p, "HomeWindow/DotImg"));
            p.Do("click CheckBtn");
            p.WaitFor("SigninItem(Clone)/dayText: text 第1天");
            p.Do("click SignInWindow/SigninItem(Clone)#1");
            // Signing day 1 brings coins to 610, and the home dot is then polled until it is
            // hidden.
            p.WaitFor("CoinText: text 610");
            Until(p, () => !Shown(p, "HomeWindow/DotImg"));
        }

        [Fact]
        public void Signing_twice_on_one_day_pays_once()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "pam@example.com");
            p.Do("click CheckBtn");
            p.WaitFor("SigninItem(Clone)/dayText: text 第1天");
            p.Do("click SignInWindow/SigninItem(Clone)#1");
            p.WaitFor("CoinText: text 610");
            // Clicking day 1 again and clicking day 2 on the same day must pay nothing. The
            // two-second wait gives any reward time to arrive before the second client checks.
            p.Do("click SignInWindow/SigninItem(Clone)#1");
            p.Do("click SignInWindow/SigninItem(Clone)#2");
            p.Do("wait 2");
            // A second client on the same prefs directory signs into the same account, so what it
            // shows comes back from the server, not from the first client's screen.
            using var again = Player.Start(server, p.PrefsDir);
            again.WaitFor("HomeWindow", "UserName: text pam@example.com");
            again.Do("click CheckBtn");
            // SignIn_2 filled with 1 is expected, one day signed so far. Clicking day 2 here again
            // must leave coins at 610 and the dot hidden.
            again.WaitFor("SignInDayText: text " + string.Format(Tr("SignIn_2"), 1));
            again.Do("click SignInWindow/SigninItem(Clone)#2");
            again.Do("wait 2");
            Assert.Contains(again.Show(), l => l.EndsWith("CoinText: text 610"));
            Assert.False(Shown(again, "HomeWindow/DotImg"));
        }

        [Fact]
        public void The_cumulative_reward_opens_with_the_thirtieth_day()
        {
            // GAME_SERVER_SIGNIN is set to 29 for this server only. With it the day-30 item can be
            // signed, and signing it turns the cumulative icon from LIHE02 to LIHE022.
            using var server = Server.Start(new Dictionary<string, string> { { "GAME_SERVER_GUIDE", "over" }, { "GAME_SERVER_SIGNIN", "29" } });
            using var p = Player.Start(server);
            NewPlayer(p, "quin@example.com");
            p.Do("click CheckBtn");
            p.WaitFor("SignInWindow/m_uiRoot/Icon: image LIHE02");
            p.Do("click SignInWindow/SigninItem(Clone)#30");
            p.WaitFor("SignInWindow/m_uiRoot/Icon: image LIHE022");
            p.Do("click CumulativeSignIn");
            // The box timer must be seen at 59 and then at 29, which shows it counts down rather
            // than standing still.
            p.WaitFor("BoxContent/BoxItem(Clone)/TimeText: text 59");
            p.WaitFor("BoxContent/BoxItem(Clone)/TimeText: text 29");
        }

        [Fact]
        public void Daily_tasks_list_the_day_and_claim_all_that_is_done()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "rae@example.com");
            p.Do("click DailyTaskBtn");
            // The window is ready once the DailyTask_11005 row shows. The rows are then read once
            // and checked for a task at (0/3) and for the DailyTasksItem_0 label.
            p.WaitFor("DailyTasksWindow", "taskDes: text " + Tr("DailyTask_11005"));
            var rows = p.Show("DailyTasksWindow");
            Assert.Contains(rows, l => l.EndsWith("DailyTaskItem(Clone)/taskProgress: text (0/3)"));
            Assert.Contains(rows, l => l.EndsWith("DailyTaskItem(Clone)/text: text " + Tr("DailyTasksItem_0")));
            // AllGetBtn claims only what is done. That gives one trophy of four on both the task
            // window and the home screen, diamonds from 50 to 55, and the claimed DailyTask_11005
            // row gone.
            p.Do("click AllGetBtn");
            p.WaitFor("DailyTasksWindow/m_uiRoot/DailyTaskTrophyNumText: text 1/4");
            p.WaitFor("HomeWindow/m_uiRoot/DailyTaskTrophyNumText: text 1/4");
            p.WaitFor("DiamondText: text 55");
            Assert.DoesNotContain(p.Show("DailyTasksWindow"), l => l.Contains(Tr("DailyTask_11005")));
        }

        [Fact]
        public void Claiming_an_unfinished_task_pays_nothing()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "sam@example.com");
            p.Do("click DailyTaskBtn");
            p.WaitFor("DailyTasksWindow", "taskDes: text " + Tr("DailyTask_11005"));
            // Row #2 is unfinished. Its GetBtn closes the task window and pays nothing, so
            // trophies stay 0/4 and diamonds stay 50.
            p.Do("click DailyTasksWindow/DailyTaskItem(Clone)#2/GetBtn");
            p.Do("wait 1");
            Assert.False(Shown(p, "DailyTasksWindow"));
            Assert.Contains(p.Show(), l => l.EndsWith("HomeWindow/m_uiRoot/DailyTaskTrophyNumText: text 0/4"));
            Assert.Contains(p.Show(), l => l.EndsWith("DiamondText: text 50"));
            p.Do("click DailyTaskBtn");
            p.WaitFor("DailyTasksWindow", "taskDes: text " + Tr("DailyTask_11005"));
            // Row #1 is the finished task and pays 5 diamonds, taking them from 50 to 55 as in the
            // daily-task test above.
            p.Do("click DailyTasksWindow/DailyTaskItem(Clone)#1/GetBtn");
            p.WaitFor("DiamondText: text 55");
        }

        /// <summary>The game started again on a saved account, then a match against the AI: rounds of the
        /// formation's five soldiers sent (95 resources, each soldier's cooldown 3 seconds), then won by
        /// the flag or surrendered; back home.</summary>
        static Player PlayMatch(Server server, string prefs, int rounds, bool win)
        {
            // Started on an existing prefs directory, the client reaches home without a login
            // step. The formation button's Login_16 label marks the home screen as ready.
            var p = Player.Start(server, prefs);
            p.WaitFor("FormationUseBtn/Text: text " + Tr("Login_16"));
            p.Do("click PVPBtn");
            // The match timer showing a value that starts with 05: marks the match as begun.
            p.WaitFor("MainUiWindow", "RemainingTime: text 05:");
            for (int i = 0; i < rounds; i++)
            {
                if (i > 0) p.Do("wait 3.1");
                // Resources must read 100 before the five soldiers are sent.
                p.WaitFor("SourceNumText: text <color=#FFFFFF>100</color>");
                // Soldiers on the field are counted by their Self_HP_BG lines, so each round must
                // add exactly five.
                int before = Count(p.Show(), "Self_HP_BG");
                foreach (string soldier in new[] { "15001", "13001", "12001", "10001", "14001" }) p.Do("click Content/" + soldier);
                // Game time runs on only once the server has answered them: a soldier's cooldown starts with its answer.
                Until(p, () => Count(p.Show(), "Self_HP_BG") == before + 5);
            }
            if (!win)
            {
                p.Do("click SurrenderBtn");
                p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_11"));
                p.Do("click SureBtn");
            }
            // Waits up to 60 for the clearing window, whose number starts with + after a win and -
            // after a surrender.
            p.WaitFor(60, "ClearingWindow", "NumText: text " + (win ? "+" : "-"));
            p.Do("click ClearingWindow/CloseBtn");
            p.WaitFor("HomeWindow", "PVPText");
            return p;
        }

        [Fact]
        public void Matches_count_for_the_tasks_and_the_activity_box_and_reach_an_achievement()
        {
            // Extra server settings for this test only, added on top of the guide setting the
            // other tests use.
            using var server = Server.Start(new Dictionary<string, string>
            {
                { "GAME_SERVER_GUIDE", "over" }, { "GAME_SERVER_MATCH_WAIT", "1" }, { "GAME_SERVER_RES_RATE", "1000" },
                { "GAME_SERVER_FLAG_RATE", "25" }, { "GAME_SERVER_MATCH_HOLD", "3" },
            });
            string prefs;
            // The first client only registers and is disposed. Its prefs directory lets each
            // PlayMatch start a fresh client on the same account.
            using (var first = Player.Start(server))
            {
                NewPlayer(first, "uma@example.com");
                prefs = first.PrefsDir;
            }
            // 55 soldiers in three matches, the last won; the game is started again for each.
            PlayMatch(server, prefs, 5, false).Dispose();
            PlayMatch(server, prefs, 5, false).Dispose();
            // The last match, one round and won, is kept open for the checks below; the first two
            // clients are disposed right after their matches.
            using var p = PlayMatch(server, prefs, 1, true);
            // Back home after the win, the first achievement's icon must turn to Achieve2_1 before
            // it is claimed for 200.
            p.WaitFor("HomeWindow/achievements1/icon: image Achieve2_1");
            // A reached tier is claimable once the client's clock of the server passes when it was reached.
            Thread.Sleep(500);
            p.Do("click HomeWindow/achievements1");
            p.WaitFor("GetBoxItemWindow", "CountLabel: text 200");
            p.Do("click GetBoxItemWindow/CloseBtn");
            p.Do("click DailyTaskBtn");
            // The DailyTask_11003 row, filled with 20, shows (0/5). Claiming all done tasks brings
            // trophies to 4/4, and the box button then opens to LIHE022 on both windows.
            p.WaitFor("DailyTasksWindow", "taskDes: text " + string.Format(Tr("DailyTask_11003"), 20));
            Assert.Contains(p.Show("DailyTasksWindow"), l => l.EndsWith("taskProgress: text (0/5)"));
            p.Do("click AllGetBtn");
            p.WaitFor("DailyTasksWindow/m_uiRoot/DailyTaskTrophyNumText: text 4/4");
            p.Do("click DailyTaskBoxBtn");
            p.WaitFor("DailyTaskBoxBtn: image LIHE022");
            p.WaitFor("HomeWindow/m_uiRoot/BoxImg: image LIHE022");
            p.Do("click MyStandingsBtn");
            p.WaitFor("StandingsItem(Clone)/IsWin_text");
            // The first standings row's IsWin_text must contain 胜利.
            Assert.Contains("胜利", p.Show("MyStandingsWindow").First(l => l.Contains("IsWin_text")));
        }

        [Fact]
        public void Achievements_not_reached_show_what_earns_them()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "tia@example.com");
            // The achievements come after the home screen (10170): tapped before, an achievement does nothing.
            Until(p, () => { p.Do("click HomeWindow/achievements0"); return Shown(p, "MessageHintWindow"); });
            // The title joins Achieve_1 and MessageHint_0 with no separator, and the body carries
            // AchieveDes_1.
            p.WaitFor("MessageHintWindow", "Title: text " + Tr("Achieve_1") + Tr("MessageHint_0"));
            Assert.Contains(p.Show("MessageHintWindow"), l => l.EndsWith("ContentText: text " + Tr("AchieveDes_1")));
        }
    }
}
