// Ranking, standings, dan and season, settings and leaving.
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static GameTests.Game;

namespace GameTests
{
    /// <summary>
    /// Like the other test classes, each test starts one server and fresh clients and checks them
    /// through Show's screen lines.
    /// </summary>
    public class SeasonSettingsTests
    {
        static readonly Dictionary<string, string> Settings = new Dictionary<string, string> { { "GAME_SERVER_GUIDE", "over" } };

        /// <summary>
        /// Returns, in screen order, the values of every matching field line under the ranking
        /// content. For "…/rankText: text 3" it finds ": text ", which is 7 characters, and keeps
        /// "3".
        /// </summary>
        static List<string> Rows(Player p, string field) =>
            p.Show("RankingWindow/Content").Where(l => l.Contains("/" + field + ": text ")).Select(l => l.Substring(l.IndexOf(": text ") + 7)).ToList();

        [Fact]
        public void Ranking_lists_the_players_pages_on_scrolling_and_asks_a_row_to_be_a_friend()
        {
            using var server = Server.Start(Settings);
            using var b = Player.Start(server);
            NewPlayer(b, "b@example.com");
            using var a = Player.Start(server);
            Register(a, "r1@example.com", "abc12345");
            foreach (string user in Enumerable.Range(2, 19).Select(i => $"r{i}@example.com").Append("a@example.com"))
            {
                // Each further account reuses the registration form with only the user name typed
                // again. The MessageBox_2 confirmation is dismissed before the next one.
                a.Do("click RegisterBtn");
                a.Do("type RegisterUser " + user);
                a.Do("click confirmBtn");
                a.WaitFor("MessageBoxWindow", Tr("MessageBox_2"));
                a.Do("click SureBtn");
            }
            Login(a, "a@example.com", "abc12345");
            a.WaitFor("HomeWindow", "UserName: text a@example.com");
            a.Do("click RankBtn");
            a.WaitFor("RankingWindow", "Title: text " + Tr("Ranking_0"));
            // The first page holds ranks 1 to 20 with b on top; rows 21 and 22 come only after
            // scrolling.
            Assert.Equal(Enumerable.Range(1, 20).Select(n => n.ToString()), Rows(a, "rankText"));
            Assert.Equal("b@example.com", Rows(a, "nameText")[0]);
            Assert.Contains(a.Show("selfRankInfo"), l => l.EndsWith("rankText: text 22"));
            // These two scroll positions make the window ask for the next page, and a's own row
            // appearing shows that page arrived.
            a.Do("scroll ScrollView 0");
            a.Do("scroll ScrollView 0.0005");
            a.WaitFor("RankItem(Clone)/nameText: text a@example.com");
            Assert.DoesNotContain(a.Show(), l => l.Contains("AddFriendText"));
            // Only a clicked row shows the add-friend tip. Clicking row 1, which is b, shows
            // Ranking_1, and sending the request hides it again.
            a.Do("click RankItem(Clone)#1");
            Assert.Contains(a.Show(), l => l.Contains("RankTips") && l.EndsWith("AddFriendText: text " + Tr("Ranking_1")));
            a.Do("click AddFriendBtn");
            Assert.DoesNotContain(a.Show(), l => l.Contains("AddFriendText"));
            b.WaitFor("AddFriendItem", "a@example.com");
            // The server takes a's requests in order: once b has the last one, every page a asked for was sent.
            a.Do("wait 0.2");
            Assert.Equal(Enumerable.Range(1, 22).Select(n => n.ToString()), Rows(a, "rankText"));
        }

