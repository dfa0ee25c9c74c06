// Soldiers and skills, formations, skins.
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static GameTests.Game;

namespace GameTests
{
    public class ArmyTests
    {
        /// <summary>
        /// Both values go to the server unchanged. The coin counts checked below start from the
        /// purse's first number, so "1000,50" leaves 800 after a 200-coin upgrade.
        /// </summary>
        static Dictionary<string, string> Settings(string purse = "500,50", string guide = "over") =>
            new Dictionary<string, string> { { "GAME_SERVER_GUIDE", guide }, { "GAME_SERVER_PURSE", purse } };

        /// <summary>Taps the card of that name in the soldier or skill list.</summary>
        static void OpenCard(Player p, string name)
        {
            // Waiting first makes sure the list holds the card before the lines are counted.
            p.WaitFor("SkillContent", "Name: text " + name);
            // A card shows its name before its level, and a reused card keeps the name of its other kind.
            var screen = p.Show("SkillContent");
            // Counting the lvText lines ahead of the wanted name gives the number of cards before
            // it, and the +1 turns that into the 1-based index after '#'. For example, a name on
            // the third card has two lvText lines above it, so the click goes to
            // SkillItem(Clone)#3.
            int n = screen.TakeWhile(l => !l.EndsWith("Name: text " + name)).Count(l => l.Contains("/lvText: "));
            p.Do("click SkillItem(Clone)#" + (n + 1) + "/clickBtn");
        }

        [Fact]
        public void A_soldier_upgrades_for_coins_up_to_the_top_level()
        {
            using var server = Server.Start(Settings("1000,50"));
            using var p = Player.Start(server);
            NewPlayer(p, "sol@example.com");
            p.Do("click SkillToggle");
            OpenCard(p, Tr("Soldier_10001"));
            // The window opens at level 1, and its own CoinText, matched at the end of its path,
            // shows the 200 coins the first upgrade costs.
            p.WaitFor("UpgradeSoldierSkillWindow", "CurSoldierLvText: text LV 1");
            Assert.Contains(p.Show("UpgradeSoldierSkillWindow"), l => l.EndsWith("m_uiRoot/CoinText: text 200"));
            p.Do("click UpgradeBtn");
            p.WaitFor("CurSoldierLvText: text LV 2");
            p.WaitFor("NotifyItem", Tr("AddNotify_6"));
            // The home CoinText drops from 1000 to 800 after the first upgrade and to 300 after
            // the second, so the second step costs 500.
            p.WaitFor("LoginWindow/m_uiRoot/CoinText: text 800");
            p.Do("click UpgradeBtn");
            p.WaitFor("CurSoldierLvText: text LV 3");
            p.WaitFor("LoginWindow/m_uiRoot/CoinText: text 300");
            // The new level shows on the card in the list as well as in the window.
            Assert.Contains(p.Show("SkillContent"), l => l.EndsWith("/lvText: text Lv.3"));
            p.Do("wait 4");
            p.Do("click UpgradeBtn");
            // At level 3 a further click only shows the AddNotify_1 notice, and the coins stay at
            // 300.
            p.WaitFor("NotifyItem", Tr("AddNotify_1"));
            Assert.Contains(p.Show(), l => l.EndsWith("LoginWindow/m_uiRoot/CoinText: text 300"));
        }

        [Fact]
        public void Upgrading_without_enough_coins_keeps_the_level_and_offers_the_coin_shop()
        {
            // With the default purse of 500, one skill upgrade leaves 300, which the test expects
            // to fall short of the next upgrade.
            using var server = Server.Start(Settings());
            using var p = Player.Start(server);
            NewPlayer(p, "poor@example.com");
            p.Do("click SkillToggle");
            p.WaitFor("SkillContent", "Name: text " + Tr("Soldier_10001"));
            p.Do("click SkillBtn");
            OpenCard(p, Tr("Skill_11001"));
            p.Do("click UpgradeBtn");
            p.WaitFor("CurSkillLvText: text LV 2");
            p.WaitFor("LoginWindow/m_uiRoot/CoinText: text 300");
            p.Do("click UpgradeBtn");
            // The refusal leaves both the level and the coins as they were, which the two checks
            // after it confirm.
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_0"));
            var screen = p.Show();
            Assert.Contains(screen, l => l.EndsWith("CurSkillLvText: text LV 2"));
            Assert.Contains(screen, l => l.EndsWith("LoginWindow/m_uiRoot/CoinText: text 300"));
            // Accepting the message is expected to switch the home screen to the shop tab.
            p.Do("click SureBtn");
            p.WaitFor("ShopToggle: toggle on");
        }

