// Stand-in for the game's HTTP server: rankings computed from recorded games, rewards list,
// missions (list, accept), the daily login bonus and the news pop-up.
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        void RegisterSocial()
        {
            cmds["GetAllRank"] = GetAllRank;
            cmds["getrewards"] = GetRewards;
            cmds["loadmissions"] = r => { var u = Auth(r); var p = MissionProgress(u); return OkUser(u, r, new JObject { ["clr_missions"] = new JArray(CatList("missions").Select(m => MissionJson(m, u, p))) }); };
            cmds["acceptmission"] = AcceptMission;
            cmds["getloginbonus"] = LoginBonus;
            cmds["GetNews"] = r => Ok(new JObject { ["news_list"] = new JArray(CatList("news").Select(n => new JObject { ["img"] = Str(n, "img"), ["link"] = Str(n, "link"), ["is_link"] = Str(n, "is_link") })) });
        }

        // ---------------------------------------------------------------- ranking
        /// <summary>
        /// Daily, weekly (from Monday) and monthly rankings and the period before each: every
        /// player's best score of the period, highest first; "my" holds the asking player's row.
        /// </summary>
        Reply GetAllRank(Req r)
        {
            var u = Auth(r);
            DateTime day = DateTime.Today;
            DateTime week = day.AddDays(-(((int)day.DayOfWeek + 6) % 7));
            DateTime month = new DateTime(day.Year, day.Month, 1);
            JObject Periods(DateTime d0, DateTime d1, DateTime w0, DateTime w1, DateTime m0, DateTime m1) => new JObject
            {
                ["dialy"] = RankList(u, d0, d1), ["weekly"] = RankList(u, w0, w1), ["monthly"] = RankList(u, m0, m1)
            };
            return OkUser(u, r, new JObject
            {
                ["ranking"] = Periods(day, day.AddDays(1), week, week.AddDays(7), month, month.AddMonths(1)),
                ["prev_ranking"] = Periods(day.AddDays(-1), day, week.AddDays(-7), week, month.AddMonths(-1), month)
            });
        }

        JObject RankList(UserRec me, DateTime from, DateTime to)
        {
            var rows = games.Where(g => g.ended && g.endedOn >= from && g.endedOn < to)
                .GroupBy(g => g.userID)
                .Select(grp => (user: users[grp.Key], score: grp.Max(g => g.score), at: grp.Where(g => g.score == grp.Max(x => x.score)).Min(g => g.endedOn)))
                .OrderByDescending(x => x.score).ThenBy(x => x.at).ToList();
            JObject Row(int i) => new JObject
            {
                ["user_id"] = rows[i].user.userID.ToString(), ["username"] = rows[i].user.username, ["fbid"] = rows[i].user.fbid,
                ["fbimg"] = rows[i].user.fbimg, ["gender"] = rows[i].user.gender.ToString(),
                ["score"] = rows[i].score.ToString(), ["rank"] = (i + 1).ToString()
            };
            var all = new JArray();
            for (int i = 0; i < rows.Count && i < Math.Max(1, N(cat, "ranking_size")); i++) all.Add(Row(i));
            var my = new JArray();
            int mine = rows.FindIndex(x => x.user.userID == me.userID);
            if (mine >= 0) my.Add(Row(mine));
            return new JObject { ["my"] = my, ["all"] = all };
        }

        Reply GetRewards(Req r)
        {
            var u = Auth(r);
            var list = new JArray();
            foreach (var x in CatList("rewards"))
            {
                var o = (JObject)x.DeepClone();
                o["start_time_1970"] = ParseEpoch(Str(x, "start_time")); o["end_time_1970"] = ParseEpoch(Str(x, "end_time"));
                list.Add(o);
            }
            return OkUser(u, r, new JObject { ["rewards_list"] = list });
        }

        /// <summary>RQacceptmission: pays a cleared mission's reward once per player.</summary>
        Reply AcceptMission(Req r)
        {
            var u = Auth(r);
            var m = CatItem("missions", "mission_id", r.I("mission_id"));
            if (m == null) throw new Fail(30, "no_mission", "This mission does not exist", "ไม่มีภารกิจนี้");
            var p = MissionProgress(u);
            if (p[N(m, "mission_id")] < 100) throw new Fail(32, "mission_not_cleared", "This mission is not cleared yet", "ภารกิจนี้ยังไม่สำเร็จ");
            if (!u.acceptedMissions.Add(N(m, "mission_id")))
                throw new Fail(31, "mission_accepted", "You have already accepted this mission", "คุณรับภารกิจนี้แล้ว");
            Pay(u, m);
            return OkUser(u, r, new JObject { ["clr_missions"] = new JArray(MissionJson(m, u, p)) });
        }

        /// <summary>
        /// Login bonus: consecutive days count up through login_rewards (a missed day starts over at
        /// day 1); the first call of a day pays that day's reward and answers it as item_today.
        /// </summary>
        Reply LoginBonus(Req r)
        {
            var u = Auth(r);
            var rewards = CatList("login_rewards");
            var d = new JObject { ["login_rewards"] = new JArray(rewards.Select(RewardJson)) };
            if (u.lastBonusDay != DateTime.Today && rewards.Count > 0)
            {
                u.bonusNo = u.lastBonusDay == DateTime.Today.AddDays(-1) && u.bonusNo < rewards.Count ? u.bonusNo + 1 : 1;
                u.lastBonusDay = DateTime.Today;
                Pay(u, rewards[u.bonusNo - 1]);
                d["item_today"] = RewardJson(rewards[u.bonusNo - 1]);
            }
            d["Login_bonus_log"] = new JObject { ["reward_no"] = u.bonusNo };
            return OkUser(u, r, d);
        }
    }
}
