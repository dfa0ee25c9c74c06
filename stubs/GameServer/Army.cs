// Jobs 8 to 10 of the server stand-in: soldiers and skills (levels, unlocks), formations, skins.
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
    }
}
