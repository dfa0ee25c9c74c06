// Friends (search, requests, accepting and refusing, removing, a friend's challenge)
// and the player's profile (name, head and frame, emotion groups). Accounts are numbered from 10001
// in the order they register.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using static GameTests.Game;

namespace GameTests
{
    /// <summary>
    /// Search ids follow from the order NewPlayer is called in: the first account registered gets
    /// 10001 and the second 10002.
    /// </summary>
    public class SocialTests
    {
        static readonly Dictionary<string, string> Settings = new Dictionary<string, string> { { "GAME_SERVER_GUIDE", "over" } };
        const string Ann = "ann@example.com", Bob = "bob@example.com";

        /// <summary>
        /// Polls until no screen line contains part; it is used for rows and windows that go away
        /// after the server answers.
        /// </summary>
        static void Gone(Player p, string part) => Until(p, () => !p.Show().Any(l => l.Contains(part)));

        static void Search(Player p, string id)
        {
            // Types the id and presses search. Callers read the result from AddFriendWindow, as
            // NameText when someone is found or NoFindText when not.
            p.Do("type LoginWindow/SearchIDInput " + id);
            p.Do("click SearchBtn");
        }

        /// <summary>Ann (10001) finds Bob (10002) and asks; Bob, on his friend tab, accepts.</summary>
        static void MakeFriends(Player ann, Player bob)
        {
            // Bob's friend tab is opened before Ann sends, and he accepts from the request row
            // that appears. Ann's own list showing Bob confirms the acceptance reached her.
            bob.Do("click FriendToggle");
            ann.Do("click FriendToggle");
            Search(ann, "10002");
            ann.WaitFor("AddFriendWindow", "NameText: text " + Bob);
            ann.Do("click ApplyBtn");
            bob.WaitFor("AddFriendItem(Clone)/nameText: text " + Ann);
            bob.Do("click AddBtn");
            ann.WaitFor("FriendItem(Clone)/nameText: text " + Bob);
        }

        [Fact]
        public void A_request_shows_the_dot_and_accepting_makes_both_friends()
        {
            // A copy of the shared Settings with GAME_SERVER_LEVEL added, so the shared dictionary
            // stays unchanged. With the value 3 both players show Lv.3.
            using var server = Server.Start(new Dictionary<string, string>(Settings) { { "GAME_SERVER_LEVEL", "3" } });
            using var ann = Player.Start(server);
            using var bob = Player.Start(server);
            NewPlayer(ann, Ann);
            NewPlayer(bob, Bob);
            // Bob's friend-tab dot is off before any request.
            Assert.False(Shown(bob, "FriendToggle/DotImg"));
            ann.Do("click FriendToggle");
            Search(ann, "10002");
            ann.WaitFor("AddFriendWindow", "NameText: text " + Bob);
            Assert.Contains(ann.Show(), l => l.EndsWith("AddFriendWindow/m_uiRoot/LvText: text Lv.3"));
            ann.Do("click ApplyBtn");
            // The request lights Bob's friend-tab dot. Opening the tab clears it, but the request
            // sub-tab keeps its own dot until that sub-tab is opened.
            Until(bob, () => Shown(bob, "FriendToggle/DotImg"));
            bob.Do("click FriendToggle");
            Until(bob, () => !Shown(bob, "FriendToggle/DotImg"));
            Assert.True(Shown(bob, "AddFriendToggle/DotImg"));
            bob.Do("click AddFriendToggle");
            Assert.False(Shown(bob, "AddFriendToggle/DotImg"));
            bob.WaitFor("AddFriendItem(Clone)/nameText: text " + Ann);
            Assert.Contains(bob.Show(), l => l.EndsWith("AddFriendItem(Clone)/Lv_text: text Lv.3"));
            bob.Do("click AddBtn");
            ann.WaitFor("FriendItem(Clone)/nameText: text " + Bob);
            bob.Do("click MyFriendToggle");
            bob.WaitFor("FriendItem(Clone)/nameText: text " + Ann);
            // Ann is still connected, so Bob's list shows her as 当前在线.
            Assert.Contains(bob.Show(), l => l.EndsWith("FriendItem(Clone)/OnLineTimeText: text 当前在线"));
        }

