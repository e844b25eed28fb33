// Stand-in for the game's HTTP server: shops (heart and item packs for diamonds, goods for coins
// with orders and the ID photo upload, diamond packages and the store purchase record, its start
// checked by signature) and item codes.
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        void RegisterShop()
        {
            cmds["LoadItemPackage"] = r => OkUser(Auth(r), r, new JObject { ["heart_package"] = Packs("heart_package"), ["item_package"] = Packs("item_package") });
            cmds["BuyItemPackage"] = BuyItemPackage;
            cmds["product_list"] = r => OkUser(Auth(r), r, new JObject { ["product_list"] = new JArray(CatList("products").Where(p => N(p, "enable") == 1).Select(ProductListJson)) });
            cmds["product_detail"] = ProductDetail;
            cmds["LoadMyOrder"] = LoadMyOrder;
            cmds["OrderItem"] = OrderItem;
            cmds["uploadpictoorder"] = UploadPicToOrder;
            cmds["LoadDiamondPackage"] = r => OkUser(Auth(r), r, new JObject { ["diamond_package"] = Packs("diamond_package"), ["bundles"] = Packs("bundles") });
            cmds["startbuying"] = StartBuying;
            cmds["BuyDiamondPackage"] = BuyDiamondPackage;
            cmds["redeemitemcode"] = RedeemItemCode;
        }

        JArray Packs(string key)
        {
            var a = new JArray();
            foreach (var p in CatList(key))
            {
                var o = (JObject)p.DeepClone();
                o["created_on"] = Stamp(DateTime.Today); o["updated_on"] = Stamp(DateTime.Today);
                o["created_on_1970"] = Epoch(DateTime.Today); o["updated_on_1970"] = Epoch(DateTime.Today);
                a.Add(o);
            }
            return a;
        }

        /// <summary>
        /// A heart pack, an item pack, or the time extension ITEM_01 / 2ND_ITEM_01 (item 1 for the
        /// game's item01_p / item01_2p): takes its diamonds and gives its contents.
        /// </summary>
        Reply BuyItemPackage(Req r)
        {
            var u = Auth(r);
            string name = r.S("package_name");
            var p = CatItem("heart_package", "package_name", name) ?? CatItem("item_package", "package_name", name) ?? ItemPack(name);
            if (p == null) throw new Fail(10, "no_package", "This package does not exist", "ไม่มีแพ็กเกจนี้");
            if (p["enable"] != null && !(bool)p["enable"]) throw new Fail(10, "package_disabled", "This package is not on sale", "แพ็กเกจนี้ไม่ได้วางขาย");
            int price = N(p, "diamonds");
            if (u.diamond < price) throw new Fail(11, "not_enough_diamond", "You do not have enough diamonds", "เพชรไม่พอ");
            u.diamond -= price;
            u.energy += N(p, "energy") + N(p, "energy_bonus");
            for (int i = 1; i <= 5; i++) u.items[i] += N(p, "item0" + i);
            return OkUser(u, r);
        }

        int Sold(int productId) => orders.Count(o => o.product_id == productId);

        JObject ProductListJson(JToken p)
        {
            int id = N(p, "product_id");
            var o = new JObject { ["product_id"] = id };
            foreach (var k in new[] { "name", "product_code", "display_name_en", "display_name_th", "short_desc_en", "short_desc_th", "img_main", "start_time", "end_time" })
                o[k] = Str(p, k);
            o["show_price_coin"] = N(p, "show_price_coin"); o["real_price_coin"] = N(p, "real_price_coin");
            o["num_stock"] = N(p, "num_stock"); o["num_sold"] = Sold(id);
            o["start_time_1970"] = ParseEpoch(Str(p, "start_time")); o["end_time_1970"] = ParseEpoch(Str(p, "end_time"));
            return o;
        }

        static long ParseEpoch(string s) => DateTime.TryParse(s, out var d) ? Epoch(d) : 0;

        JObject ProductJson(JToken p)
        {
            var o = (JObject)p.DeepClone();
            int id = N(p, "product_id");
            o.Remove("product_id");
            o["productID"] = id;
            o["num_sold"] = Sold(id);
            return o;
        }

        Reply ProductDetail(Req r)
        {
            var u = Auth(r);
            var p = CatItem("products", "product_id", r.I("product_id"));
            if (p == null) throw new Fail(12, "no_product", "This product does not exist", "ไม่มีสินค้านี้");
            return OkUser(u, r, new JObject { ["product"] = ProductJson(p) });
        }

        Reply LoadMyOrder(Req r)
        {
            var u = Auth(r);
            var list = new JArray();
            foreach (var o in orders.Where(x => x.userID == u.userID).OrderByDescending(x => x.order_id))
            {
                var p = CatItem("products", "product_id", o.product_id);
                var j = p == null ? new JObject() : (JObject)p.DeepClone();
                j["order_id"] = o.order_id; j["orderstatus"] = o.status; j["buy_price"] = o.buy_price; j["product_id"] = o.product_id;
                j["num_sold"] = Sold(o.product_id); j["created_on"] = Stamp(o.created); j["updated_on"] = Stamp(o.created);
                j["id_photo"] = o.id_photo;
                list.Add(j);
            }
            return OkUser(u, r, new JObject { ["order_list"] = list });
        }

        /// <summary>RQOrderItem: every receiver field filled, stock left and coins enough; takes the coins.</summary>
        Reply OrderItem(Req r)
        {
            var u = Auth(r);
            var p = CatItem("products", "product_id", r.I("product_id"));
            if (p == null || N(p, "enable") != 1) throw new Fail(12, "no_product", "This product is not on sale", "สินค้านี้ไม่ได้วางขาย");
            foreach (var k in new[] { "r_firstname", "r_lastname", "r_email", "r_address", "r_tel" })
                if (r.S(k).Trim() == "") throw new Fail(13, "missing_field", "Please fill in " + k.Substring(2), "กรุณากรอกข้อมูลให้ครบ (" + k.Substring(2) + ")");
            if (Sold(N(p, "product_id")) >= N(p, "num_stock")) throw new Fail(14, "out_of_stock", "This product is out of stock", "สินค้าหมด");
            int price = N(p, "real_price_coin");
            if (u.coin < price) throw new Fail(15, "not_enough_coin", "You do not have enough coins", "เหรียญไม่พอ");
            u.coin -= price;
            var o = new OrderRec
            {
                order_id = nextOrder++, userID = u.userID, product_id = N(p, "product_id"), buy_price = price,
                r_firstname = r.S("r_firstname"), r_lastname = r.S("r_lastname"), r_email = r.S("r_email"), r_address = r.S("r_address"),
                r_is_thaiid = r.I("r_is_thaiid"), r_thaiid = r.S("r_thaiid"), r_tel = r.S("r_tel")
            };
            orders.Add(o);
            u.r_firstname = o.r_firstname; u.r_lastname = o.r_lastname; u.r_email = o.r_email; u.r_address = o.r_address;
            u.r_is_thaiid = o.r_is_thaiid; u.r_thaiid = o.r_thaiid; u.r_tel = o.r_tel;
            return OkUser(u, r, new JObject { ["order_id"] = o.order_id });
        }

        /// <summary>Multipart "theFile" with data {order_id, token}: keeps the ID photo with the order.</summary>
        Reply UploadPicToOrder(Req r)
        {
            var u = Auth(r);
            var o = orders.FirstOrDefault(x => x.order_id == r.I("order_id") && x.userID == u.userID);
            if (o == null) throw new Fail(16, "no_order", "This order does not exist", "ไม่พบคำสั่งซื้อนี้");
            if (!r.Files.TryGetValue("theFile", out var f) || f.Bytes.Length == 0)
                throw new Fail(1, "no_file", "No picture was uploaded", "ไม่มีรูปที่อัปโหลด");
            string path = "/uploads/order/" + o.order_id + "_" + Safe(f.FileName);
            uploads[path] = f.Bytes;
            o.id_photo = r.Base + path.TrimStart('/');
            return Ok(new JObject { ["order_id"] = o.order_id, ["token"] = r.S("token").Trim() });
        }

        /// <summary>RQstartbuying: checks the signature and records that the player starts buying a diamond package through the store.</summary>
        Reply StartBuying(Req r)
        {
            var u = Auth(r);
            string name = r.S("packageid");
            if (!string.Equals(r.S("sig"), Md5(r.S("token") + name), StringComparison.OrdinalIgnoreCase))
                throw new Fail(7, "bad_signature", "The purchase could not be verified", "ไม่สามารถยืนยันการซื้อได้");
            if (CatItem("diamond_package", "package_name", name) == null && CatItem("bundles", "package_name", name) == null)
                throw new Fail(10, "no_package", "This package does not exist", "ไม่มีแพ็กเกจนี้");
            pendingPurchases.Add((u.userID, name));
            return OkUser(u, r, new JObject { ["molpayment"] = new JObject { ["molpaymentID"] = nextPurchase++ } });
        }

        /// <summary>RQBuyDiamondPackage: grants a package the player started buying (startbuying), once.</summary>
        Reply BuyDiamondPackage(Req r)
        {
            var u = Auth(r);
            string name = r.S("package_name");
            int i = pendingPurchases.FindIndex(x => x.userID == u.userID && x.package == name);
            if (i < 0) throw new Fail(17, "no_purchase", "No purchase of this package was started", "ไม่พบการซื้อแพ็กเกจนี้");
            pendingPurchases.RemoveAt(i);
            var p = CatItem("diamond_package", "package_name", name);
            if (p != null) u.diamond += N(p, "diamonds") + N(p, "bonus");
            else Pay(u, CatItem("bundles", "package_name", name));
            return OkUser(u, r);
        }

        /// <summary>RQRedeemItemCode: a code from the catalogue, once per player; answers redeem_result.</summary>
        Reply RedeemItemCode(Req r)
        {
            var u = Auth(r);
            string code = r.S("itemcode").Trim();
            var c = CatItem("item_codes", "code", code);
            if (c == null) throw new Fail(18, "wrong_code", "This code is not valid", "รหัสนี้ไม่ถูกต้อง");
            if (!u.redeemed.Add(code)) throw new Fail(18, "code_used", "You have already used this code", "คุณใช้รหัสนี้แล้ว");
            Pay(u, c);
            var res = RewardJson(c);
            res["success"] = true;
            return OkUser(u, r, new JObject { ["redeem_result"] = res });
        }
    }
}