        [Fact]
        public void Standings_show_the_records_the_server_holds()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "sam@example.com");
            // A new account has no records, so the window shows the MyStandings_1 hint and no
            // standings rows.
            p.Do("click MyStandingsBtn");
            p.WaitFor("MyStandingsWindow", "Title: text " + Tr("MyStandings_0"));
            Assert.Contains(p.Show(), l => l.EndsWith("TishiText: text " + Tr("MyStandings_1")));
            Assert.DoesNotContain(p.Show(), l => l.Contains("StandingsItem(Clone)"));
        }

        [Fact]
        public void The_ladder_pages_through_the_dans_and_the_season_shows_its_wins()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "dan@example.com");
            // A new account starts on the RankStage_1 dan, and the ladder window opens on that
            // page.
            p.WaitFor("HomeWindow", "danText: text " + Tr("RankStage_1"));
            p.Do("click danParticularsBtn");
            p.WaitFor("RadderWindow", "DanText: text " + Tr("RankStage_1"));
            Assert.Contains(p.Show("AwardBG"), l => l.EndsWith("text x100"));
            // The ladder has three pages, RankStage_1 to RankStage_3, and the second shows 300
            // trophies. The test expects clicks past either end to throw.
            Assert.Throws<InvalidOperationException>(() => p.Do("click LeftBtn"));
            p.Do("click RightBtn");
            Assert.Contains(p.Show("RadderWindow"), l => l.EndsWith("TrophyNumText: text 300"));
            p.Do("click RightBtn");
            Assert.Contains(p.Show("RadderWindow"), l => l.EndsWith("DanText: text " + Tr("RankStage_3")));
            Assert.Throws<InvalidOperationException>(() => p.Do("click RightBtn"));
            p.Do("click LeftBtn");
            Assert.Contains(p.Show("RadderWindow"), l => l.EndsWith("DanText: text " + Tr("RankStage_2")));
            p.Do("click RadderWindow/CloseBtn");
            p.Do("click SeasonParticularsBtn");
            // With no wins the season shows (0/10), and Text3 is SeasonRewards_3 filled with the
            // same 10.
            p.WaitFor("SeasonRewardsWindow", "SeasonNumText: text (0/10)");
            Assert.Contains(p.Show(), l => l.EndsWith("Text3: text " + string.Format(Tr("SeasonRewards_3"), 10)));
        }

        [Fact]
        public void A_season_reward_is_refused_before_its_wins_are_reached()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, "eli@example.com");
            p.WaitFor("HomeWindow", "danText: text " + Tr("RankStage_1"));
            p.Do("click SeasonParticularsBtn");
            p.WaitFor("SeasonRewardsWindow", "SeasonNumText: text (0/10)");
            // Claiming at 0 of 10 wins gives the MessageBox_17 refusal. Once it is confirmed, the
            // box closes and the count stays at (0/10).
            p.Do("click GetBtn");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_17"));
            p.Do("click SureBtn");
            p.Do("wait 1");
            Assert.DoesNotContain(p.Show(), l => l.Contains("MessageBoxWindow"));
            Assert.Contains(p.Show(), l => l.EndsWith("SeasonNumText: text (0/10)"));
        }

        [Fact]
        public void Settings_keep_sound_music_and_language_and_the_game_can_be_left()
        {
            using var server = Server.Start(Settings);
            string prefs;
            // The first session changes settings, and the second, on the same prefs directory,
            // checks that they were kept.
            using (var p = Player.Start(server))
            {
                prefs = p.PrefsDir;
                NewPlayer(p, "set@example.com");
                p.Do("click SetBtn");
                p.WaitFor("SetWindow", "SoundIcon: image IconS1");
                // No BindTourist entry is shown to this registered account.
                Assert.DoesNotContain(p.Show("SetWindow"), l => l.Contains("BindTourist"));
                p.Do("click SoundBtn");
                p.Do("click MusicBtn");
                // Choosing imageS1 switches the text to English at once, both in the settings
                // window and on the home screen behind it.
                p.Do("click language/imageS1");
                var screen = p.Show();
                Assert.Contains(screen, l => l.EndsWith("SoundIcon: image IconS0"));
                Assert.Contains(screen, l => l.EndsWith("MusicIcon: image IconS0"));
                Assert.Contains(screen, l => l.EndsWith("SetWindow/m_uiRoot/Title: text Settings"));
                Assert.Contains(screen, l => l.EndsWith("HomeWindow/m_uiRoot/PVPText: text Battle"));
                // The privacy button's effect is checked in the lines Do returns, which must
                // include one starting "url http".
                Assert.Contains(p.Do("click PrivacyBtn"), l => l.StartsWith("url http"));
                p.Do("click ProducerBtn");
                p.Do("click ProducerCloseBtn");
                // The producer panel closes on the first click, so a second click on its close
                // button is expected to throw.
                Assert.Throws<InvalidOperationException>(() => p.Do("click ProducerCloseBtn"));
                p.Do("click LanguageBtn");
                // The language button gives a Coming soon notice, already in English after the
                // switch above.
                p.WaitFor("MessageBoxWindow", "ContentText: text Coming soon");
                p.Do("click SureBtn");
                p.Do("click SetWindow/CloseBtn");
            }
            using (var p = Player.Start(server, prefs))
            {
                // The new client opens in English with both icons still IconS0, so all three
                // choices outlived the restart.
                p.WaitFor("HomeWindow", "PVPText: text Battle");
                p.Do("click SetBtn");
                p.WaitFor("SetWindow", "SoundIcon: image IconS0");
                Assert.Contains(p.Show(), l => l.EndsWith("MusicIcon: image IconS0"));
                p.Do("click SetWindow/CloseBtn");
                p.Do("click LogOutBtn");
                p.WaitFor("LogOutWindow", "LogOutGameText: text Quit game");
                // Cancelling closes the logout window without logging out; the half-second wait
                // lets it go before the check.
                p.Do("click LogOutWindow/CancelBtn");
                p.Do("wait 0.5");
                Assert.DoesNotContain(p.Show(), l => l.Contains("LogOutWindow"));
                p.Do("click LogOutBtn");
                p.Do("click LogOutLoginBtn");
                p.WaitFor("UserLoginWindow", "LoginText: text Log in");
                Login(p, "set@example.com", "abc12345");
                // The loading window must be showable right after login, and once home is reached,
                // showing it must throw.
                p.Do("show LogingWindow");
                p.WaitFor("HomeWindow", "UserName: text set@example.com");
                Assert.Throws<InvalidOperationException>(() => p.Do("show LogingWindow"));
                p.Do("click LogOutBtn");
                p.WaitFor("LogOutWindow", "LogOutGameText");
                // Leaving the game must end the client process within 5000.
                p.Do("click LogOutGameBtn");
                Assert.True(p.Exited(5000));
            }
        }
    }
}
