// The server stand-in's standings: the trophy ranking, the player's match records, the season
// reward.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public static partial class Game
    {
        const int RankPage = 20;

        /// <summary>A page of the players by trophies (then by id): 10010's flat [rank from 0, name,
        /// trophies, id, ...] from position start (the first page for start 0 or 1).</summary>
        static void On10009(Player p, Req r)
        {
            var order = new List<Player>(s_Players);
            order.Sort((x, y) => x.Trophy != y.Trophy ? y.Trophy - x.Trophy : x.Id - y.Id);
            int start = Math.Max(0, r.I("start") <= 1 ? 0 : r.I("start"));
            var rank = new List<object>();
            for (int i = start; i < order.Count && i < start + RankPage; i++)
            {
                rank.Add(i);
                rank.Add(order[i].Name);
                rank.Add(order[i].Trophy);
                rank.Add(order[i].Id);
            }
            p.Send(new Msg(10010) { ["myRank"] = order.IndexOf(p) + 1, ["rank"] = rank });
        }

        static void On10185(Player p, Req r)
        {
            var list = new List<object>();
            foreach (Record record in p.Records)
            {
                list.Add(new Dictionary<string, object>
                {
                    ["winner"] = record.Winner, ["time"] = Ms(DateTime.UtcNow) - Ms(record.Time), ["players"] = record.Players
                });
            }
            p.Send(new Msg(10186) { ["records"] = list });
        }

        /// <summary>The season reward (SpecialReward's RewardID item), once, when the season's wins reach
        /// the NumberWins of the player's stage.</summary>
        static void On10177(Player p, Req r)
        {
            Table t = T("SpecialReward");
            string season = (string)Season(p, new Msg(0))["seasonId"];
            int[] wins = t.IA(season, "NumberWins");
            if (p.SeasonReceived || p.Stage < 1 || p.Stage > wins.Length || p.SeasonWin < wins[p.Stage - 1]) return;
            p.SeasonReceived = true;
            string reward = t.S(season, "RewardID");
            if (reward.Length > 0) Grant(p, new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(reward, 1) });
            p.Send(new Msg(10178) { ["seasonWin"] = p.SeasonWin, ["receive"] = 1 });
        }
    }

    /// <summary>A match as 10186 lists it: the winner's id, when, and each side's card (playerId, name,
    /// level, headId, headFrame, stage, trophy, winTrophy, soldiers).</summary>
    public class Record
    {
        public string Winner;
        public DateTime Time = DateTime.UtcNow;
        public readonly List<object> Players = new List<object>();
    }
}