        [Fact]
        public void A_property_icon_held_names_what_it_means_until_it_is_let_go()
        {
            using var server = Server.Start(Settings());
            using var p = Player.Start(server);
            NewPlayer(p, "tips@example.com");
            p.Do("click SkillToggle");
            OpenCard(p, Tr("Soldier_10001"));
            p.WaitFor("UpgradeSoldierSkillWindow", "Parent/Icon_Class_01");
            // Unlike click, press and release keep the pointer down on the icon across the wait
            // between them.
            p.Do("press UpgradeSoldierSkillWindow/Icon_Class_01");
            // Half a second of game time is past the 0.25 s threshold noted below, so the tip is
            // up. TipsName then reads 远程 for Icon_Class_01.
            p.Do("wait 0.5");
            Assert.Contains(p.Show(), l => l.EndsWith("UpgradeSoldierSkillWindow/m_uiRoot/Tips/TipsName: text 远程"));
            p.Do("release");
            Assert.DoesNotContain(p.Show(), l => l.Contains("TipsName"));
            // A press let go before 0.25 s shows nothing.
            p.Do("press UpgradeSoldierSkillWindow/Icon_Class_05");
            p.Do("wait 0.1");
            p.Do("release");
            p.Do("wait 0.5");
            Assert.DoesNotContain(p.Show(), l => l.Contains("TipsName"));
            // The same hold is then tried in the formation tips, opened from the first formation
            // slot's icon.
            p.Do("click UpgradeSoldierSkillWindow/CloseBtn");
            p.Do("click FormationToggle");
            p.Do("click FormationSoldierGroups0/IconBG");
            p.WaitFor("FormationTipsWindow", "Parent/Icon_Class_01");
            p.Do("press FormationTipsWindow/Icon_Class_01");
            p.Do("wait 0.5");
            Assert.Contains(p.Show(), l => l.EndsWith("FormationTipsWindow/m_uiRoot/Tips/TipsName: text 远程"));
            p.Do("release");
            Assert.DoesNotContain(p.Show(), l => l.Contains("TipsName"));
        }

        [Fact]
        public void Locked_cards_tell_how_they_unlock_and_a_skill_for_sale_unlocks_for_coins()
        {
            using var server = Server.Start(Settings("3000,50"));
            using var p = Player.Start(server);
            NewPlayer(p, "lock@example.com");
            p.Do("click SkillToggle");
            OpenCard(p, Tr("Soldier_16001"));
            // MessageBox_26 is a format string, and the test fills its placeholder with 2 for this
            // locked soldier.
            p.WaitFor("MessageBoxWindow", "ContentText: text " + string.Format(Tr("MessageBox_26"), 2));
            p.Do("click SureBtn");
            p.Do("click SkillBtn");
            OpenCard(p, Tr("Skill_25001"));
            // The locked skill's price shows as 2000. LogOutGameBtn, as named, is the button that
            // buys the unlock here.
            p.WaitFor("LockSkillWindow", "NumText: text 2000");
            p.Do("click LogOutGameBtn");
            p.WaitFor("UnlockWindow", "skillName: text " + Tr("Skill_25001"));
            // 3000 coins less the 2000 price leaves the 1000 checked here, and the lock window
            // must have closed.
            p.WaitFor("LoginWindow/m_uiRoot/CoinText: text 1000");
            Assert.DoesNotContain(p.Show(), l => l.Contains("LockSkillWindow"));
            p.Do("click UnlockWindow/CloseBtn");
            OpenCard(p, Tr("Skill_25001"));
            // Once unlocked, the same card opens the upgrade window instead of the lock window.
            p.WaitFor("UpgradeSoldierSkillWindow", "SkillName: text " + Tr("Skill_25001"));
        }

        [Fact]
        public void A_new_formation_is_filled_saved_and_put_to_use()
        {
            // Only this test sets the guide setting to "1". The account then starts with a
            // formation that the Use and Save buttons first refuse, with the Login_19 and Login_18
            // tips.
            using var server = Server.Start(Settings(guide: "1"));
            using var p = Player.Start(server);
            NewPlayer(p, "new@example.com");
            p.Do("click FormationToggle");
            p.Do("click FormationUseBtn");
            p.WaitFor("FormationUseTips/Text: text " + Tr("Login_19"));
            p.Do("click FormationSaveBtn");
            p.WaitFor("FormationSaveTips/Text: text " + Tr("Login_18"));
            // Slot i receives soldiers[i], picked in ChooseFormationWindow by the id its entry is
            // named after. The slot then shows that soldier's translated name.
            string[] soldiers = { "10001", "12001", "13001", "14001", "15001" };
            for (int i = 0; i < soldiers.Length; i++)
            {
                p.Do("click FormationSoldierGroups" + i);
                p.WaitFor("ChooseFormationWindow/m_uiRoot/Content/" + soldiers[i]);
                p.Do("click ChooseFormationWindow/" + soldiers[i]);
                p.WaitFor("FormationTipsWindow", "SoldierName: text " + Tr("Soldier_" + soldiers[i]));
                p.Do("click SoldierBattleBtn");
                p.WaitFor("FormationSoldierGroups" + i + "/Name: text " + Tr("Soldier_" + soldiers[i]));
            }
            p.Do("click FormationSaveBtn");
            // Once all five slots are filled, saving is expected to succeed with the Login_21 tip.
            p.WaitFor("FormationSaveTips/Text: text " + Tr("Login_21"));
            p.Do("click FormationUseBtn");
            // The first Use click changes the button's own text to Login_16. A second click on it
            // shows the Login_20 tip instead.
            p.WaitFor("FormationUseBtn/Text: text " + Tr("Login_16"));
            p.Do("click FormationUseBtn");
            p.WaitFor("FormationUseTips/Text: text " + Tr("Login_20"));
        }

