// The server stand-in's army: soldiers and skills (levels, unlocks), formations, skins.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static partial class Game
    {
        /// <summary>Slots of a formation (the five soldier slots of the formation tab).</summary>
        const int FormationSize = 5;

        static Table Army(int toggle)
        {
            return T(toggle == 0 ? "SoldierTable" : "SkillTable");
        }

        static Dictionary<string, int> Owned(Player p, int toggle)
        {
            return toggle == 0 ? p.Soldiers : p.Skills;
        }

        static string[] LevelIds(int toggle, string key)
        {
            return Army(toggle).A(key, toggle == 0 ? "LvId" : "LVId");
        }

        /// <summary>Opens the soldiers and skills whose unlock the player now meets: no unlock type,
        /// or type 1 with the player's level at its parameter. Each opened one goes into opened.</summary>
        static void Unlock(Player p, List<object> opened)
        {
            for (int toggle = 0; toggle < 2; toggle++)
            {
                Table t = Army(toggle);
                foreach (string key in t.Keys)
                {
                    if (Owned(p, toggle).ContainsKey(key)) continue;
                    int[] type = t.IA(key, "UnlockType"), param = t.IA(key, "UnlockParam");
                    bool open = type.Length == 0 || type[0] == 0 || (type[0] == 1 && param.Length > 0 && p.Level >= param[0]);
                    if (!open) continue;
                    Activate(p, toggle, key);
                    if (opened != null) opened.Add(new Dictionary<string, object> { ["toggleType"] = toggle, ["activateId"] = key, ["activateType"] = type.Length > 0 ? type[0] : 0 });
                }
            }
        }

        static void Activate(Player p, int toggle, string key)
        {
            int[] levels = Army(toggle).IA(key, "LV");
            Owned(p, toggle)[key] = levels.Length > 0 ? levels[0] : 1;
        }

        static bool InWar(int toggle, string key)
        {
            Table t = Army(toggle);
            return t.I(key, "JoinWar") == 1 || t.I(key, "JionWar") == 1;
        }

        static void DefaultFormation(Player p)
        {
            var soldiers = new List<string>();
            foreach (string key in p.Soldiers.Keys)
            {
                if (soldiers.Count < FormationSize && InWar(0, key)) soldiers.Add(key);
            }
            if (soldiers.Count == 0) return;
            p.Formations["1"] = soldiers;
            p.CurFormation = "1";
        }

        static void On10155(Player p, Req r)
        {
            var list = new List<object>();
            foreach (var f in p.Formations) list.Add(new Dictionary<string, object> { ["formationId"] = f.Key, ["soldier"] = f.Value });
            p.Send(new Msg(10156) { ["formations"] = list, ["curformation"] = p.CurFormation });
        }
    
        static void On10151(Player p, Req r)
        {
            int toggle = r.I("toggleType");
            Table t = Army(toggle);
            var list = new List<object>();
            foreach (string key in t.Keys)
            {
                bool owned = Owned(p, toggle).TryGetValue(key, out int level);
                int[] levels = t.IA(key, "LV");
                list.Add(new Dictionary<string, object> { ["id"] = key, ["level"] = owned ? level : levels.Length > 0 ? levels[0] : 1, ["isActivate"] = owned ? 1 : 0 });
            }
            p.Send(new Msg(10152) { ["soldierSkill"] = list, ["toggleType"] = toggle });
        }

        /// <summary>Raises a soldier (toggle 0) or skill one level for the LvCoin of the next level's row
        /// (SoldierPropertyTable or SkillLvTable); at the top level the reply keeps the level.</summary>
        static void On10153(Player p, Req r)
        {
            int toggle = r.I("toggleType");
            string key = r.S("key");
            if (!Owned(p, toggle).TryGetValue(key, out int level)) return;
            int[] levels = Army(toggle).IA(key, "LV");
            string[] ids = LevelIds(toggle, key);
            int i = Array.IndexOf(levels, level);
            if (i >= 0 && i + 1 < levels.Length && i + 1 < ids.Length)
            {
                if (!Pay(p, 2, T(toggle == 0 ? "SoldierPropertyTable" : "SkillLvTable").I(ids[i + 1], "LvCoin"))) return;
                Owned(p, toggle)[key] = level = levels[i + 1];
                PushPurse(p);
            }
            p.Send(new Msg(10154) { ["key"] = key, ["level"] = level });
        }

        /// <summary>Buys a locked skill or soldier of unlock type 3 for its first UnlockParam in coins.</summary>
        static void On10179(Player p, Req r)
        {
            int toggle = r.I("toggleType");
            string key = r.S("activateId");
            Table t = Army(toggle);
            int[] type = t.IA(key, "UnlockType"), param = t.IA(key, "UnlockParam");
            if (!t.Has(key) || Owned(p, toggle).ContainsKey(key) || type.Length == 0 || type[0] != 3 || param.Length == 0) return;
            if (!Pay(p, 2, param[0])) return;
            Activate(p, toggle, key);
            PushPurse(p);
            var opened = new List<object> { new Dictionary<string, object> { ["toggleType"] = toggle, ["activateId"] = key, ["activateType"] = 3 } };
            p.Send(new Msg(10180) { ["activateData"] = opened });
        }

        static void On10157(Player p, Req r)
        {
            string id = r.S("formationId");
            List<string> soldiers = r.List("soldier");
            bool valid = id.Length > 0 && soldiers.Count > 0 && soldiers.Count <= FormationSize;
            foreach (string s in soldiers) valid &= p.Soldiers.ContainsKey(s) && InWar(0, s) && soldiers.IndexOf(s) == soldiers.LastIndexOf(s);
            if (!valid)
            {
                p.Send(new Msg(20008) { ["code"] = Code.NoFormation });
                return;
            }
            p.Formations[id] = soldiers;
            p.Send(new Msg(10158) { ["formationId"] = id });
        }

        static void On10159(Player p, Req r)
        {
            string id = r.S("curformation");
            if (!p.Formations.ContainsKey(id))
            {
                p.Send(new Msg(20008) { ["code"] = Code.NoFormation });
                return;
            }
            p.CurFormation = id;
            p.Send(new Msg(10160) { ["curformation"] = id });
        }

        /// <summary>The skins of the SkinTable (SoldierId, SkinType, FragmentCount): a skin is owned when
        /// its fragments reach FragmentCount (0 for a soldier's default skins, worn at the start).</summary>
        static Dictionary<string, object> SkinData(Player p, string key)
        {
            Table t = T("SkinTable");
            p.SkinFragments.TryGetValue(key, out int num);
            bool owned = num >= t.I(key, "FragmentCount");
            string slot = t.S(key, "SoldierId") + "_" + t.S(key, "SkinType");
            if (owned && !p.SkinWorn.ContainsKey(slot)) p.SkinWorn[slot] = key;
            int state = !owned ? SkinState.NotOwned : p.SkinWorn[slot] == key ? SkinState.Worn : SkinState.Owned;
            return new Dictionary<string, object> { ["skinId"] = key, ["soldierId"] = t.S(key, "SoldierId"), ["state"] = state, ["num"] = num };
        }

        static void PushSkins(Player p, IEnumerable<string> keys)
        {
            var list = new List<object>();
            foreach (string key in keys) list.Add(SkinData(p, key));
            if (list.Count > 0) p.Send(new Msg(10162) { ["soldierSkin"] = list });
        }

        static void On10163(Player p, Req r)
        {
            Table t = T("SkinTable");
            string key = r.S("skinId");
            if (!t.Has(key) || t.S(key, "SoldierId") != r.S("soldierId") || (int)SkinData(p, key)["state"] == SkinState.NotOwned) return;
            p.SkinWorn[t.S(key, "SoldierId") + "_" + t.S(key, "SkinType")] = key;
            p.Send(new Msg(10164) { ["skinId"] = key, ["soldierId"] = t.I(key, "SoldierId") });
        }
    }
}