        [Fact]
        public void Searching_an_id_nobody_has_shows_nobody_found()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, Ann);
            p.Do("click FriendToggle");
            // Only one account, 10001, exists here, so 10099 finds nobody: NoFindText shows
            // AddFriend_0 and no name line appears.
            Search(p, "10099");
            p.WaitFor("AddFriendWindow/m_uiRoot/NoFindText: text " + Tr("AddFriend_0"));
            Assert.DoesNotContain(p.Show(), l => l.Contains("AddFriendWindow/m_uiRoot/NameText"));
        }

        [Fact]
        public void Asking_oneself_shows_the_notice()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, Ann);
            p.Do("click FriendToggle");
            // 10001 is Ann's own id, and asking herself ends in the AddNotify_7 notice.
            Search(p, "10001");
            p.WaitFor("AddFriendWindow", "NameText: text " + Ann);
            p.Do("click ApplyBtn");
            p.WaitFor("NotifyItem", Tr("AddNotify_7"));
        }

        [Fact]
        public void A_request_made_while_offline_waits_in_the_list_and_refusing_drops_it()
        {
            using var server = Server.Start(Settings);
            using var ann = Player.Start(server);
            string bobPrefs;
            // Bob registers first and so gets 10001. His client is disposed before Ann registers,
            // so Ann's request reaches him while he is offline.
            using (var bob = Player.Start(server))
            {
                NewPlayer(bob, Bob);
                bobPrefs = bob.PrefsDir;
            }
            NewPlayer(ann, Ann);
            ann.Do("click FriendToggle");
            Search(ann, "10001");
            ann.WaitFor("AddFriendWindow", "NameText: text " + Bob);
            ann.Do("click ApplyBtn");
            // Bob returns on his saved prefs directory and finds the request waiting behind the
            // request sub-tab's dot.
            using var back = Player.Start(server, bobPrefs);
            back.WaitFor("HomeWindow", "UserName: text " + Bob);
            back.Do("click FriendToggle");
            Until(back, () => Shown(back, "AddFriendToggle/DotImg"));
            back.Do("click AddFriendToggle");
            back.WaitFor("AddFriendItem(Clone)/nameText: text " + Ann);
            // Refusing removes the row. Neither side then has a friend row, checked after Ann's
            // client waits a second for any update.
            back.Do("click RefuseBtn");
            Gone(back, "AddFriendItem(Clone)");
            back.Do("click MyFriendToggle");
            ann.Do("wait 1");
            Assert.DoesNotContain(back.Show().Concat(ann.Show()), l => l.Contains("FriendItem(Clone)"));
        }

        [Fact]
        public void Removing_a_friend_from_the_friend_info_empties_both_lists()
        {
            using var server = Server.Start(Settings);
            using var ann = Player.Start(server);
            using var bob = Player.Start(server);
            NewPlayer(ann, Ann);
            NewPlayer(bob, Bob);
            MakeFriends(ann, bob);
            // Clicking the friend's name opens the friend info window, whose CompareText is
            // FriendInfo_0.
            ann.Do("click FriendItem(Clone)/nameText");
            ann.WaitFor("FriendInfoWindow/nameText: text " + Bob);
            Assert.Contains(ann.Show(), l => l.EndsWith("FriendInfoWindow/m_uiRoot/CompareText: text " + Tr("FriendInfo_0")));
            // Removal goes through a confirm window. After it, the friend row disappears from both
            // Ann's and Bob's lists.
            ann.Do("click RemoveFriendBtn");
            ann.WaitFor("RemoveFriendWindow", "Text: text " + Tr("RemoveFriend_0"));
            ann.Do("click SureRemoveFriendBtn");
            Gone(ann, "FriendItem(Clone)");
            Gone(bob, "FriendItem(Clone)");
        }

        [Fact]
        public void A_challenge_refused_closes_both_windows_and_accepted_reaches_the_match()
        {
            using var server = Server.Start(Settings);
            using var ann = Player.Start(server);
            using var bob = Player.Start(server);
            NewPlayer(ann, Ann);
            NewPlayer(bob, Bob);
            MakeFriends(ann, bob);
            // Ann sends two challenges. Bob refuses the first, which closes his ask window and
            // Ann's matching window; the loop leaves the second open, and it is accepted after the
            // loop.
            for (int round = 0; round < 2; round++)
            {
                ann.Do("click FriendItem(Clone)/nameText");
                ann.WaitFor("FriendInfoWindow/nameText: text " + Bob);
                ann.Do("click CompareBtn");
                ann.WaitFor("MatchingWindow");
                bob.WaitFor("ApplyAskWindow/m_uiRoot/Text: text " + string.Format(Tr("ApplyAsk_0"), Ann));
                if (round == 0)
                {
                    bob.Do("click RefuseBtn");
                    Gone(bob, "ApplyAskWindow");
                    Gone(ann, "MatchingWindow");
                }
            }
            // Accepting takes both clients into the match window, and Ann's matching window is
            // gone.
            bob.Do("click AgreeBtn");
            bob.WaitFor("MainUiWindow");
            ann.WaitFor("MainUiWindow");
            Assert.DoesNotContain(ann.Show(), l => l.Contains("MatchingWindow"));
        }

        /// <summary>
        /// Each case checks what the input shows: 我是GM becomes 我是** and empty stays empty. Both are
        /// refused with MessageBox_28, and the home name stays Ann.
        /// </summary>
        [Theory]
        [InlineData("我是GM", "我是**")]
        [InlineData("", "")]
        public void A_name_with_a_filtered_word_or_none_is_refused(string typed, string shown)
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, Ann);
            p.Do("click UserInfoBtn");
            p.WaitFor("HeadWindow/m_uiRoot/NameText: text " + Ann);
            p.Do("click NameBtn");
            p.Do("type NameBody/SearchIDInput " + typed);
            Assert.Contains(p.Show("NameBody"), l => l.EndsWith("SearchIDInput: input " + shown));
            p.Do("click ConfirmName");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_28"));
            Assert.Contains(p.Show(), l => l.EndsWith("HomeWindow/m_uiRoot/UserName: text " + Ann));
        }

        [Fact]
        public void Rename_head_and_frame_show_in_the_profile_and_on_the_home_screen()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, Ann);
            p.Do("click UserInfoBtn");
            // As the only account, Ann has id 10001, shown after the 用户ID： label.
            p.WaitFor("HeadWindow/m_uiRoot/UserIdText: text 用户ID：10001");
            p.Do("click NameBtn");
            p.Do("type NameBody/SearchIDInput 安妮");
            p.Do("click ConfirmName");
            p.WaitFor("HeadWindow/m_uiRoot/NameText: text 安妮");
            p.WaitFor("HomeWindow/m_uiRoot/UserName: text 安妮");
            p.Do("click HeadBtn");
            // Picking head 3 previews it at once in H_HeadIcon. Confirming sets the home head and
            // S_HeadIcon and closes the head list.
            p.Do("click HeadBodyContent/3/Button");
            Assert.Contains(p.Show(), l => l.EndsWith("H_HeadIcon: image Head3"));
            p.Do("click ConfirmHead");
            p.WaitFor("HomeWindow/m_uiRoot/HeadIcon: image Head3");
            Assert.Contains(p.Show(), l => l.EndsWith("S_HeadIcon: image Head3"));
            Assert.False(Shown(p, "HeadBody"));
            p.Do("click HeadKuangBtn");
            // A new account owns exactly one frame, 104001, and the assertion message lists the
            // frames found if this fails.
            var frames = p.Show("HeadKuangBody").Where(l => l.Contains("/Icon:")).ToList();
            Assert.True(frames.Count == 1 && frames[0].EndsWith("HeadKuangBodyContent/104001/Icon: image Item104001"), string.Join("\n", frames));
            p.Do("click HeadKuangBodyContent/104001/Button");
            // Confirming the frame closes its list and sets it on the home screen.
            p.Do("click ConfirmHeadKuang");
            Until(p, () => !Shown(p, "HeadKuangBody"));
            Assert.Contains(p.Show(), l => l.EndsWith("HomeWindow/m_uiRoot/HeadKuang: image Item104001"));
        }

        [Fact]
        public void Unlocking_an_emotion_group_costs_its_diamonds_and_it_can_then_be_chosen()
        {
            using var server = Server.Start(Settings);
            using var p = Player.Start(server);
            NewPlayer(p, Ann);
            p.Do("click UserInfoBtn");
            p.WaitFor("HeadWindow/m_uiRoot/NameText");
            p.Do("click PhizBtn");
            p.WaitFor("ShowPhizContent/101/Icon: image Phiz101");
            // Group 2 is locked, so clicking it asks MessageBox_15. Confirming spends the 50
            // diamonds a new account has, leaving 0.
            p.Do("click SelectPhizContent/2/Button");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_15"));
            p.Do("click SureBtn");
            p.WaitFor("LoginWindow/m_uiRoot/DiamondText: text 0");
            // Once unlocked, clicking group 2 again selects it and previews 201 in place of 101.
            p.Do("click SelectPhizContent/2/Button");
            p.WaitFor("ShowPhizContent/201/Icon: image Phiz201");
            p.Do("click ConfirmPhiz");
            Until(p, () => !Shown(p, "PhizBody"));
            // Closing and reopening the profile shows the chosen group 201 was kept and 101 is no
            // longer listed.
            p.Do("click HeadWindow/CloseBtn");
            p.Do("wait 1");
            p.Do("click UserInfoBtn");
            p.WaitFor("HeadWindow/m_uiRoot/NameText");
            p.Do("click PhizBtn");
            Assert.Contains(p.Show("ShowPhizContent"), l => l.EndsWith("ShowPhizContent/201/Icon: image Phiz201"));
            Assert.DoesNotContain(p.Show("ShowPhizContent"), l => l.Contains("Phiz101"));
        }
    }
}
