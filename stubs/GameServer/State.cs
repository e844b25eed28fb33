// Stand-in for the game's HTTP server: its in-memory state (users, tokens, games, orders, ad
// counts, uploads, saves), the catalogue file and the helpers the handlers share.
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal class UserRec
    {
        public int userID;
        public string username = "", email = "", password = "", fbid = "", fbimg = "";
        public int gender, birthdate, is_guest, coin, diamond, energy, max_stage = 1, playtime;
        public int[] items = new int[6]; // items[1..5]
        public DateTime energyTime = DateTime.Now, created = DateTime.Now;
        public string r_firstname = "", r_lastname = "", r_email = "", r_address = "", r_thaiid = "", r_tel = "";
        public int r_is_thaiid;
        // Counts per day ("yyyy-MM-dd|kind"), ads paid, missions accepted, codes redeemed, stage rewards paid.
        public Dictionary<string, int> daily = new Dictionary<string, int>();
        public HashSet<int> paidAds = new HashSet<int>(), acceptedMissions = new HashSet<int>(), rewardedStages = new HashSet<int>();
        public HashSet<string> redeemed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public int adsDiamondGain, adsEnergyGain, bonusNo;
        public DateTime? lastBonusDay;
    }

    internal class GameRec
    {
        public string gameID; public int userID, stage, findchar, coininstage;
        public bool ended; public int score, star, isclear, coin, endtime;
        public List<int> bonus = new List<int>();
        public DateTime created = DateTime.Now, endedOn;
    }

    internal class OrderRec
    {
        public int order_id, userID, product_id, buy_price;
        public string status = "waiting", r_firstname, r_lastname, r_email, r_address, r_thaiid, r_tel, id_photo;
        public int r_is_thaiid;
        public DateTime created = DateTime.Now;
    }

    public partial class Server
    {
        JObject cat;
        readonly Dictionary<int, UserRec> users = new Dictionary<int, UserRec>();
        readonly Dictionary<string, int> tokens = new Dictionary<string, int>();
        readonly List<GameRec> games = new List<GameRec>();
        readonly List<OrderRec> orders = new List<OrderRec>();
        readonly Dictionary<int, Dictionary<string, int>> adCounts = new Dictionary<int, Dictionary<string, int>>();
        readonly Dictionary<string, byte[]> uploads = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> saves = new Dictionary<string, string>(StringComparer.Ordinal);
        readonly Dictionary<string, Dictionary<string, string>> pushRegs = new Dictionary<string, Dictionary<string, string>>();
        readonly List<(int userID, string package)> pendingPurchases = new List<(int, string)>();
        int nextUser = 1001, nextGame = 5001, nextOrder = 301, nextPurchase = 9001;

        /// <summary>The catalogue: GAME_SERVER_CATALOGUE, else catalogue.json beside the assembly.</summary>
        void LoadCatalogue()
        {
            string file = Environment.GetEnvironmentVariable("GAME_SERVER_CATALOGUE");
            if (string.IsNullOrEmpty(file))
            {
                string dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
                file = Path.Combine(string.IsNullOrEmpty(dir) ? AppContext.BaseDirectory : dir, "catalogue.json");
                if (!File.Exists(file)) file = Path.Combine(AppContext.BaseDirectory, "catalogue.json");
            }
            cat = JObject.Parse(File.ReadAllText(file));
        }

        JArray CatList(string key) => cat[key] as JArray ?? new JArray();
        JToken CatItem(string list, string key, object value) =>
            CatList(list).FirstOrDefault(t => string.Equals(t[key]?.ToString(), value?.ToString(), StringComparison.OrdinalIgnoreCase));
        static int N(JToken t, string key) { var v = t?[key]; if (v == null || v.Type == JTokenType.Null) return 0; int.TryParse(v.ToString(), out int i); return i; }
        static string Str(JToken t, string key) => t?[key]?.ToString() ?? "";
        static string Today() => DateTime.Now.ToString("yyyy-MM-dd");
        static long Epoch(DateTime d) => new DateTimeOffset(d).ToUnixTimeSeconds();
        static string Stamp(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss");

        // ---------------------------------------------------------------- users and tokens
        UserRec NewUser(string username, int isGuest)
        {
            var start = cat["new_user"] ?? new JObject();
            var u = new UserRec
            {
                userID = nextUser++, username = username, is_guest = isGuest,
                coin = N(start, "coin"), diamond = N(start, "diamond"), energy = N(start, "energy")
            };
            for (int i = 1; i <= 5; i++) u.items[i] = N(start, "item" + i);
            users[u.userID] = u;
            return u;
        }

        string IssueToken(UserRec u)
        {
            string t = Guid.NewGuid().ToString("N");
            tokens[t] = u.userID;
            return t;
        }

        UserRec FindToken(string token) =>
            token != null && tokens.TryGetValue(token.Trim(), out int id) && users.TryGetValue(id, out var u) ? u : null;

        /// <summary>The user of the request's token, or the failure with error_code 6 (the game goes back to the title).</summary>
        UserRec Auth(Req r)
        {
            var u = FindToken(r.S("token"));
            if (u == null) throw new Fail(6, "invalid_token", "Your session has expired. Please log in again.", "เซสชันหมดอายุ กรุณาเข้าสู่ระบบใหม่");
            Regen(u);
            return u;
        }

        /// <summary>Hearts come back one per energy_regen_minutes up to energy_max.</summary>
        void Regen(UserRec u)
        {
            int max = N(cat, "energy_max"), minutes = Math.Max(1, N(cat, "energy_regen_minutes"));
            if (u.energy >= max) { u.energyTime = DateTime.Now; return; }
            int n = (int)((DateTime.Now - u.energyTime).TotalMinutes / minutes);
            if (n <= 0) return;
            u.energy = Math.Min(max, u.energy + n);
            u.energyTime = u.energyTime.AddMinutes(n * minutes);
        }

        int Daily(UserRec u, string kind) => u.daily.TryGetValue(Today() + "|" + kind, out int n) ? n : 0;
        void BumpDaily(UserRec u, string kind) => u.daily[Today() + "|" + kind] = Daily(u, kind) + 1;

        /// <summary>Adds a reward (diamond, coin, energy, item1..5, or the item01..05/diamonds spellings).</summary>
        static void Pay(UserRec u, JToken reward)
        {
            if (reward == null) return;
            u.diamond += N(reward, "diamond") + N(reward, "diamonds");
            u.coin += N(reward, "coin");
            u.energy += N(reward, "energy");
            for (int i = 1; i <= 5; i++) u.items[i] += N(reward, "item" + i) + N(reward, "item0" + i);
        }

        /// <summary>A reward in the Stage_Reward shape.</summary>
        static JObject RewardJson(JToken reward)
        {
            var o = new JObject { ["diamond"] = N(reward, "diamond") + N(reward, "diamonds"), ["coin"] = N(reward, "coin"), ["energy"] = N(reward, "energy") };
            for (int i = 1; i <= 5; i++) o["item" + i] = N(reward, "item" + i) + N(reward, "item0" + i);
            return o;
        }

        static JObject UserJson(UserRec u) => new JObject
        {
            ["userID"] = u.userID, ["user_id"] = u.userID, ["username"] = u.username, ["email"] = u.email,
            ["fbid"] = u.fbid, ["fbimg"] = u.fbimg, ["gender"] = u.gender, ["birthdate"] = u.birthdate,
            ["is_guest"] = u.is_guest, ["coin"] = u.coin, ["diamond"] = u.diamond, ["energy"] = u.energy,
            ["item1"] = u.items[1], ["item2"] = u.items[2], ["item3"] = u.items[3], ["item4"] = u.items[4], ["item5"] = u.items[5],
            ["max_stage"] = u.max_stage, ["playtime"] = u.playtime,
            ["r_firstname"] = u.r_firstname, ["r_lastname"] = u.r_lastname, ["r_email"] = u.r_email, ["r_address"] = u.r_address,
            ["r_is_thaiid"] = u.r_is_thaiid, ["r_thaiid"] = u.r_thaiid, ["r_tel"] = u.r_tel,
            ["created_on"] = Stamp(u.created)
        };

        /// <summary>The usual success reply of a logged-in command: the user and the token, plus more.</summary>
        Reply OkUser(UserRec u, Req r, JObject more = null)
        {
            var d = more ?? new JObject();
            d["user"] = UserJson(u);
            if (d["token"] == null && r.S("token") != "") d["token"] = r.S("token").Trim();
            return Ok(d);
        }
    }
}
