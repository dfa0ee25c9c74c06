// The server stand-in's matches: matching (two players matching at once are paired, a lone one gets
// an AI opponent after a wait), the match in a room (resources and their level, deploys, the units'
// hp, buffs and skills from the tables, the flag, the AI side), its end (trophies, dan, rewards,
// records, tasks), leaving it and coming back to it after a lost connection. Each client moves its
// side's units and decides their fights, and the other client follows them; the server keeps the
// numbers. A clock thread runs the rooms under Game.Gate every 100 ms. Settings:
//   GAME_SERVER_MATCH_WAIT  seconds a lone player waits before the AI opponent (5)
//   GAME_SERVER_MATCH_TIME  seconds a match lasts (360); then the side holding the flag wins
//   GAME_SERVER_MATCH_HOLD  seconds a side keeps the flag at 100 to win (10)
//   GAME_SERVER_FLAG_RATE   flag progress a side gains each second while only its units are there (2)
//   GAME_SERVER_RES_RATE    resources gained each second per resource level (5)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace GameServer
{
    public static partial class Game
    {
        /// <summary>Seconds between MatchSucceed and the match data (10054): the client loads the match scene.</summary>
        const double LoadTime = 1;
        /// <summary>Trophies won or lost, and the coins and exp of a win, a draw and a loss (a first win is a
        /// level: the tutorial goes on when the level-up after it is closed).</summary>
        const int WinTrophy = 30, LoseTrophy = 20, WinCoin = 100, DrawCoin = 50, LoseCoin = 20, WinExp = 100, DrawExp = 30, LoseExp = 20;
        /// <summary>The home screen's box slots: a win brings a box while fewer are held.</summary>
        const int BoxSlots = 4;
        static readonly string[] Spawns = { "0,0,-12", "0,0,12" };
        const string FlagPos = "0,0,0";
        static readonly List<Player> s_Waiting = new List<Player>();
        static readonly Dictionary<Player, DateTime> s_WaitingSince = new Dictionary<Player, DateTime>();
        static readonly Random s_Random = new Random();
        static Timer s_Clock;
        static int s_Uids;

        static double Setting(string name, double fallback)
        {
            return double.Parse(Program.Setting(name, fallback.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }

        static readonly double MatchWait = Setting("GAME_SERVER_MATCH_WAIT", 5), MatchTime = Setting("GAME_SERVER_MATCH_TIME", 360),
            FlagHold = Setting("GAME_SERVER_MATCH_HOLD", 10), FlagRate = Setting("GAME_SERVER_FLAG_RATE", 2), ResRate = Setting("GAME_SERVER_RES_RATE", 5);

        /// <summary>10051 states 1 (match) and 4 (cancel).</summary>
        static void MatchRequest(Player p, int state)
        {
            if (state == Matching.Cancel)
            {
                if (!s_Waiting.Remove(p)) return;
                p.Send(new Msg(10052) { ["state"] = Matching.CancelSucceed, ["roomId"] = "0" });
                return;
            }
            if (state != Matching.Match || p.Room != null || s_Waiting.Contains(p)) return;
            if (!p.Formations.ContainsKey(p.CurFormation))
            {
                p.Send(new Msg(20008) { ["code"] = Code.NoFormation });
                return;
            }
            p.Send(new Msg(10052) { ["state"] = Matching.AgreeMatch, ["roomId"] = "0" });
            s_Clock ??= new Timer(_ => Tick(), null, 100, 100);
            Player other = s_Waiting.FirstOrDefault(w => w.Online);
            if (other == null)
            {
                s_Waiting.Add(p);
                s_WaitingSince[p] = DateTime.UtcNow;
                return;
            }
            s_Waiting.Remove(other);
            BeginMatch(NewRoom(other, p));
        }

        static Room NewRoom(params Player[] players)
        {
            var room = new Room { Id = (++s_RoomCount).ToString() };
            room.Players.AddRange(players);
            s_Rooms[room.Id] = room;
            foreach (Player p in players) p.Room = room;
            return room;
        }

        /// <summary>Starts the match of a room's players (one: against the AI): both get MatchSucceed
        /// and, once the scene is loaded, the match data. A friend's accepted challenge comes here too.</summary>
        static void BeginMatch(Room room)
        {
            s_Clock ??= new Timer(_ => Tick(), null, 100, 100);
            room.Sides = new Side[2];
            for (int i = 0; i < 2; i++) room.Sides[i] = i < room.Players.Count ? HumanSide(room.Players[i]) : AiSide(room, room.Sides[0]);
            for (int i = 0; i < 2; i++) room.Sides[i].Group = i;
            room.Matched = DateTime.UtcNow;
            foreach (Player p in room.Players)
            {
                s_Waiting.Remove(p);
                p.RoomId = room.Id;
                p.Send(new Msg(10052) { ["state"] = Matching.MatchSucceed, ["roomId"] = room.Id });
            }
        }

        static Side HumanSide(Player p)
        {
            var s = new Side { P = p, Id = p.Id.ToString(), Name = p.Name, Head = p.Head, Frame = p.Frame, Level = p.Level, Stage = p.Stage, Trophy = p.Trophy };
            p.Formations.TryGetValue(p.CurFormation, out List<string> formation);
            foreach (string id in formation ?? new List<string>()) s.Soldiers[id] = p.Soldiers.TryGetValue(id, out int lv) ? lv : 1;
            foreach (var kv in p.Skills)
            {
                if (InWar(1, kv.Key)) s.Skills[kv.Key] = kv.Value;
            }
            return s;
        }

        /// <summary>The AI opponent: the player's own formation and levels, the first head and frame of the tables.</summary>
        static Side AiSide(Room room, Side against)
        {
            Table items = T("ItemTable");
            var s = new Side { Id = (900000 + int.Parse(room.Id)).ToString(), Name = "AI", Head = First(T("HeadTable").Keys), Level = against.Level, Stage = against.Stage, Trophy = against.Trophy };
            s.Frame = First(items.Keys.FindAll(k => items.I(k, "ItemType") == ItemKind.HeadFrame));
            foreach (var kv in against.Soldiers) s.Soldiers[kv.Key] = kv.Value;
            return s;
        }

        static void Tick()
        {
            lock (Gate)
            {
                try { Rooms(DateTime.UtcNow); }
                catch (Exception e) { Program.Log("match clock failed: " + e); }
            }
        }

        static void Rooms(DateTime now)
        {
            foreach (Player p in s_Waiting.ToList())
            {
                if (!p.Online) s_Waiting.Remove(p);
                else if ((now - s_WaitingSince[p]).TotalSeconds >= MatchWait) BeginMatch(NewRoom(p));
            }
            foreach (Room room in s_Rooms.Values.ToList())
            {
                if (room.Sides == null || room.Over) continue;
                if (room.Start == default)
                {
                    if ((now - room.Matched).TotalSeconds >= LoadTime) StartMatch(room, now);
                    continue;
                }
                foreach (var later in room.Later.Where(l => l.at <= now).ToList())
                {
                    room.Later.Remove(later);
                    if (!room.Over) later.act();
                }
                while (!room.Over && now >= room.NextSecond)
                {
                    room.NextSecond = room.NextSecond.AddSeconds(1);
                    Second(room, now);
                }
            }
        }

        static void Tell(Room room, Msg m)
        {
            foreach (Side s in room.Sides) s.P?.Send(m);
        }

        static Side Other(Room room, Side s)
        {
            return room.Sides[1 - s.Group];
        }

        static void StartMatch(Room room, DateTime now)
        {
            room.Start = now;
            room.NextSecond = now.AddSeconds(1);
            foreach (Side s in room.Sides)
            {
                if (s.P == null) continue;
                s.P.Send(MatchData(room, s));
                for (int slot = 0; slot < s.Random.Length; slot++) Deal(s, slot);
            }
        }

        /// <summary>The match data of a side (10054), at the start and again on a rejoin.</summary>
        static Msg MatchData(Room room, Side s)
        {
            Side o = Other(room, s);
            var soldiers = new List<object>();
            foreach (var kv in s.Soldiers) { soldiers.Add(kv.Key); soldiers.Add(kv.Value); }
            var skills = new List<object>();
            foreach (var kv in s.Skills.Where(kv => Army(1).I(kv.Key, "FixedSkill") != 0)) { skills.Add(kv.Key); skills.Add(kv.Value); }
            return new Msg(10054)
            {
                ["playerId"] = o.Id, ["playerName"] = o.Name, ["headURL"] = o.Head, ["headFrame"] = o.Frame, ["playerLv"] = o.Level,
                ["rankStage"] = o.Stage, ["startTime"] = Ms(room.Start), ["isAI"] = o.P == null ? 1 : 0, ["myPos"] = s.Group + 1, ["resNum"] = s.Res,
                ["mySpawnPos"] = Spawns[s.Group], ["otherSpawnPos"] = Spawns[o.Group], ["flagPos"] = FlagPos, ["soldiers"] = soldiers, ["skills"] = skills
            };
        }

        /// <summary>Deals a slot's skill (the slot of its SkillBG) from the side's skills of that slot in
        /// the table's order, each deal the next one (10168).</summary>
        static void Deal(Side s, int slot)
        {
            Table t = Army(1);
            List<string> pool = s.Skills.Keys.Where(k => t.I(k, "FixedSkill") == 0 && t.I(k, "SkillBG") == slot + 1).OrderBy(k => t.Keys.IndexOf(k)).ToList();
            if (pool.Count == 0) return;
            s.Random[slot] = pool[(pool.IndexOf(s.Random[slot]) + 1) % pool.Count];
            Dealt(s, slot);
        }

        /// <summary>Tells the side the skill its slot holds (10168).</summary>
        static void Dealt(Side s, int slot)
        {
            s.P?.Send(new Msg(10168) { ["playerId"] = s.Id, ["randomSkills"] = new List<object> { s.Random[slot], s.Skills[s.Random[slot]] } });
        }

        /// <summary>Each second: resources grow, poison bites, the flag moves, the time runs out.</summary>
        static void Second(Room room, DateTime now)
        {
            foreach (Side s in room.Sides)
            {
                float cap = 100 * s.ResLv;
                if (s.Res >= cap) continue;
                s.Res = (float)Math.Min(cap, s.Res + ResRate * s.ResLv);
                s.P?.Send(new Msg(10060) { ["resNum"] = s.Res });
            }
            foreach (Fighter f in room.Units.Values.ToList())
            {
                if (f.Poison > 0 && f.PoisonUntil > now) Hurt(room, f, f.Poison);
            }
            int[] there = new int[2];
            foreach (Fighter f in room.Units.Values) there[f.Side.Group] += f.AtFlag ? 1 : 0;
            Side taker = there[0] > 0 && there[1] == 0 ? room.Sides[0] : there[1] > 0 && there[0] == 0 ? room.Sides[1] : null;
            if (taker != null && taker.BlockedUntil <= now)
            {
                float before = room.Progress;
                if (room.Holder == null || room.Holder == taker)
                {
                    room.Holder = taker;
                    room.Progress = (float)Math.Min(100, room.Progress + FlagRate);
                }
                else if ((room.Progress = (float)Math.Max(0, room.Progress - FlagRate)) == 0) room.Holder = taker;
                if (room.Progress != before) SetFlag(room, room.Holder, room.Progress);
            }
            if (room.Progress < 100) room.FullSince = default;
            else if (room.FullSince == default) room.FullSince = now;
            if (room.FullSince != default && (now - room.FullSince).TotalSeconds >= FlagHold) End(room, room.Holder);
            else if ((now - room.Start).TotalSeconds >= MatchTime) End(room, room.Progress > 0 ? room.Holder : null);
        }

        static void SetFlag(Room room, Side holder, float progress)
        {
            room.Holder = holder;
            room.Progress = progress;
            Tell(room, new Msg(10068) { ["playerId"] = holder.Id, ["progress"] = progress });
        }

        /// <summary>The side a request speaks for: the player's, or the AI's when the player's client
        /// plays the AI against it (its playerId).</summary>
        static Side SideOf(Player p, string playerId)
        {
            Room room = p.Room;
            if (room?.Sides == null || room.Start == default || room.Over) return null;
            Side mine = room.Sides.First(s => s.P == p), other = Other(room, mine);
            return playerId == other.Id && other.P == null ? other : playerId == mine.Id || playerId.Length == 0 ? mine : null;
        }

        static Fighter Unit(Player p, string uid)
        {
            Room room = p.Room;
            return room?.Sides != null && !room.Over && room.Units.TryGetValue(uid, out Fighter f) ? f : null;
        }

        /// <summary>Deploys a soldier of the side's formation for its level's Consume (SoldierPropertyTable); the
        /// AI's side at the level the request names.</summary>
        static void On10055(Player p, Req r)
        {
            Side s = SideOf(p, r.S("playerId"));
            string id = r.S("soldierId");
            if (s == null || !s.Soldiers.TryGetValue(id, out int level)) return;
            if (s.P == null && r.I("level") > 0) level = r.I("level");
            string lvId = LevelIds(0, id)[level - 1];
            Table t = T("SoldierPropertyTable");
            if (s.Res < t.I(lvId, "Consume"))
            {
                s.P?.Send(new Msg(20008) { ["code"] = Code.ShortageResource });
                return;
            }
            s.Res -= t.I(lvId, "Consume");
            var f = new Fighter { Uid = "s" + ++s_Uids, SoldierId = id, LvId = lvId, Level = level, Side = s, Hp = t.I(lvId, "HP"), Pos = Spawns[s.Group] };
            f.MaxHp = f.Hp;
            p.Room.Units[f.Uid] = f;
            Tell(p.Room, new Msg(10056)
            {
                ["code"] = 1, ["soldierId"] = id, ["playerId"] = s.Id, ["soldierUid"] = f.Uid, ["hp"] = f.Hp, ["maxHp"] = f.MaxHp,
                ["level"] = level, ["hasBomb"] = "0", ["curweanpon"] = Weapon(s.P, id)
            });
            s.P?.Send(new Msg(10060) { ["resNum"] = s.Res });
            if (s.P != null) Deed(s.P, DeedSoldier, 1);
        }

        /// <summary>The weapon skin (SkinType 2) the player wears on the soldier, else its free one.</summary>
        static string Weapon(Player p, string soldier)
        {
            if (p != null && p.SkinWorn.TryGetValue(soldier + "_2", out string worn)) return worn;
            Table t = T("SkinTable");
            return First(t.Keys.FindAll(k => t.S(k, "SoldierId") == soldier && t.I(k, "SkinType") == 2 && t.I(k, "FragmentCount") == 0));
        }

        /// <summary>A unit's position; its side's client tells it, the other client follows (10058).</summary>
        static void On10057(Player p, Req r)
        {
            Fighter f = Unit(p, r.S("objUid"));
            if (f == null) return;
            f.Pos = r.S("pos");
            f.Rot = r.S("rot");
            foreach (Side s in p.Room.Sides.Where(s => s.P != null && s.P != p))
                s.P.Send(new Msg(10058) { ["soldierUid"] = f.Uid, ["pos"] = f.Pos, ["rot"] = r.S("rot") });
        }

        /// <summary>A unit reached the flag: it holds it from now, and stands (10066).</summary>
        static void On10065(Player p, Req r)
        {
            Fighter f = Unit(p, r.S("objUid"));
            if (f == null) return;
            f.AtFlag = true;
            Tell(p.Room, new Msg(10066) { ["objUid"] = f.Uid });
        }

        static void On10165(Player p, Req r)
        {
            Fighter f = Unit(p, r.S("soldierId"));
            if (f == null) return;
            foreach (Side s in p.Room.Sides.Where(s => s.P != null && s.P != p))
                s.P.Send(new Msg(10166) { ["soldierId"] = f.Uid, ["state"] = r.I("state"), ["enemyUid"] = r.S("enemyUid") });
        }

        /// <summary>Hp down by damage (up for a negative one); a unit at 0 is gone (10064 tells both).</summary>
        static void Hurt(Room room, Fighter f, float damage)
        {
            f.Hp = Math.Max(0, Math.Min(f.MaxHp, f.Hp - damage));
            Tell(room, new Msg(10064) { ["soldierUid"] = f.Uid, ["hp"] = f.Hp });
            if (f.Hp <= 0) room.Units.Remove(f.Uid);
        }

        static List<Fighter> Targets(Player p, Req r)
        {
            return r.List("targetUid").Select(uid => Unit(p, uid)).Where(f => f != null).Distinct().ToList();
        }

        /// <summary>A unit's hit (objUid: its uid; the Damage of its level) or a cast skill (objUid 0).</summary>
        static void On10061(Player p, Req r)
        {
            if (r.S("objUid") != "0")
            {
                Fighter a = Unit(p, r.S("objUid"));
                List<Fighter> hit = Targets(p, r);
                if (a == null || hit.Count == 0) return;
                Tell(p.Room, new Msg(10062) { ["objUid"] = a.Uid, ["targetUid"] = hit.Select(f => f.Uid).ToList(), ["skillid"] = r.S("skillid") });
                foreach (Fighter f in hit) Hurt(p.Room, f, T("SoldierPropertyTable").I(a.LvId, "Damage"));
                return;
            }
            Cast(p, r);
        }

        /// <summary>A healer's tend: the target gains the healer's Damage in hp (10176 shows it).</summary>
        static void On10175(Player p, Req r)
        {
            Fighter a = Unit(p, r.S("soldierUid")), f = Unit(p, r.S("targetUid"));
            if (a == null || f == null) return;
            Hurt(p.Room, f, -T("SoldierPropertyTable").I(a.LvId, "Damage"));
            Tell(p.Room, new Msg(10176) { ["targetUid"] = f.Uid });
        }

        /// <summary>A bomb went off (the god's bomb, a carried one): its skill level's Damage to the targets.</summary>
        static void On10089(Player p, Req r)
        {
            int damage = T("SkillLvTable").I(r.S("skillLevelID"), "Damage");
            foreach (Fighter f in Targets(p, r)) Hurt(p.Room, f, damage);
        }

        static void On10075(Player p, Req r)
        {
            Side s = SideOf(p, "");
            if (s == null || s.ResLv >= 3) return;
            if (s.Res < 100 * s.ResLv)
            {
                p.Send(new Msg(20008) { ["code"] = Code.ShortageResource });
                return;
            }
            s.Res -= 100 * s.ResLv++;
            p.Send(new Msg(10076) { ["resNum"] = s.Res, ["level"] = s.ResLv });
        }

        static void On10023(Player p, Req r)
        {
            if (SideOf(p, "") != null) Tell(p.Room, new Msg(10024) { ["phizId"] = r.S("phizId"), ["index"] = r.S("index"), ["playerId"] = p.Id.ToString() });
        }

        /// <summary>A surrender, taken from MatchSucceed on, before the match data too.</summary>
        static void On10085(Player p, Req r)
        {
            Room room = p.Room;
            if (room?.Sides != null && !room.Over) End(room, Other(room, room.Sides.First(s => s.P == p)));
        }

        /// <summary>A client back after losing its connection resumes its player on the new one (as a
        /// login takes over another's), and hears of its match still running (10078; "0": none).</summary>
        static void On10077(Session s, Req r)
        {
            Player p = Find(r.L("playerId"));
            if (p == null) return;
            if (s.Player != null && s.Player != p) LogOut(s.Player);
            if (p.Session != null && p.Session != s)
            {
                p.Session.Send(new Msg(10084) { ["code"] = Code.RepeatLogin });
                LogOut(p);
            }
            p.Session = s;
            s.Player = p;
            s.Resumed = true;
            s.Send(new Msg(10078) { ["roomId"] = p.RoomId });
        }

        /// <summary>Rejoining the running match (10080). A client that logged in afresh loads the match
        /// scene and gets the match once it is loaded; one that resumed its connection still has the
        /// scene and asks for it (10053).</summary>
        static void On10079(Player p, Req r)
        {
            bool running = SideOf(p, "") != null;
            p.Send(new Msg(10080) { ["code"] = running ? 1 : 0 });
            if (running && !p.Session.Resumed) p.Room.Later.Add((DateTime.UtcNow.AddSeconds(LoadTime), () => On10053(p, null)));
        }

        /// <summary>The match back: its data, the dealt skills, and (10082) every unit with its hp and
        /// place, the flag, and the side's resources and their level.</summary>
        static void On10053(Player p, Req r)
        {
            Side s = SideOf(p, "");
            if (s == null) return;
            Room room = p.Room;
            p.Send(MatchData(room, s));
            for (int slot = 0; slot < s.Random.Length; slot++)
            {
                if (s.Random[slot] != null) Dealt(s, slot);
            }
            p.Send(new Msg(10082)
            {
                ["soldiers"] = room.Units.Values.Select(f => (object)new Dictionary<string, object>
                {
                    ["soldierId"] = f.SoldierId, ["playerId"] = f.Side.Id, ["objUid"] = f.Uid, ["hp"] = f.Hp, ["maxHp"] = f.MaxHp, ["level"] = f.Level,
                    ["pos"] = f.Pos, ["rot"] = f.Rot, ["curweanpon"] = Weapon(f.Side.P, f.SoldierId)
                }).ToList(),
                ["playerId"] = room.Holder?.Id ?? "0", ["progress"] = room.Progress, ["resNum"] = s.Res, ["resLevel"] = s.ResLv
            });
        }

        /// <summary>A dealt or fixed skill cast by its side: 10062 to both, its effect by its SkillGroup
        /// (SkillLvTable of its level: Damage, BuffId for Time ms, SkillR, AttackNum, WalkSpeed), and a
        /// random one's slot dealt anew.</summary>
        static void Cast(Player p, Req r)
        {
            Side s = SideOf(p, r.S("playerId"));
            string skill = r.S("skillid");
            if (s == null || !s.Skills.TryGetValue(skill, out int level)) return;
            Room room = p.Room;
            Side o = Other(room, s);
            int slot = Array.IndexOf(s.Random, skill);
            bool fixedOne = Army(1).I(skill, "FixedSkill") != 0;
            if (slot < 0 && !fixedOne) return;
            string lvId = LevelIds(1, skill)[level - 1];
            Table t = T("SkillLvTable");
            int group = t.I(lvId, "SkillGroup"), damage = t.I(lvId, "Damage"), time = t.I(lvId, "Time");
            if (fixedOne && (room.Holder != o || room.Progress <= 0)) return;
            List<Fighter> targets = Targets(p, r);
            string uid = "k" + ++s_Uids;
            var m = new Msg(10062) { ["objUid"] = "0", ["skillid"] = lvId, ["playerId"] = s.Id, ["pos"] = r.S("pos"), ["skillObjUid"] = uid, ["trapType"] = s_Random.Next(1, 4) };
            Fighter[] theirs = room.Units.Values.Where(f => f.Side == o).ToArray();
            DateTime now = DateTime.UtcNow;
            switch (group)
            {
                case 1: // 自爆机: walks from the spawn to the flag, then blows up there
                    room.Later.Add((now.AddSeconds(Distance(Spawns[s.Group], FlagPos) / (t.I(lvId, "WalkSpeed") / 100.0)), () =>
                    {
                        Tell(room, new Msg(10090) { ["skillLevelID"] = lvId, ["objUid"] = uid });
                        foreach (Fighter f in room.Units.Values.Where(f => f.Side == o && Distance(f.Pos, FlagPos) <= t.I(lvId, "SkillR") / 100f).ToList()) Hurt(room, f, damage);
                    }));
                    break;
                case 9: // 哈利路亚: the side's units healed to full
                    targets = room.Units.Values.Where(f => f.Side == s).ToList();
                    break;
                case 12: // 反滚吧: the target is thrown off the field
                    targets.ForEach(f => room.Units.Remove(f.Uid));
                    break;
                case 13: // 神之手: the flag taken back from the other side
                    SetFlag(room, s, 0);
                    break;
                case 14: // 惊喜陷阱: lies in wait for Time ms
                    room.Traps[uid] = (int)m["trapType"];
                    room.Later.Add((now.AddMilliseconds(time), () => room.Traps.Remove(uid)));
                    break;
                case 15: // 暴怒娃娃: strikes the nearest of the other side within SkillR each second for Time ms
                    for (int i = 1; i <= time / 1000; i++)
                        room.Later.Add((now.AddSeconds(i), () =>
                        {
                            Fighter f = room.Units.Values.Where(x => x.Side == o && Distance(x.Pos, r.S("pos")) <= t.I(lvId, "SkillR") / 100f).OrderBy(x => Distance(x.Pos, r.S("pos"))).FirstOrDefault();
                            if (f == null) return;
                            Tell(room, new Msg(10062) { ["objUid"] = uid, ["targetUid"] = new List<string> { f.Uid }, ["skillid"] = lvId });
                            Hurt(room, f, damage);
                        }));
                    break;
                case 16: // 嗜咬者: at the flag it leaps on up to AttackNum of the other side, who bleed
                    room.Later.Add((now.AddSeconds(Distance(Spawns[s.Group], FlagPos) / (t.I(lvId, "WalkSpeed") / 100.0)), () =>
                    {
                        List<Fighter> bitten = room.Units.Values.Where(f => f.Side == o).Take(t.I(lvId, "AttackNum")).ToList();
                        Tell(room, new Msg(10136) { ["summoneduid"] = uid, ["soldiers"] = bitten.Select(f => f.Uid).ToList() });
                        foreach (Fighter f in bitten) Buff(room, f, t.S(lvId, "BuffId"), lvId, time, 1);
                    }));
                    break;
                case 17: // 大猩猩王: throws the other side's units at the flag back towards their spawn
                    List<Fighter> thrown = theirs.Where(f => f.AtFlag).ToList();
                    thrown.ForEach(f => f.AtFlag = false);
                    room.Later.Add((now.AddSeconds(1), () => Tell(room, new Msg(10134)
                    {
                        ["skillObj"] = uid, ["soldiers"] = thrown.Select(f => (object)new Dictionary<string, object> { ["soldierId"] = f.Uid, ["pos"] = o.Group == 0 ? "0,0,-8" : "0,0,8" }).ToList()
                    })));
                    break;
                case 19: // 干扰: the other side gains no flag for Time ms
                    o.BlockedUntil = now.AddMilliseconds(time);
                    break;
            }
            m["targetUid"] = targets.Select(f => f.Uid).ToList();
            Tell(room, m);
            foreach (Fighter f in targets)
            {
                if (group == 9) Hurt(room, f, -f.MaxHp);
                else if (group != 12 && damage != 0) Hurt(room, f, damage);
                if (room.Units.ContainsKey(f.Uid)) Buff(room, f, t.S(lvId, "BuffId"), lvId, time, group == 7 ? t.I(lvId, "AttackNum") : 0);
            }
            if (slot >= 0) Deal(s, slot);
            Deed(p, DeedSkill, 1);
        }

        /// <summary>A buff (BuffTable) on a unit for ms (10072), taken off when it ends (10074); poison
        /// (DropBlood) takes hp each second; fear sends the unit home, off the flag.</summary>
        static void Buff(Room room, Fighter f, string buff, string lvId, int ms, int poison)
        {
            if (buff.Length == 0 || buff == "0" || ms <= 0) return;
            DateTime until = DateTime.UtcNow.AddMilliseconds(ms);
            Tell(room, new Msg(10072) { ["objUid"] = f.Uid, ["buffId"] = buff, ["skillId"] = lvId, ["time"] = ms });
            int type = T("BuffTable").I(buff, "Type");
            if (type == 6) { f.Poison = Math.Max(poison, 1); f.PoisonUntil = until; }
            if (type == 4) f.AtFlag = false;
            room.Later.Add((until, () => Tell(room, new Msg(10074) { ["objUid"] = f.Uid, ["buffId"] = buff })));
        }

        /// <summary>A unit of the other side stepped on a trap: thrown SkillR away, blown up for the
        /// skill's Damage, or slowed (buff 5) for its Time; the trap is used up (10132).</summary>
        static void On10131(Player p, Req r)
        {
            Fighter f = Unit(p, r.S("soldierId"));
            string trap = r.S("trapid");
            if (f == null || !p.Room.Traps.TryGetValue(trap, out int type)) return;
            p.Room.Traps.Remove(trap);
            string lvId = LevelIds(1, "24001")[0];
            Table t = T("SkillLvTable");
            Tell(p.Room, new Msg(10132) { ["trapid"] = trap, ["soldierId"] = f.Uid, ["traptype"] = type, ["distance"] = t.I(lvId, "SkillR"), ["num"] = 0 });
            if (type == 1) f.AtFlag = false;
            if (type == 2) Hurt(p.Room, f, t.I(lvId, "Damage"));
            if (type == 3) Buff(p.Room, f, "5", lvId, t.I(lvId, "Time"), 0);
        }

        static float Distance(string a, string b)
        {
            float[] x = Array.ConvertAll(a.Split(','), v => float.Parse(v, CultureInfo.InvariantCulture)), y = Array.ConvertAll(b.Split(','), v => float.Parse(v, CultureInfo.InvariantCulture));
            return (float)Math.Sqrt((x[0] - y[0]) * (x[0] - y[0]) + (x[2] - y[2]) * (x[2] - y[2]));
        }

        /// <summary>The end: each player's trophies (and dan), wins, rewards (coins, exp, a box of the
        /// stage's SeasonRewards row on a win), record, tasks and achievements, then 10070.</summary>
        static void End(Room room, Side winner)
        {
            room.Over = true;
            s_Rooms.Remove(room.Id);
            var record = new Record { Winner = winner?.Id ?? "0" };
            foreach (Side s in room.Sides)
            {
                Player p = s.P;
                int result = winner == null ? 0 : winner == s ? 1 : -1;
                if (p != null)
                {
                    int stage = p.Stage, before = p.Trophy;
                    SetTrophy(p, p.Trophy + (result > 0 ? WinTrophy : result < 0 ? -LoseTrophy : 0));
                    s.WinTrophy = p.Trophy - before;
                    if (result > 0) { p.WinNum++; p.SeasonWin++; }
                    var items = new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(ItemKind.CoinId, result > 0 ? WinCoin : result < 0 ? LoseCoin : DrawCoin) };
                    string box = T("SeasonRewards").S(stage + "_" + p.StageLevel + "_" + Season(p, new Msg(0))["seasonId"], "RewardID");
                    if (result > 0 && box.Length > 0 && p.Items.Values.Count(i => T("ItemTable").I(i.Id, "ItemType") == ItemKind.Box) < BoxSlots) items.Add(new KeyValuePair<string, int>(box, 1));
                    int exp = result > 0 ? WinExp : result < 0 ? LoseExp : DrawExp;
                    items.Add(new KeyValuePair<string, int>(ItemKind.ExpId, exp));
                    Grant(p, items);
                    Deed(p, DeedMatch, 1);
                    if (result > 0) Deed(p, DeedWin, 1);
                    bool first = p.Stage > p.TopStage;
                    p.TopStage = Math.Max(p.TopStage, p.Stage);
                    p.Room = null;
                    p.RoomId = "0";
                    p.Send(new Msg(10070)
                    {
                        ["playerId"] = record.Winner, ["trophy"] = p.Trophy, ["stage"] = p.Stage, ["stageLevel"] = p.StageLevel, ["winNum"] = p.WinNum,
                        ["firstStage"] = first ? 1 : 0, ["seasonWin"] = p.SeasonWin, ["exp"] = exp
                    });
                    p.Records.Add(record);
                }
                record.Players.Add(new Dictionary<string, object>
                {
                    ["playerId"] = s.Id, ["name"] = s.Name, ["level"] = p?.Level ?? s.Level, ["headId"] = s.Head, ["headFrame"] = s.Frame,
                    ["stage"] = p?.Stage ?? s.Stage, ["trophy"] = p?.Trophy ?? s.Trophy, ["winTrophy"] = s.WinTrophy, ["soldiers"] = s.Soldiers.Keys.ToList()
                });
            }
        }
    }

    /// <summary>A side of a match: a player or the AI, its formation's soldiers and its skills (id -> level).</summary>
    public class Side
    {
        public Player P;
        public string Id, Name, Head, Frame;
        public int Level, Stage, Trophy, Group, WinTrophy, ResLv = 1;
        public float Res;
        public readonly Dictionary<string, int> Soldiers = new Dictionary<string, int>(), Skills = new Dictionary<string, int>();
        /// <summary>The skill dealt in each of the three random slots.</summary>
        public readonly string[] Random = new string[3];
        public DateTime BlockedUntil;
    }

    /// <summary>A deployed soldier as the server keeps it.</summary>
    public class Fighter
    {
        public string Uid, SoldierId, LvId, Pos, Rot = "0,0,0";
        public Side Side;
        public float Hp, MaxHp;
        public bool AtFlag;
        public int Poison, Level;
        public DateTime PoisonUntil;
    }

    public partial class Room
    {
        public Side[] Sides;
        public DateTime Matched, Start, NextSecond, FullSince;
        public bool Over;
        public Side Holder;
        public float Progress;
        public readonly Dictionary<string, Fighter> Units = new Dictionary<string, Fighter>();
        public readonly Dictionary<string, int> Traps = new Dictionary<string, int>();
        public readonly List<(DateTime at, Action act)> Later = new List<(DateTime, Action)>();
    }
}
