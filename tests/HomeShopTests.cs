// The home screen, the shop, boxes and items; and the shortage errors.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Xunit;
using static GameTests.Game;

namespace GameTests
{
    /// <summary>
    /// Each test starts its own server from Settings and one player on it; the using declarations
    /// dispose both when the test ends, so no state carries over between tests.
    /// </summary>
    public class HomeShopTests
    {
        static Dictionary<string, string> Settings(params string[] more)
        {
            var s = new Dictionary<string, string> { { "GAME_SERVER_GUIDE", "over" } };
            // Extra entries come in key, value pairs: Settings("GAME_SERVER_BOX_OPEN", "300") adds
            // one entry next to the guide's. A trailing key without a value is dropped, and a
            // repeated key keeps its last value.
            for (int i = 0; i + 1 < more.Length; i += 2) s[more[i]] = more[i + 1];
            return s;
        }

        /// <summary>Which of the clones named <paramref name="clone"/> shows the line with <paramref name="part"/> (from 1).</summary>
        static int Nth(List<string> screen, string clone, string part)
        {
            // Only lines under this clone name that carry the part's key count. For "nameText:
            // text 经验礼包" the key is "nameText:", so there is one row per clone when each clone
            // shows that key once.
            var rows = screen.Where(l => l.Contains("/" + clone + "/") && l.Contains(part.Split(':')[0] + ":")).ToList();
            // FindIndex gives -1 when no row matches, so the result is then 0.
            return rows.FindIndex(l => l.Contains(part)) + 1;
        }

        /// <summary>Lets game time pass until nothing active is at the path.</summary>
        static void WaitGone(Player p, string path)
        {
            // This allows at most 100 rounds of 0.2 s of game time and 20 ms of real time before
            // the test fails.
            for (int i = 0; i < 100; i++)
            {
                // An InvalidOperationException from Show means the path is gone. Any other
                // exception ends the test.
                try { p.Show(path); } catch (System.InvalidOperationException) { return; }
                p.Do("wait 0.2");
                Thread.Sleep(20);
            }
            Assert.Fail(path + " stays");
        }

        [Fact]
        public void The_home_screen_shows_the_player_and_a_level_up_shows_the_unlocks()
        {
            using var server = Server.Start(Settings());
            using var p = Player.Start(server);
            NewPlayer(p, "hal@example.com");
            // These are the values a new player starts with. Each line is waited for rather than
            // read once, since the screen may still be filling.
            foreach (string line in new[] { "UserName: text hal@example.com", "HeadIcon: image Head1", "HeadKuang: image Item104001",
                "LevelNumText: text 1", "ExpNumText: text 0/100", "CoinText: text 500", "DiamondText: text 50",
                "danText: text " + Tr("RankStage_1"), "danNumText: text 0", "MaxDanNumText: text 100", "winning_Text: text 胜场：0" })
                p.WaitFor(line);
            // The dot must be present before signing in. WaitGone then shows that signing in
            // removes it.
            p.Show("HomeWindow/DotImg");
            p.Do("click CheckBtn");
            p.Do("wait 0.3");
            p.Do("click SigninItem(Clone)#1");
            WaitGone(p, "HomeWindow/DotImg");

            p.Do("click ShopToggle");
            p.Do("wait 1");
            // The experience pack's clone number is looked up by its name, not written as a fixed
            // number.
            p.Do("click ShopItem(Clone)#" + Nth(p.Show(), "ShopItem(Clone)", "nameText: text 经验礼包") + "/buyBtn");
            p.Do("click BuyTipsWindow/buyBtn");
            // The pack fills exactly the 100 points level 1 needs. The level-up then restarts the
            // bar at 0 of 200.
            p.WaitFor("ExpNumText: text 100/100");
            p.WaitFor("LevelNumText: text 2");
            p.WaitFor("ExpNumText: text 0/200");
            p.WaitFor("UnlockWindow", "soldierName: text " + Tr("Soldier_16001"));
            p.WaitFor("UnlockWindow", "skillName: text " + Tr("Skill_14001"));
        }

        [Fact]
        public void The_shop_sells_goods_and_coins_for_diamonds()
        {
            using var server = Server.Start(Settings());
            using var p = Player.Start(server);
            NewPlayer(p, "ida@example.com");
            p.Do("click ShopToggle");
            p.WaitFor("ShopContent/ShopItem(Clone)/nameText: text 木质宝箱");
            p.Do("click ShopItem(Clone)#1/buyBtn");
            p.WaitFor("BuyTipsWindow/nameText: text 木质宝箱");
            p.Do("click BuyTipsWindow/buyBtn");
            // Diamonds fall from 50 to 30, so the wooden box costs 20.
            p.WaitFor("DiamondText: text 30");
            p.WaitFor("HomeWindow", "BoxContent/BoxItem(Clone)/TimeText: text", Tr("BoxItem_2"));
            p.WaitFor("ShopContent/ShopItem(Clone)/limit: text 今日: 4");
            p.Do("click closeTipsBtn");

            p.Do("click CoinToggle");
            p.WaitFor("MoneyContent/MoneyItem(Clone)/num: text 1000");
            // Coins are read at once, with no wait, to confirm they are still 500 before the
            // recharge.
            Assert.Contains(p.Show(), l => l.EndsWith("CoinText: text 500"));
            p.Do("click MoneyItem(Clone)#1/rechargeBtn");
            p.WaitFor("TweenControlWindow", "text +1000");
            // The 1000-coin pack takes 10 diamonds, 30 to 20, and adds 1000 coins, 500 to 1500.
            p.WaitFor("DiamondText: text 20");
            p.WaitFor("CoinText: text 1500");
        }

