// The server stand-in's goods: the purse, items and boxes, exp and level-ups, the shop.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static partial class Game
    {
        /// <summary>Shown as the remaining count of a shop row without a daily limit.</summary>
        const int NoLimit = 999;
        static int s_Uid;

        /// <summary>Credits items (coins and diamonds to the purse, exp to the player, skin fragments to
        /// their skin, each box under a uid of its own that opens after the item's OpenTime in ms, other
        /// items stacked under their id), pushes the purse (20006) and the items (20004), and gives the
        /// flat [id, count, ...] list.</summary>
        static List<object> Grant(Player p, List<KeyValuePair<string, int>> items)
        {
            var flat = new List<object>();
            var gained = new List<Item>();
            Table t = T("ItemTable");
            int exp = 0;
            foreach (var kv in items)
            {
                flat.Add(kv.Key);
                flat.Add(kv.Value);
                int kind = t.I(kv.Key, "ItemType");
                if (kv.Key == ItemKind.CoinId || kind == ItemKind.Coin) p.Coin += kv.Value;
                else if (kv.Key == ItemKind.DiamondId || kind == ItemKind.Diamond) p.Ingot += kv.Value;
                else if (kv.Key == ItemKind.ExpId) exp += kv.Value;
                else if (T("SkinTable").Has(kv.Key))
                {
                    p.SkinFragments[kv.Key] = (p.SkinFragments.TryGetValue(kv.Key, out int held) ? held : 0) + kv.Value;
                    PushSkins(p, new[] { kv.Key });
                }
                else if (kind == ItemKind.Box)
                {
                    for (int i = 0; i < kv.Value; i++)
                    {
                        var box = new Item { Uid = "box" + ++s_Uid, Id = kv.Key, Num = 1, OpenAt = DateTime.UtcNow.AddMilliseconds(s_BoxOpen >= 0 ? s_BoxOpen : t.I(kv.Key, "OpenTime")) };
                        p.Items[box.Uid] = box;
                        gained.Add(box);
                    }
                }
                else
                {
                    if (!p.Items.TryGetValue(kv.Key, out Item held)) p.Items[kv.Key] = held = new Item { Uid = kv.Key, Id = kv.Key };
                    held.Num += kv.Value;
                    gained.Add(new Item { Uid = kv.Key, Id = kv.Key, Num = kv.Value });
                }
            }
            PushPurse(p);
            if (gained.Count > 0) p.Send(new Msg(20004) { ["items"] = ItemList(gained) });
            if (exp > 0) AddExp(p, exp);
            return flat;
        }

        static void PushPurse(Player p)
        {
            p.Send(new Msg(20006) { ["coin"] = p.Coin, ["ingot"] = p.Ingot });
        }

        /// <summary>Takes coins (costType 2) or diamonds (1); 20008 ShortageCoin/ShortageDiamond when short.
        /// Real money (costType 0) would be the app store's to take: there is none here, so such a purchase
        /// stays unpaid and gives nothing.</summary>
        static bool Pay(Player p, int costType, int price)
        {
            if (costType != 1 && costType != 2)
            {
                Program.Log("player " + p.Id + ": a purchase for real money stays unpaid (no app store)");
                return false;
            }
            if (costType == 2 && p.Coin < price || costType == 1 && p.Ingot < price)
            {
                p.Send(new Msg(20008) { ["code"] = costType == 2 ? Code.ShortageCoin : Code.ShortageDiamond });
                return false;
            }
            if (costType == 2) p.Coin -= price;
            else if (costType == 1) p.Ingot -= price;
            return true;
        }

        /// <summary>Adds exp, raising the level while the LevelUpTable's Exp of the level is reached and a
        /// next level exists (20014); the soldiers and skills a new level opens are pushed (10180).</summary>
        static void AddExp(Player p, int exp)
        {
            Table t = T("LevelUpTable");
            int level = p.Level;
            p.Exp += exp;
            while (t.Has((p.Level + 1).ToString()) && t.I(p.Level.ToString(), "Exp") > 0 && p.Exp >= t.I(p.Level.ToString(), "Exp"))
            {
                p.Exp -= t.I(p.Level.ToString(), "Exp");
                p.Level++;
            }
            p.Send(new Msg(20014) { ["addExp"] = exp, ["level"] = p.Level, ["exp"] = p.Exp });
            if (p.Level == level) return;
            var opened = new List<object>();
            Unlock(p, opened);
            if (opened.Count > 0) p.Send(new Msg(10180) { ["activateData"] = opened });
        }

        static void On10005(Player p, Req r)
        {
            Table t = T("ShopTable");
            var list = new List<object>();
            foreach (string key in t.Keys)
            {
                list.Add(new Dictionary<string, object>
                {
                    ["shopID"] = key, ["type"] = t.I(key, "Type"), ["limiteNum"] = Remaining(p, key), ["costType"] = t.I(key, "CostType"),
                    ["itemId"] = t.S(key, "ItemId").Replace('|', ','), ["itemNum"] = t.S(key, "ItemNum").Replace('|', ','),
                    ["price"] = t.I(key, "Price"), ["name"] = t.S(key, "Name"), ["icon"] = t.S(key, "Icon"), ["des"] = t.S(key, "Des"),
                    ["double"] = t.I(key, "Double")
                });
            }
            p.Send(new Msg(10006) { ["shop"] = list });
        }

        /// <summary>Purchases left today of a shop row: its LimiteNum less today's purchases.</summary>
        static int Remaining(Player p, string key)
        {
            int limit = T("ShopTable").I(key, "LimiteNum");
            p.ShopBought.TryGetValue(key, out int bought);
            return limit > 0 ? Math.Max(0, limit - bought) : NoLimit;
        }

        static void On10007(Player p, Req r)
        {
            Table t = T("ShopTable");
            string key = r.S("shopID");
            int num = r.I("num");
            if (!t.Has(key) || num < 1 || num > Remaining(p, key)) return;
            if (!Pay(p, t.I(key, "CostType"), t.I(key, "Price") * num)) return;
            p.ShopBought[key] = (p.ShopBought.TryGetValue(key, out int bought) ? bought : 0) + num;
            string[] ids = t.S(key, "ItemId").Split('|', ','), counts = t.S(key, "ItemNum").Split('|', ',');
            var items = new List<KeyValuePair<string, int>>();
            for (int i = 0; i < ids.Length && i < counts.Length; i++) items.Add(new KeyValuePair<string, int>(ids[i], int.Parse(counts[i]) * num));
            Grant(p, items);
            p.Send(new Msg(10008) { ["shopID"] = key, ["shopNum"] = num });
        }

        /// <summary>Opens a box that is due: its DropTable row (the item's UseValue) gives DropItem/DropNum.</summary>
        static void On10119(Player p, Req r)
        {
            string uid = r.S("itemUid");
            if (!p.Items.TryGetValue(uid, out Item box) || T("ItemTable").I(box.Id, "ItemType") != ItemKind.Box || box.OpenAt > DateTime.UtcNow) return;
            p.Items.Remove(uid);
            Table drops = T("DropTable");
            string drop = T("ItemTable").S(box.Id, "UseValue");
            string[] ids = drops.A(drop, "DropItem");
            int[] counts = drops.IA(drop, "DropNum");
            var items = new List<KeyValuePair<string, int>>();
            for (int i = 0; i < ids.Length && i < counts.Length; i++) items.Add(new KeyValuePair<string, int>(ids[i], counts[i]));
            p.Send(new Msg(10120) { ["itemUid"] = uid, ["items"] = Grant(p, items) });
        }
    }
}
