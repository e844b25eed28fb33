// Stand-in for the game's HTTP server: playing (GameStart, GameEndS with its signature, the map's
// loadstageinfo) and the missions that games advance.
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        static readonly int[] ChestScore = { 0, 0, 0, 0, 0, 10, 50, 100, 200, 500 }; // ScenePlayMatch3.bonusAmt
        readonly Random rng = new Random();

        void RegisterPlay()
        {
            cmds["GameStart"] = GameStart;
            cmds["GameEndS"] = GameEnd;
            cmds["loadstageinfo"] = LoadStageInfo;
        }

        JToken Stage(int no) => CatItem("stages", "stage_no", no);
        int StageCount => CatList("stages").Count;
        JToken ItemPack(string name) => CatItem("item1_packages", "package_name", name);

        static JObject StageJson(JToken s) => new JObject
        {
            // config_file carries the level config itself (M3Table's format), as JSON text.
            ["config_file"] = s["config_file"].ToString(Newtonsoft.Json.Formatting.None),
            ["stage_no"] = N(s, "stage_no"), ["star1"] = N(s, "star1"), ["star2"] = N(s, "star2"), ["star3"] = N(s, "star3"),
            ["ndino"] = N(s, "ndino")
        };

        JObject GameJson(GameRec g, UserRec u)
        {
            var o = new JObject
            {
                ["gameID"] = g.gameID, ["user_id"] = u.userID.ToString(), ["stage"] = g.stage, ["findchar"] = g.findchar,
                ["coininstage"] = g.coininstage, ["coin"] = g.coin, ["score"] = g.score, ["star"] = g.star, ["isclear"] = g.isclear,
                ["end"] = g.ended ? 1 : 0, ["endtime"] = g.endtime, ["created_on"] = Epoch(g.created),
                ["item01_p"] = N(ItemPack("ITEM_01"), "diamonds"), ["item01_2p"] = N(ItemPack("2ND_ITEM_01"), "diamonds"),
                ["bonus"] = new JArray(g.bonus)
            };
            for (int i = 1; i <= 5; i++) o["item" + i] = u.items[i];
            if (g.ended) o["endgame_on"] = Epoch(g.endedOn);
            return o;
        }

        /// <summary>
        /// RQGameStart: stage 0 is the player's next stage (max_stage). Takes one heart (none left:
        /// the no_energy failure), picks the hero and answers game, stage, user and token.
        /// </summary>
        Reply GameStart(Req r)
        {
            var u = Auth(r);
            int no = r.I("stage");
            if (no <= 0) no = Math.Min(u.max_stage, StageCount);
            var s = Stage(no);
            if (s == null) throw new Fail(8, "no_stage", "This stage does not exist", "ไม่มีด่านนี้");
            if (no > u.max_stage) throw new Fail(8, "stage_locked", "This stage is still locked", "ด่านนี้ยังไม่ปลดล็อก");
            if (u.energy <= 0) throw new Fail(9, "no_energy", "You have no hearts left", "หัวใจหมดแล้ว");
            if (u.energy >= N(cat, "energy_max")) u.energyTime = DateTime.Now;
            u.energy--;
            u.playtime++;
            var g = new GameRec
            {
                gameID = (nextGame++).ToString(), userID = u.userID, stage = no,
                findchar = rng.Next(Math.Max(1, N(s, "ndino"))), coininstage = N(s, "coininstage")
            };
            games.Add(g);
            return OkUser(u, r, new JObject { ["game"] = GameJson(g, u), ["stage"] = StageJson(s) });
        }

        /// <summary>The signature ScenePlayMatch3 sends: SceneShopDiamond.Md5Sum of this text.</summary>
        static string Signature(Req r) =>
            r.I("score") + "x" + r.I("useitem1") + "x" + r.I("useitem2") + "x" + r.I("dino1") + "x" + r.I("raw_x")
            + r.I("useitem1") + r.I("useitem2") + r.I("useitem3") + r.I("useitem4") + r.I("useitem5")
            + r.I("dino2") + r.I("dino3") + r.I("dino4") + r.I("dino5") + r.I("dino6");

        static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

        /// <summary>
        /// RQGameEnd: checks the game and the signature, records score, stars and clear, takes the
        /// used items, pays the coins picked up (at most the stage's), the chests, and on the first
        /// clear the stage reward; raises max_stage; answers game, stage_reward, clr_missions, user.
        /// </summary>
        Reply GameEnd(Req r)
        {
            var u = Auth(r);
            var g = games.FirstOrDefault(x => x.gameID == r.S("game_id"));
            if (g == null || g.userID != u.userID) throw new Fail(7, "no_game", "This game was not started", "ไม่พบเกมนี้");
            if (g.ended) throw new Fail(7, "game_ended", "This game has already ended", "เกมนี้จบไปแล้ว");
            int score = r.I("score");
            if (!string.Equals(r.S("sig"), Md5(Signature(r)), StringComparison.OrdinalIgnoreCase) || r.I("raw_x") != 2 * (score + 108))
                throw new Fail(7, "bad_signature", "The game result could not be verified", "ไม่สามารถยืนยันผลการเล่นได้");

            var before = MissionProgress(u);
            var s = Stage(g.stage);
            for (int i = 1; i <= 5; i++) u.items[i] = Math.Max(0, u.items[i] - Math.Max(0, r.I("useitem" + i)));
            g.ended = true; g.endedOn = DateTime.Now; g.endtime = r.I("endtime");
            g.isclear = r.I("isclear") > 0 ? 1 : 0;
            g.coin = Math.Clamp(r.I("coin"), 0, g.coininstage);
            u.coin += g.coin;
            int chests = Math.Clamp(r.I("chest"), 0, 5);
            for (int i = 0; i < chests; i++)
            {
                int idx = rng.Next(ChestScore.Length);
                g.bonus.Add(idx);
                if (idx < 5) u.items[idx + 1]++; else score += ChestScore[idx];
            }
            g.score = Math.Max(0, score);
            g.star = g.isclear == 0 ? 0 : 1 + (g.score >= N(s, "star2") ? 1 : 0) + (g.score >= N(s, "star3") ? 1 : 0);
            JObject stageReward = null;
            if (g.isclear == 1)
            {
                u.max_stage = Math.Max(u.max_stage, Math.Min(g.stage + 1, StageCount));
                if (u.rewardedStages.Add(g.stage) && s?["reward"] != null)
                {
                    Pay(u, s["reward"]);
                    stageReward = RewardJson(s["reward"]);
                }
            }
            var after = MissionProgress(u);
            var cleared = new JArray(CatList("missions").Where(m => before[N(m, "mission_id")] < 100 && after[N(m, "mission_id")] >= 100)
                .Select(m => MissionJson(m, u, after)));
            var d = new JObject { ["game"] = GameJson(g, u), ["clr_missions"] = cleared };
            if (stageReward != null) d["stage_reward"] = stageReward;
            return OkUser(u, r, d);
        }

        /// <summary>The map: per stage played, the best stars and the stage reward once it was paid.</summary>
        Reply LoadStageInfo(Req r)
        {
            var u = Auth(r);
            var stars = new JArray();
            foreach (var grp in games.Where(g => g.userID == u.userID && g.ended).GroupBy(g => g.stage).OrderBy(x => x.Key))
            {
                var o = new JObject { ["stage"] = grp.Key, ["star"] = grp.Max(g => g.star) };
                var s = Stage(grp.Key);
                if (u.rewardedStages.Contains(grp.Key) && s?["reward"] != null) o["reward"] = RewardJson(s["reward"]);
                stars.Add(o);
            }
            return OkUser(u, r, new JObject { ["stars"] = stars });
        }

        // ---------------------------------------------------------------- missions
        /// <summary>Progress in percent per mission: kind clear_stage, play_games, total_score or coins.</summary>
        Dictionary<int, int> MissionProgress(UserRec u)
        {
            var mine = games.Where(g => g.userID == u.userID && g.ended).ToList();
            var p = new Dictionary<int, int>();
            foreach (var m in CatList("missions"))
            {
                int target = Math.Max(1, N(m, "target"));
                int have = Str(m, "kind") switch
                {
                    "clear_stage" => mine.Any(g => g.isclear == 1 && g.stage >= target) ? target : 0,
                    "play_games" => mine.Count,
                    "total_score" => mine.Sum(g => g.score),
                    "coins" => mine.Sum(g => g.coin),
                    _ => 0
                };
                p[N(m, "mission_id")] = Math.Min(100, (int)(100L * have / target));
            }
            return p;
        }

        static JObject MissionJson(JToken m, UserRec u, Dictionary<int, int> progress)
        {
            int id = N(m, "mission_id");
            return new JObject
            {
                ["mission_id"] = id, ["mission_name_en"] = Str(m, "mission_name_en"), ["mission_name_th"] = Str(m, "mission_name_th"),
                ["cleared"] = progress[id] >= 100 ? 1 : 0, ["accepted"] = u.acceptedMissions.Contains(id) ? 1 : 0, ["progress"] = progress[id],
                ["coin"] = N(m, "coin"), ["diamonds"] = N(m, "diamonds"), ["energy"] = N(m, "energy"),
                ["item01"] = N(m, "item01"), ["item02"] = N(m, "item02"), ["item03"] = N(m, "item03"), ["item04"] = N(m, "item04"), ["item05"] = N(m, "item05")
            };
        }
    }
}
