/*
 * Defines the client's network contract. Request classes derive from RequestBase, each holding the
 * fields for one server command and overriding SURL to pick its endpoint from server_config and
 * ConnectionName to give a fixed label. A reply is read by ZSResponse.Decode through Json.NET into
 * ZSResponse. Its data property nests ResponseData, and from there the per-feature models such as
 * Game, Ranking, packages, products, ads and rewards. server_config builds every endpoint string
 * by concatenation when the class is first used, and these strings are not rebuilt afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

#region Request

/// <summary>
/// Holds the session token and a stage number, both set through the constructor; the setters stay
/// public, so a caller can still change them before the request is used.
/// </summary>
public class RQGameStart : RequestBase
{
	public string token { get; set; }
	public int stage { get; set; }
	
	public RQGameStart(string Token, int _stage)
	{
		this.token = Token;
		this.stage = _stage;
	}
	
	/// <summary>
	/// Returns the shared static string, so every instance of this class targets the same endpoint,
	/// namely whatever server_config.SURL_GameStart holds at the time of the call.
	/// </summary>
	public override string SURL()
	{
		return server_config.SURL_GameStart;
	}
	
	/// <summary>
	/// The label is a literal that happens to match the class name; it is not derived from it, so
	/// renaming the class leaves the label unchanged.
	/// </summary>
	public override string ConnectionName()
	{
		return "RQGameStart";
	}
	
}

/// <summary>
/// Carries the end-of-game report for one game_id: five item-use counts, coin, score, endtime,
/// chest, star, isclear, six dino counters, isphase2, sig, raw_x, device and a note, all sent with
/// the token.
/// </summary>
public class RQGameEnd : RequestBase
{
	public string token { get; set; }
	public string game_id { get; set; }
	public string sig { get; set; }
	public int useitem1 { get; set; }
	public int useitem2 { get; set; }
	public int useitem3 { get; set; }
	public int useitem4 { get; set; }
	public int useitem5 { get; set; } 
	public int coin { get; set; }
	public int score { get; set; }
	public int endtime { get; set; }
	public int chest { get; set; }
	public int star { get; set; }
	public int isclear { get; set; } 
	public int dino1 { get; set; }
	public int dino2 { get; set; }
	public int dino3 { get; set; }
	public int dino4 { get; set; }
	public int dino5 { get; set; } 
	public int dino6  { get; set; } 
	public int isphase2 { get; set; } 
	public int raw_x { get; set; } 
	public string device { get; set; }
	public string note_ { get; set; }
	
	/// <summary>
	/// Arguments are positional, and their order differs from the property order. sig is the 21st
	/// of 24, after isphase_2, and is followed by raw_x, device and note. The compiler rejects a
	/// string in an int slot, but swapping device_ and note, or Token and Game_id, compiles and
	/// stores each value under the other name.
	/// </summary>
	public RQGameEnd(string Token, string Game_id, 
			int Useitem1, int Useitem2, int Useitem3, int Useitem4,int Useitem5, int Coin, int Score, int Endtime, int Chest, int Star, int Isclear,
			int di1, int di2, int di3, int di4, int di5,int di6 ,int isphase_2,string sig_,int raw_x_,string device_,string note)
	{
		this.token = Token;
		this.game_id = Game_id;
		this.useitem1 = Useitem1;
		this.useitem2 = Useitem2;
		this.useitem3 = Useitem3;
		this.useitem4 = Useitem4;
		this.useitem5 = Useitem5;
		this.coin = Coin;
		this.score = Score;
		this.endtime = Endtime;
		this.chest = Chest;
		this.star = Star;
		this.isclear = Isclear;
		this.dino1 = di1;
		this.dino2 = di2;
		this.dino3 = di3;
		this.dino4 = di4;
		this.dino5 = di5;
		this.dino6 = di6;
		this.isphase2 = isphase_2;
		this.sig = sig_;
		this.raw_x = raw_x_;
		this.device = device_;
		this.note_ = note;
	}
	
	public override string SURL()
	{
		return server_config.SURL_GameEnd;
	}
	
	public override string ConnectionName()
	{
		return "RQGameEnd";
	}
	
}

public class RQLoadDiamondPackage : RequestBase
{
	public string token { get; set; }
	/// <summary>
	/// is_ios is a string, not a bool, so the caller decides its text form.
	/// </summary>
	public string is_ios { get; set; }

	public RQLoadDiamondPackage(string Token, string Is_Ios)
	{
		this.token = Token;
		this.is_ios = Is_Ios;
	}

	public override string SURL()
	{
		return server_config.SURL_LoadDiamondPackage;
	}

	public override string ConnectionName()
	{
		return "RQLoadDiamondPackage";
	}
}

public class RQBuyDiamondPackage : RequestBase
{
	public string token { get; set; }
	public string package_name { get; set; }

	public RQBuyDiamondPackage(string Token, string Package_Name)
	{
		this.token = Token;
		this.package_name = Package_Name;
	}

	public override string SURL()
	{
		return server_config.SURL_BuyDiamondPackage;
	}

	public override string ConnectionName()
	{
		return "RQBuyDiamondPackage";
	}
}

public class RQLoadItemPackage : RequestBase
{
	public string token { get; set; }

	public RQLoadItemPackage(string Token)
	{
		this.token = Token;
	}

	public override string SURL()
	{
		return server_config.SURL_LoadItemPackage;
	}

	public override string ConnectionName()
	{
		return "RQLoadItemPackage";
	}
}

public class RQBuyItemPackage : RequestBase
{
	public string token { get; set; }
	public string package_name { get; set; }

	public RQBuyItemPackage(string Token, string Package_Name)
	{
		this.token = Token;
		this.package_name = Package_Name;
	}

	public override string SURL()
	{
		return server_config.SURL_BuyItemPackage;
	}

	public override string ConnectionName()
	{
		return "RQBuyItemPackage";
	}
}

public class RQProductList : RequestBase
{
	public string token { get; set; }

	public RQProductList(string Token)
	{
		this.token = Token;
	}

	public override string SURL()
	{
		return server_config.SURL_ProductList;
	}

	public override string ConnectionName()
	{
		return "RQProductList";
	}
}

public class RQbonusdialylogin : RequestBase
{
	public string token { get; set; }

	public RQbonusdialylogin(string Token)
	{
		this.token = Token;
	}

	public override string SURL()
	{
		return server_config.SURL_bonusdialylogin;
	}
	
	public override string ConnectionName()
	{
		// The label is spelled differently from the class name, so code that matches requests by
		// label has to use this exact literal.
		return "RQbonslogindailly";
	}
}

public class RQProductDetail : RequestBase
{
	public string token { get; set; }
	public string product_id { get; set; }

	public RQProductDetail(string Token, string Product_Id)
	{
		this.token = Token;
		this.product_id = Product_Id;
	}

	public override string SURL()
	{
		return server_config.SURL_ProductDetail;
	}

	public override string ConnectionName()
	{
		return "RQProductDetail";
	}

}

public class RQLoadMyOrder : RequestBase
{
	public string token { get; set; }

	public RQLoadMyOrder(string Token)
	{
		this.token = Token;
	}

	public override string SURL()
	{
		return server_config.SURL_LoadMyOrder;
	}

	public override string ConnectionName()
	{
		return "RQLoadMyOrder";
	}
}

public class RQOrderItem : RequestBase
{
	public string token { get; set; }
	/// <summary>
	/// product_id is an int here but a string in RQProductDetail, so the same id has to be passed
	/// in a different type for each of the two requests.
	/// </summary>
	public int product_id { get; set; }
	public string r_firstname { get; set; }
	public string r_lastname { get; set; }
	public string r_email { get; set; }
	public string r_address { get; set; }
	public int r_is_thaiid { get; set; }
	public string r_thaiid { get; set; }
	public string r_tel { get; set; }
	
	public RQOrderItem(string Token, int ProductID, string Firstname, string Lastname, string Email, string Address, int IsThaiID, string ThaiID, string Tel)
	{
		this.token = Token;
		this.product_id = ProductID;
		this.r_firstname = Firstname;
		this.r_lastname = Lastname;
		this.r_email = Email;
		this.r_address = Address;
		this.r_is_thaiid = IsThaiID;
		this.r_thaiid = ThaiID;
		this.r_tel = Tel;
	}

	public override string SURL()
	{
		return server_config.SURL_OrderItem;
	}

	public override string ConnectionName()
	{
		return "RQOrderItem";
	}
}

public class RQadmobclicked : RequestBase
{
	public string token { get; set; }
	public string tag { get; set; }
	
	public RQadmobclicked(string Token, string tag_)
	{
		this.token = Token;
		this.tag = tag_;
	}

	public override string SURL()
	{
		return server_config.SURL_admoblick;
	}

	public override string ConnectionName()
	{
		return "RQadmobclicked";
	}
}

public class RQLoadAds : RequestBase
{
	public string token { get; set; }

	public RQLoadAds(string Token)
	{
		this.token = Token;
	}

	public override string SURL()
	{
		return server_config.SURL_LoadAds;
	}

	public override string ConnectionName()
	{
		return "RQLoadAds";
	}
}

public class RQAdsmeta : RequestBase
{
	public string token { get; set; }

	public RQAdsmeta(string Token)
	{
		this.token = Token;
	}

	public override string SURL()
	{
		return server_config.SURL_Adsmeta;
	}

	public override string ConnectionName()
	{
		// The label capitalises Meta, unlike the class name RQAdsmeta, so the label and the class
		// name are not interchangeable.
		return "RQAdsMeta";
	}
}

public class RQAdsReport : RequestBase
{
	public string token { get; set; }
	public int advertise_id { get; set; }

	public RQAdsReport(string Token, int AdvertiseId)
	{
		this.token = Token;
		this.advertise_id = AdvertiseId;
	}

	public override string SURL()
	{
		return server_config.SURL_AdsReport;
	}

	public override string ConnectionName()
	{
		return "RQAdsReport";
	}
}

public class RQRedeemItemCode : RequestBase
{
	public string token { get; set; }
	public string itemcode { get; set; }

	public RQRedeemItemCode(string Token, string ItemCode)
	{
		this.token = Token;
		this.itemcode = ItemCode;
	}

	public override string SURL()
	{
		return server_config.SURL_redeemitemcode;
	}

	public override string ConnectionName()
	{
		return "RQRedeemItemCode";
	}
}

public class RQGetRewards : RequestBase
{
	public string token { get; set; }
	
	public RQGetRewards(string Token)
	{
		this.token = Token;
	}
	
	public override string SURL()
	{
		return server_config.SURL_GetRewards;
	}
	
	public override string ConnectionName()
	{
		return "RQGetRewards";
	}
}


#endregion

/// <summary>
/// Game record read from a reply's data.game. Json.NET fills properties by matching JSON keys to
/// these names, ignoring case by default, and skips keys it cannot match. Renaming a property
/// therefore leaves it at 0 or null without any error.
/// </summary>
public class Game
{
	public Game () {}
	public string gameID { get; set; }
	public string user_id { get; set; }
	public int findchar { get; set; }
	public int coininstage { get; set; }
	public int useitem1 { get; set; }
	public int useitem2 { get; set; }
	public int useitem3 { get; set; }
	public int useitem4 { get; set; }
	public int useitem5 { get; set; }  
    public int coin { get; set; }
	public int item1 { get; set; }
	public int item2 { get; set; }
	public int item3 { get; set; }
	public int item4 { get; set; }
	public int item5 { get; set; }
	public int stage { get; set; }
	public int end { get; set; }
	public int endtime { get; set; }
	public int score { get; set; }
	public int endgame_on { get; set; }
	/// <summary>
	/// created_on and updated_on are ints here, while other models keep them as strings; a
	/// non-numeric JSON value for either makes decoding throw.
	/// </summary>
	public int created_on { get; set; }
	public int updated_on { get; set; }
	public int star { get; set; }
	public int isclear { get; set; }
	public int item01_p { get; set; }
	public int item01_2p { get; set; }
	/// <summary>
	/// bonus stays null when the key is absent, so check it before iterating.
	/// </summary>
	public List<int> bonus { get; set; }
}

/// <summary>
/// my and all are separate lists of RankItem, and either one stays null if its key is missing from
/// the JSON.
/// </summary>
public class RankList
{
	public RankList () {}
	 public List<RankItem> my { get; set; }
	public List<RankItem> all { get; set; }
}
public class RankItem
{
	public RankItem () {}
	public string user_id { get; set; }
	public string username { get; set; }
	public string fbid { get; set; }
	public string fbimg { get; set; }
	public string gender { get; set; }
	/// <summary>
	/// score and rank arrive as strings, so sorting or comparing them needs parsing first; compared
	/// as strings, "9" sorts after "10".
	/// </summary>
	public string score { get; set; }
	public string rank { get; set; }
}

/// <summary>
/// Three RankList periods. The first property is spelled dialy, and Json.NET binds it only to a key
/// with that spelling, case aside.
/// </summary>
public class Ranking 
{
	public Ranking () {}
	public RankList dialy { get; set; }
	public RankList weekly { get; set; }
	public RankList monthly { get; set; }
}

public class Stage
{
	public Stage () {}
	public string config_file { get; set; }
	public int stage_no { get; set; }
	public int star1 { get; set; }
	public int star2 { get; set; }
	public int star3 { get; set; } 
	public int ndino { get; set; }
}



/// <summary>
/// Holds every payload field that any command may put under data. Json.NET leaves each absent key
/// at its default (null for objects and arrays, 0, false), so a caller should null-check the part
/// its command returns before using it.
/// </summary>
public class ResponseData
{
	public ResponseData () {}
	public string token { get; set; }
	public string en { get; set; }
	public string th { get; set; }
	public bool found { get; set; }
	public int isupdated { get; set; }
	public int isfinal { get; set; }
	public Stage stage { get; set; }
	public Ranking prev_ranking { get; set; }
	public Ranking ranking { get; set; }
	public Game game { get; set; }
	public User user { get; set; }
	public DiamondPackage[] diamond_package { get; set; }
	public ItemPackage[] item_package { get; set; }
	public HeartPackage[] heart_package { get; set; }
	public ProductList[] product_list { get; set; }
	public OrderList[] order_list { get; set; }
	public Product product { get; set; }
	public AdsList[] ads_list { get; set; }
	public RedeemResult redeem_result { get; set; }
	public RewardsList[] rewards_list { get; set; }
	public Stage_Reward stage_reward { get; set; }
	public Star[] stars { get; set; }
	public Mission[] clr_missions { get; set; }
	/// <summary>
	/// item_today reuses Stage_Reward, so it has the same eight public int fields as stage_reward.
	/// </summary>
	public Stage_Reward item_today   { get; set; }
	public Stage_Reward[] login_rewards {get;set;}
	/// <summary>
	/// The property and its type share the name Login_bonus_log, which C# allows.
	/// </summary>
	public Login_bonus_log Login_bonus_log{get;set;}
	public int order_id { get; set; }
	public Molpayment molpayment{ get; set; }
	public Ads_log_sum ads_log_sum{ get; set; }
	public Meta_ads meta_ads{ get; set; }
	public BundlePackage[] bundles { get; set; }
}

/// <summary>
/// Each counter appears twice, once plain and once with a _d suffix; the pairs are independent
/// ints, and nothing here links them.
/// </summary>
public class Meta_ads {
	public Meta_ads() {}
	public string fb_to_follow{ get; set; }
	public int maxdooads{ get; set; }
	public int RewardBasedVideoRewarded { get; set; }
	public int sharefb{ get; set; }
	public int shareline{ get; set; }
	public int followfb{ get; set; }
	public int maxdooads_d{ get; set; }
	public int RewardBasedVideoRewarded_d{ get; set; }
	public int sharefb_d{ get; set; }
	public int shareline_d{ get; set; }
	public int followfb_d{ get; set; }
}
/// <summary>
/// Both totals are strings, so any arithmetic on them needs parsing first.
/// </summary>
public class Ads_log_sum {
	public Ads_log_sum() {}
	public string totalenergy_gain{ get; set; }
	public string totaldiamond_gain{ get; set; }
}
public class Molpayment {
	public Molpayment() {}
	public int molpaymentID { get; set; }
}
public class Login_bonus_log {
	public Login_bonus_log () {}
	public int reward_no{ get; set; }
}

/// <summary>
/// Pairs a stage number with a star count and a reward, which stays null when the reply omits it.
/// </summary>
public class Star {
	public Star() {}
	public int stage { get; set; }
	public int star { get; set; }
	public Stage_Reward reward { get; set;}
}

/// <summary>
/// cleared and accepted are ints rather than bools, so tests on them compare numbers.
/// </summary>
public class Mission {
	public Mission() {}
	public int mission_id{ get; set;}
	public string mission_name_en{ get; set;}
	public string mission_name_th{ get; set;}
	public int cleared{ get; set;}
	public int accepted{ get; set;}
	public int coin{ get; set;}
	public int item01{ get; set;}
	public int item02{ get; set;}
	public int item03{ get; set;}
	public int item04{ get; set;}
	public int item05{ get; set;}
	public int diamonds{ get; set;}
	public int energy{ get; set;}
	public int progress{ get; set;}
}

public class RewardsList {
	public RewardsList() {}
	public int reward_id{ get; set;}
	public string pic_url{ get; set;}
	public string title_en{ get; set;}
	public string desc_en{ get; set;}
	public string title_th{ get; set;}
	public string desc_th{ get; set;}
	public string user_id{ get; set;}
	public int viewed{ get; set;}
	public int enable{ get; set;}
	public int quota{ get; set;}
	public string start_time{ get; set;}
	public string end_time{ get; set;}
	public string created_on{ get; set;}
	public string updated_on{ get; set;}
	/// <summary>
	/// Each time is stored twice: as the strings start_time and end_time and as the longs
	/// start_time_1970 and end_time_1970, each filled from its own key.
	/// </summary>
	public long start_time_1970{ get; set;}
	public long end_time_1970{ get; set;}
}

/// <summary>
/// success is the only bool; the eight int fields default to 0 when their keys are absent.
/// </summary>
public class RedeemResult {
	public RedeemResult() {}
	public bool success{ get; set;}
	public int diamond{ get; set;}
	public int energy{ get; set;}
	public int coin{ get; set;}
	public int item1{ get; set;}
	public int item2{ get; set;}
	public int item3{ get; set;}
	public int item4{ get; set;}
	public int item5{ get; set;}
}

public class DebugInfo 
{
	public DebugInfo () {}
	public string request_id { get; set; }
	public string running_id { get; set; }
	public string client_id { get; set; }
	public double process_time { get; set; }
	public string server_time { get; set; }
	/// <summary>
	/// This _1970 field is an int, while the others in this file are long; a number outside the
	/// Int32 range makes Json.NET throw during decoding.
	/// </summary>
	public int server_time_1970 { get; set; }
}

public class BundlePackage
{
	public BundlePackage () {}
	public string package_name { get; set; }
	public string display_name { get; set; }
	public string display_name_th { get; set; }
	public int diamond { get; set; }
	public int energy { get; set; }
	public int coin { get; set; }
	public int item1 { get; set; }
	public int item2 { get; set; }
	public int item3 { get; set; }
	public int item4 { get; set; }
	public int item5 { get; set; }
	/// <summary>
	/// price is a float, so a value such as 0.99 is stored only approximately; round or format it
	/// before display.
	/// </summary>
	public float price { get; set; }
	/// <summary>
	/// enable is an int here but a bool in DiamondPackage, ItemPackage and HeartPackage, so a check
	/// on enable must use the type of the class at hand.
	/// </summary>
	public int enable { get; set; }
	public string created_on { get; set; }
	public string updated_on { get; set; }
}

public class DiamondPackage
{
	public DiamondPackage () {}
	public string package_name { get; set; }
	public string display_name { get; set; }
	public int diamonds { get; set; }
	public int bonus { get; set; }
	public float price { get; set; }
	public bool enable { get; set; }
	public string created_on { get; set; }
	public string updated_on { get; set; }
	public long created_on_1970 { get; set; }
	public long updated_on_1970 { get; set; }
}
public class ItemPackage
{
	public ItemPackage () {}
	public string package_name { get; set; }
	public string display_name { get; set; }
	public int diamonds { get; set; }
	public int item01 { get; set; }
	public int item02 { get; set; }
	public int item03 { get; set; }
	public int item04 { get; set; }
	public int item05 { get; set; }
	public bool enable { get; set; }
	public string created_on { get; set; }
	public string updated_on { get; set; }
	public long created_on_1970 { get; set; }
	public long updated_on_1970 { get; set; }
}
public class HeartPackage
{
	public HeartPackage () {}
	public string package_name { get; set; }
	public string display_name { get; set; }
	public int diamonds { get; set; }
	public int energy { get; set; }
	public int energy_bonus { get; set; }
	public bool enable { get; set; }
	public string created_on { get; set; }
	public string updated_on { get; set; }
	public long created_on_1970 { get; set; }
	public long updated_on_1970 { get; set; }
}

public class ProductList
{
	public ProductList () {}
	public int product_id { get; set; }
	public string name { get; set; }
	public string product_code { get; set; }
	public string display_name_en { get; set; }
	public string display_name_th { get; set; }
	public string short_desc_en { get; set; }
	public string short_desc_th { get; set; }
	public int show_price_coin { get; set; }
	public int real_price_coin { get; set; }
	public string img_main { get; set; }
	public int num_stock { get; set; }
	public int num_sold { get; set; }
	public string start_time { get; set; }
	public string end_time { get; set; }
	public long start_time_1970 { get; set; }
	public long end_time_1970 { get; set; }
}

public class Product 
{
	public Product () {}
	/// <summary>
	/// Product names its id productID, while ProductList and OrderList use product_id. Json.NET
	/// binds each only to its matching key, so one JSON key fills one class and leaves the other at
	/// 0.
	/// </summary>
	public int productID { get; set; }
	public string name { get; set; }
	public int priority { get; set; }
	public string product_code { get; set; }
	public string display_name_en { get; set; }
	public string display_name_th { get; set; }
	public string short_desc_en { get; set; }
	public string short_desc_th { get; set; }
	public string full_desc_en { get; set; }
	public string full_desc_th { get; set; }
	public string full_desc_html_en { get; set; }
	public string full_desc_html_th { get; set; }
	public int show_price_coin { get; set; }
	public int real_price_coin { get; set; }
	public string start_time { get; set; }
	public string end_time { get; set; }
	public int enable { get; set; }
	public string img_main { get; set; }
	public int num_stock { get; set; }
	public int num_sold { get; set; }
	public string created_on { get; set; }
	public string updated_on { get; set; }
    /// <summary>
    /// images stays null when the key is absent, so check it before indexing.
    /// </summary>
    public string[] images { get; set; }
}

/// <summary>
/// Repeats Product's fields under product_id instead of productID, and adds order_id, orderstatus
/// and buy_price.
/// </summary>
public class OrderList
{
	public OrderList () {}
	public int order_id { get; set; }
	public string orderstatus { get; set; }
	public int buy_price { get; set; }
	public int product_id { get; set; }
	public string name { get; set; }
	public int priority { get; set; }
	public string product_code { get; set; }
	public string display_name_en { get; set; }
	public string display_name_th { get; set; }
	public string short_desc_en { get; set; }
	public string short_desc_th { get; set; }
	public string full_desc_en { get; set; }
	public string full_desc_th { get; set; }
	public string full_desc_html_en { get; set; }
	public string full_desc_html_th { get; set; }
	public int show_price_coin { get; set; }
	public int real_price_coin { get; set; }
	public string start_time { get; set; }
	public string end_time { get; set; }
	public int enable { get; set; }
	public string img_main { get; set; }
	public int num_stock { get; set; }
	public int num_sold { get; set; }
	public string created_on { get; set; }
	public string updated_on { get; set; }
	public string[] images { get; set; }
}

public class AdsList
{
	public AdsList () {}
	public int advertise_id { get; set; }
	public string name { get; set; }
	public int ads_type { get; set; }
	public int diamonds_reward { get; set; }
	public int hearts_reward { get; set; }
	public int view_per_day { get; set; }
	public string image { get; set; }
	public string url_link { get; set; }
	public string url_image { get; set; }
	public string url_video { get; set; }
	public string start_time { get; set; }
	public string title_en { get; set; }
	public string title_th { get; set; }
	public string desc_en { get; set; }
	public string desc_th { get; set; }
	public string end_time { get; set; }
	public int viewed { get; set; }
	public int share_fb { get; set; }
	public int share_tw { get; set; }
	public int share_gg { get; set; }
	public int share_line { get; set; }
	public long start_time_1970 { get; set; }
	public long end_time_1970 { get; set; }
	/// <summary>
	/// The property is bound by its own spelling, lenghtsecond, case aside, so the JSON key must be
	/// spelled the same way.
	/// </summary>
	public int lenghtsecond { get; set; }
	public string url_circle_pic { get; set; } 
	public string category_th { get; set; }
	public string category_en { get; set; }
}


/// <summary>
/// Top-level reply envelope. status and the error and warning codes, with English and Thai
/// messages, sit beside data, which holds the command payload, and the per-platform ios and android
/// settings.
/// </summary>
public class ZSResponse
{
	public ZSResponse () {}
	
	/// <summary>
	/// Decodes the whole reply in one call. There is no try/catch here, so a malformed string
	/// reaches the caller as a Json.NET exception, and properties missing from the JSON keep their
	/// defaults.
	/// </summary>
	public static ZSResponse Decode(string strJSon)
	{
		return JsonConvert.DeserializeObject<ZSResponse>(strJSon);
	}
	
	public int status { get; set; }
	public string friendly_msg_en { get; set; }
	public string friendly_msg_th { get; set; }
	public int error_code { get; set; }
	public string error_name { get; set; }
	public int warning_code { get; set; }
	public string warning_name { get; set;}
	public string open_link { get; set; }
	public int is_cancel_open_link { get; set;}
	public int force_logout { get; set;}
	/// <summary>
	/// Decode reads the text as plain JSON; nothing in this class acts on encryption.
	/// </summary>
	public int encryption { get; set; }
	public ResponseData data { get; set; }
	public string debug_desc { get; set; }
	public DebugInfo debug_info { get; set; }
	/// <summary>
	/// ios and android share the platfrom_ shape and are decoded independently, so either one can
	/// be null on its own.
	/// </summary>
	public platfrom_ ios {get;set;}
	public platfrom_ android {get;set;}
	public bool showversion {get;set;}
}
/// <summary>
/// guestmode appears both here and in each Vc entry, and the two values are decoded independently.
/// </summary>
public class platfrom_ {
	public platfrom_() {}
	public Vc[] vc {get;set;}
	public Open open {get;set;}
	public Update update {get;set;}
	public bool guestmode {get;set;}
}
public class Update{
	public Update() {}
	public string update_msg_en {get;set;}
	public string update_msg_th {get;set;}
	public string link_app {get;set;}
}
public class Open{
	public Open() {}
	public bool is_open {get;set;}
	public string close_msg_en {get;set;}
	public string close_msg_th {get;set;}
}
/// <summary>
/// One entry of the vc array: a float, three bools and a salingway holding six more bools.
/// </summary>
public class Vc {
	public Vc() {}
	public float v{get;set;}
	public bool force {get;set;}
	public bool guestmode {get;set;}
	public bool shop {get;set;}
	public salingway salingway {get;set;}
}
public class salingway{
	public salingway() {}
	public bool mol{get;set;}
	public bool one2call{get;set;}
	public bool dtac{get;set;}
	public bool truemoney{get;set;}
	public bool psms{get;set;}
	public bool iap{get;set;}
}
/// <summary>
/// Uses public fields rather than properties; Json.NET reads and writes public fields by default,
/// so these still bind to JSON keys of the same names.
/// </summary>
public class Stage_Reward {
	public int diamond;
	public int coin;
	public int energy; 
	public int item1;
	public int item2;
	public int item3;
	public int item4;
	public int item5;
	
	public Stage_Reward() {}
}

/// <summary>
/// Static field initializers run in textual order when the class is first touched, so each string
/// must come after the ones it uses. Moving SURL above SURLO would make it read SURLO as null, and
/// SURL would hold just services_v1/.
/// </summary>
public static class server_config
{
	/// <summary>
	/// Picks the base host during type initialization. Because it is private, only this class can
	/// change it, and a change afterwards would not rebuild the URLs already computed.
	/// </summary>
	private static bool istest = false;
	public static string client_version = "3";

	/// <summary>
	/// These fields are public and writable, yet reassigning SURLO later does not update SURL or
	/// the SURL_ strings, which were concatenated once.
	/// </summary>
	public static string SURLO = ( istest ? "http://staging.puzzle-app.example/" : "https://www.puzzle-app.example/" );
	/// <summary>
	/// Each cmd endpoint is SURLO + services_v1/ + ?cmd=name; for example, SURL_GameStart ends in
	/// services_v1/?cmd=GameStart.
	/// </summary>
	public static string SURL = SURLO + "services_v1/";
	
	/// <summary>
	/// Built from SURLO rather than SURL, so it sits beside services_v1/ instead of under it.
	/// </summary>
	public static string SURLO_pushset = SURLO+ "services/push_set.php";
	
    public static string SURL_createguest = SURL + "?cmd=createguest";
	public static string SURL_Adsmeta = SURL + "?cmd=adsmeta";
	
	public static string SURL_startbuying = SURL + "?cmd=startbuying";
	public static string SURL_uploadtoprofile = SURL + "?cmd=uploadprofilepicture";
	public static string SURL_uploadtoorder = SURL + "?cmd=uploadpictoorder";
	
    public static string SURL_admoblick = SURL + "?cmd=admobclicked";

	public static string SURL_bonusdialylogin = SURL + "?cmd=getloginbonus";

	public static string SURL_Register = SURL + "?cmd=Registerg";

	public static string SURL_LoginWithEmail = SURL + "?cmd=LoginWithEmail2";

	public static string SURL_LoginWithFBID = SURL + "?cmd=LoginWithFBID2";
 
	public static string SURL_ValidateToken = SURL + "?cmd=ValidateToken2";

	/// <summary>
	/// Appends a file name directly to SURL, with no ?cmd= query, unlike the other endpoints here.
	/// </summary>
	public static string SURL_stopsupport = SURL + "forceupdate2.php";

	public static string SURL_GameStart = SURL + "?cmd=GameStart";
	public static string SURL_loadmission = SURL+"?cmd=loadmissions";
	public static string SURL_acceptmission = SURL+"?cmd=acceptmission";
	/// <summary>
	/// The command text differs from the request class name: RQGameEnd is sent to ?cmd=GameEndS
	/// through this field.
	/// </summary>
	public static string SURL_GameEnd = SURL+"?cmd=GameEndS";

	
	public static string SURL_GetAllRank = SURL + "?cmd=GetAllRank";

	public static string SURL_FBIDInSystem = SURL + "?cmd=FBIDInSystem";
	
	public static string SURL_LoadDiamondPackage = SURL + "?cmd=LoadDiamondPackage";
	public static string SURL_BuyDiamondPackage = SURL + "?cmd=BuyDiamondPackage";

	public static string SURL_LoadItemPackage = SURL + "?cmd=LoadItemPackage";
	public static string SURL_BuyItemPackage = SURL + "?cmd=BuyItemPackage";

	public static string SURL_ProductList = SURL + "?cmd=product_list";
	public static string SURL_ProductDetail = SURL + "?cmd=product_detail";


	
	public static string SURL_LoadMyOrder = SURL + "?cmd=LoadMyOrder";
	public static string SURL_OrderItem = SURL + "?cmd=OrderItem";

	public static string SURL_LoadAds = SURL + "?cmd=LoadAds";

	public static string SURL_redeemitemcode = SURL + "?cmd=redeemitemcode";
	public static string SURL_AdsReport = SURL + "?cmd=AdsReport";

	public static string SURL_GetRewards = SURL + "?cmd=getrewards";
}