        [Fact]
        public void A_box_waits_opens_and_shows_what_came_out()
        {
            using var server = Server.Start(Settings("GAME_SERVER_BOX_OPEN", "300"));
            using var p = Player.Start(server);
            NewPlayer(p, "jo@example.com");
            p.Do("click ShopToggle");
            p.WaitFor("RewardsContent/Rewardtem(Clone)/icon: image Item103001");
            p.Do("click Rewardtem(Clone)");
            p.WaitFor("ItemTipWindow", "NameText: text 木质宝箱");
            Assert.Contains(p.Show(), l => l.Contains("ItemTipWindow") && l.EndsWith("DesText: text 打开可获得金币和经验。"));
            p.Do("click ItemTipWindow/BG");

            p.Do("click ShopItem(Clone)#1/buyBtn");
            // The plus button raises the amount to two boxes. The second open below relies on
            // this.
            p.Do("click BuyTipsWindow/plusBtn");
            p.Do("click BuyTipsWindow/buyBtn");
            var bought = Stopwatch.StartNew();
            p.WaitFor("BoxItem(Clone)/TimeText: text 1" + Tr("BoxItem_2"));
            // A box held shows again after logging in.
            p.Do("click LogOutBtn");
            p.Do("click LogOutLoginBtn");
            Login(p, "jo@example.com", "abc12345");
            p.WaitFor("BoxItem(Clone)/TimeText: text " + Tr("BoxItem_0"));
            // The server opens a box by its own (real) clock.
            Thread.Sleep(System.Math.Max(0, 400 - (int)bought.ElapsedMilliseconds));
            p.Do("click BoxContent/BoxItem(Clone)");
            p.WaitFor("BoxAnimWindow", "ItemNameLabel: text 金币");
            // The items come out one after another, each growing from nothing.
            p.WaitFor("BoxAnimWindow", "CountLabel: text +100");
            p.WaitFor("BoxAnimWindow", "CountLabel: text +20");
            // The box's +100 coins and +20 experience take the start values of 500 and 0 to 600
            // and 20/100.
            p.WaitFor("CoinText: text 600");
            p.WaitFor("ExpNumText: text 20/100");
            p.Do("click BoxAnimWindow/CloseBtn");
            // A second box opened in the same session shows its items too.
            p.Do("click BoxContent/BoxItem(Clone)");
            p.WaitFor("BoxAnimWindow", "CountLabel: text +100");
            p.WaitFor("BoxAnimWindow", "CountLabel: text +20");
            // The second box adds another 100 coins, from 600 to 700.
            p.WaitFor("CoinText: text 700");
            p.Do("click BoxAnimWindow/CloseBtn");
            p.Do("wait 1");
            var home = p.Show();
            // Neither the animation window nor any box is left, so both bought boxes were used up.
            Assert.DoesNotContain(home, l => l.Contains("BoxAnimWindow") || l.Contains("BoxItem(Clone)"));
        }

        [Fact]
        public void Shortages_are_refused_and_a_coin_shortage_leads_to_the_coin_shop()
        {
            // The player starts with 500 coins and 0 diamonds, the balances checked unchanged at
            // the end.
            using var server = Server.Start(Settings("GAME_SERVER_PURSE", "500,0"));
            using var p = Player.Start(server);
            NewPlayer(p, "kim@example.com");
            p.Do("click ShopToggle");
            p.WaitFor("ShopContent/ShopItem(Clone)/nameText: text 白银宝箱");
            // The second shop item is the silver box. With 0 diamonds the purchase is refused with
            // a notice.
            p.Do("click ShopItem(Clone)#2/buyBtn");
            p.Do("click BuyTipsWindow/buyBtn");
            p.WaitFor("NotifyItem(Clone): text " + Tr("AddNotify_5"));
            p.Do("click closeTipsBtn");

            p.Do("click MainToggle");
            p.Do("click SkillBtn");
            // This skill costs 2000 coins, more than the 500 held, so a message box opens instead
            // of unlocking it.
            p.Do("click SkillItem(Clone)#" + Nth(p.Show(), "SkillItem(Clone)", "skillName: text " + Tr("Skill_25001")) + "/clickBtn");
            p.WaitFor("LockSkillWindow", "NumText: text 2000");
            p.Do("click LogOutGameBtn");
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_0"));
            Assert.Contains(p.Show(), l => l.EndsWith("SureText: text " + Tr("MessageBox_25")));
            Assert.Contains(p.Show(), l => l.EndsWith("CoinToggle: toggle off"));
            // Confirming the shortage message switches the shop to the coin tab.
            p.Do("click SureBtn");
            p.WaitFor("CoinToggle: toggle on");
            p.WaitFor("MoneyContent/MoneyItem(Clone)/num: text 1000");

            p.Do("click MoneyItem(Clone)#1/rechargeBtn");
            // Recharging coins with 0 diamonds is refused. After a second of game time both
            // balances are still as they started.
            p.WaitFor("MessageBoxWindow", "ContentText: text " + Tr("MessageBox_1"));
            p.Do("wait 1");
            var shop = p.Show();
            Assert.Contains(shop, l => l.EndsWith("CoinText: text 500"));
            Assert.Contains(shop, l => l.EndsWith("DiamondText: text 0"));
        }
    }
}
