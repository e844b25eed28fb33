// Stand-in for the game's HTTP server: the game's own ads (list, shares, views paid once per ad
// and player), the ads hub counters, ad-network reward reports and the share/follow diamonds.
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        void RegisterAds()
        {
            cmds["adsmeta"] = AdsMeta;
            cmds["admobclicked"] = AdmobClicked;
            cmds["LoadAds"] = LoadAds;
            cmds["shareads"] = ShareAds;
            cmds["AdsReport"] = AdsReport;
            cmds["freedaimond"] = FreeDiamond;
            cmds["shareddaimond"] = SharedDiamond;
        }

        static readonly string[] ShareKinds = { "shareline", "sharefb", "followfb" }; // isfb 0, 1, 2

        int AdCount(int adId, string kind) => adCounts.TryGetValue(adId, out var c) && c.TryGetValue(kind, out int n) ? n : 0;
        void BumpAd(int adId, string kind)
        {
            if (!adCounts.TryGetValue(adId, out var c)) adCounts[adId] = c = new Dictionary<string, int>();
            c[kind] = AdCount(adId, kind) + 1;
        }

        JObject AdJson(JToken a)
        {
            var o = (JObject)a.DeepClone();
            int id = N(a, "advertise_id");
            o["viewed"] = AdCount(id, "viewed");
            foreach (var k in new[] { "fb", "tw", "gg", "line" }) o["share_" + k] = AdCount(id, "share_" + k);
            o["start_time_1970"] = ParseEpoch(Str(a, "start_time")); o["end_time_1970"] = ParseEpoch(Str(a, "end_time"));
            return o;
        }

        int AdsPaidToday(UserRec u) => Daily(u, "ads_paid");
        bool CanBePaid(UserRec u, JToken a) => !u.paidAds.Contains(N(a, "advertise_id")) && AdsPaidToday(u) < N(cat["ads_meta"], "maxdooads_d");
        int AdmobLimit(string tag) => N(cat["admob"]?["limit_per_day"], tag) is int n && n > 0 ? n : N(cat["admob"]?["limit_per_day"], "default");

        Reply AdsMeta(Req r)
        {
            var u = Auth(r);
            var m = cat["ads_meta"];
            var meta = new JObject
            {
                ["fb_to_follow"] = Str(m, "fb_to_follow"),
                ["maxdooads"] = AdsPaidToday(u), ["maxdooads_d"] = N(m, "maxdooads_d"),
                ["RewardBasedVideoRewarded"] = Daily(u, "admob|RewardBasedVideoRewarded"), ["RewardBasedVideoRewarded_d"] = AdmobLimit("RewardBasedVideoRewarded")
            };
            foreach (var k in ShareKinds) { meta[k] = Daily(u, k); meta[k + "_d"] = N(cat["share"], "limit_per_day"); }
            return OkUser(u, r, new JObject { ["meta_ads"] = meta });
        }

        /// <summary>An ad-network reward or banner click (tag): pays stage_reward while under the day's limit, none after.</summary>
        Reply AdmobClicked(Req r)
        {
            var u = Auth(r);
            string tag = r.S("tag") == "" ? "banner" : r.S("tag");
            var d = new JObject();
            if (Daily(u, "admob|" + tag) < AdmobLimit(tag))
            {
                BumpDaily(u, "admob|" + tag);
                var reward = cat["admob"]?["reward"]?[tag] ?? cat["admob"]?["reward"]?["default"];
                Pay(u, reward);
                d["stage_reward"] = RewardJson(reward);
            }
            return OkUser(u, r, d);
        }

        Reply LoadAds(Req r)
        {
            var u = Auth(r);
            return OkUser(u, r, new JObject
            {
                ["ads_list"] = new JArray(CatList("ads").Select(AdJson)),
                ["ads_log_sum"] = new JObject { ["totalenergy_gain"] = u.adsEnergyGain.ToString(), ["totaldiamond_gain"] = u.adsDiamondGain.ToString() }
            });
        }

        /// <summary>data {token, advertise_id, sharename fb|tw|gg|line}: counts the share, answers data.advertised.</summary>
        Reply ShareAds(Req r)
        {
            var u = Auth(r);
            var a = CatItem("ads", "advertise_id", r.I("advertise_id"));
            if (a == null) throw new Fail(20, "no_ads", "This ad does not exist", "ไม่มีโฆษณานี้");
            string kind = r.S("sharename").ToLowerInvariant();
            if (kind != "fb" && kind != "tw" && kind != "gg" && kind != "line") throw new Fail(20, "bad_share", "Unknown share network", "ไม่รู้จักช่องทางแชร์นี้");
            BumpAd(N(a, "advertise_id"), "share_" + kind);
            return OkUser(u, r, new JObject { ["advertised"] = AdJson(a) });
        }

        /// <summary>
        /// A view of an ad: counted; paid once per ad and player while under the day's limit
        /// (isfinal 1 when no paid view is left), else tryanother_exceed.
        /// </summary>
        Reply AdsReport(Req r)
        {
            var u = Auth(r);
            var a = CatItem("ads", "advertise_id", r.I("advertise_id"));
            if (a == null) throw new Fail(20, "no_ads", "This ad does not exist", "ไม่มีโฆษณานี้");
            BumpAd(N(a, "advertise_id"), "viewed");
            if (!CanBePaid(u, a))
                throw new Fail(21, "tryanother_exceed", "You already got the reward of this ad today. Try another one.", "คุณได้รับรางวัลจากโฆษณานี้แล้ว ลองโฆษณาอื่น");
            u.paidAds.Add(N(a, "advertise_id"));
            BumpDaily(u, "ads_paid");
            int dia = N(a, "diamonds_reward"), hearts = N(a, "hearts_reward");
            u.diamond += dia; u.energy += hearts; u.adsDiamondGain += dia; u.adsEnergyGain += hearts;
            int isfinal = CatList("ads").Any(x => CanBePaid(u, x)) ? 0 : 1;
            return OkUser(u, r, new JObject { ["isfinal"] = isfinal, ["advertised"] = AdJson(a) });
        }

        /// <summary>freedaimond.cs: the next ad the player can still be paid for, its fields as strings (the game parses them).</summary>
        Reply FreeDiamond(Req r)
        {
            var u = Auth(r);
            var a = CatList("ads").FirstOrDefault(x => CanBePaid(u, x));
            if (a == null)
                throw new Fail(21, "tryanother_exceed", "No more free diamonds today", "วันนี้รับเพชรฟรีครบแล้ว");
            var ads = new JObject();
            foreach (var p in ((JObject)a).Properties()) ads[p.Name] = p.Value.ToString();
            return OkUser(u, r, new JObject { ["ads"] = ads });
        }

        /// <summary>data {isfb 0 line | 1 facebook | 2 follow, token}: the share reward while under the day's limit.</summary>
        Reply SharedDiamond(Req r)
        {
            var u = Auth(r);
            int isfb = r.I("isfb");
            if (isfb < 0 || isfb > 2) throw new Fail(22, "bad_share", "Unknown share network", "ไม่รู้จักช่องทางแชร์นี้");
            string kind = ShareKinds[isfb];
            if (Daily(u, kind) >= N(cat["share"], "limit_per_day"))
                throw new Fail(22, "share_exceed", "You have got all the share diamonds for today", "วันนี้รับเพชรจากการแชร์ครบแล้ว");
            BumpDaily(u, kind);
            var reward = cat["share"]?["reward"];
            Pay(u, reward);
            return OkUser(u, r, new JObject { ["stage_reward"] = RewardJson(reward) });
        }
    }
}