        [Fact]
        public void The_saved_formation_loads_its_slots_show_details_take_skills_and_other_groups_are_locked()
        {
            using var server = Server.Start(Settings());
            using var p = Player.Start(server);
            NewPlayer(p, "old@example.com");
            p.Do("click FormationToggle");
            // Waiting for the fifth slot's name makes sure the saved formation has loaded before
            // the checks.
            p.WaitFor("FormationSoldierGroups4/Name: text " + Tr("Soldier_15001"));
            Assert.Contains(p.Show(), l => l.EndsWith("FormationUseBtn/Text: text " + Tr("Login_16")));
            p.Do("click FormationSoldierGroups0/IconBG");
            p.WaitFor("FormationTipsWindow", "SoldierName: text " + Tr("Soldier_10001"));
            p.Do("click FormationTipsWindow/CloseBtn");
            p.Do("click FormationSkillGroups0");
            p.WaitFor("ChooseFormationWindow/m_uiRoot/Content/11001");
            p.Do("click ChooseFormationWindow/11001");
            p.Do("click SoldierBattleBtn");
            // The skill slot shows the picked skill's image, and its details show a 10 s cooldown.
            p.WaitFor("FormationSkillGroups0/Icon: image Skill11001");
            p.Do("click FormationSkillGroups0/IconBGObj");
            p.WaitFor("FormationTipsWindow", "SkillCDText: text 10s");
            p.Do("click FormationTipsWindow/CloseBtn");
            p.Do("click FormationGroups1");
            // Other formation groups are locked for this account, and the test expects this to be
            // reported with MessageBox_10.
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_10"));
        }

        /// <summary>Opens the skin picker on the first soldier of the skin tab.</summary>
        static void OpenSkins(Player p)
        {
            p.Do("click SkillToggle");
            p.Do("click SkinBtn");
            p.Do("click SkinItem(Clone)#1");
            p.WaitFor("SelectSkinWindow", "SoldierName: text " + Tr("Soldier_10001"));
        }

        [Fact]
        public void A_skin_whose_fragments_came_by_mail_is_worn()
        {
            using var server = Server.Start(Settings());
            using var p = Player.Start(server);
            NewPlayer(p, "skin@example.com");
            RewardTests.OpenMail(p);
            p.Do("click MailWindow/Content/1");
            p.Do("click GetMailBtn");
            // Collecting the first mail is expected to yield the fragments named 迷彩服装碎片.
            p.WaitFor("GetBoxItemWindow", "ItemNameLabel: text 迷彩服装碎片");
            p.Do("click GetBoxItemWindow/CloseBtn");
            p.Do("click MailWindow/CloseBtn");
            OpenSkins(p);
            // The second suit counts as owned once the fragments are in. Wearing it moves the worn
            // mark from the first suit to the second and swaps the soldier's texture to
            // Skin1000103.
            Assert.Contains(p.Show("SuitItem(Clone)#2"), l => l.EndsWith("countText: text 已拥有"));
            p.Do("click SuitItem(Clone)#2");
            p.Do("click ReplaceBtn");
            // Until is used because the worn mark is expected only after some game time has
            // passed.
            Until(p, () => p.Show("SuitItem(Clone)#2").Any(l => l.EndsWith("countText: text 已穿戴")));
            Assert.Contains(p.Show("SuitItem(Clone)#1"), l => l.EndsWith("countText: text 已拥有"));
            Assert.Contains(p.Show("SelectSkinWindow"), l => l.EndsWith("Soldier10001: texture Skin1000103"));
            // The weapon tab takes the rows over: the one that showed the worn suit is no longer highlighted.
            p.Do("click WeaponBtn");
            p.WaitFor("SelectSkinWindow", "nameText: text 黄金武器");
            Assert.Contains(p.Show("SuitItem(Clone)#2"), l => l.EndsWith("BGImg: image SuitItme_OFF"));
        }

        [Fact]
        public void A_skin_not_owned_or_already_worn_is_not_sent()
        {
            using var server = Server.Start(Settings());
            using var p = Player.Start(server);
            NewPlayer(p, "bare@example.com");
            OpenSkins(p);
            // On a new account, ReplaceBtn is expected to show a notice instead of changing
            // anything: AddNotify_3 for the first suit and AddNotify_0 for the second weapon.
            p.Do("click SuitItem(Clone)#1");
            p.Do("click ReplaceBtn");
            p.WaitFor("NotifyItem", Tr("AddNotify_3"));
            p.Do("click WeaponBtn");
            p.WaitFor("SelectSkinWindow", "nameText: text 黄金武器");
            p.Do("click SuitItem(Clone)#2");
            p.Do("click ReplaceBtn");
            p.WaitFor("NotifyItem", Tr("AddNotify_0"));
        }
    }
}
