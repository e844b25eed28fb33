/// <summary>
/// The player as the server sends it in data.user, filled by JsonConvert. sUser is the current one.
/// </summary>
public class User
{
	public static User sUser = null;

	public User () {}
	public string userID { get; set; }
	public string username { get; set; }
	public string fbimg { get; set; }
	public int is_guest { get; set; }
	public int max_stage { get; set; }
	public int playtime { get; set; }
	public int coin { get; set; }
	public int diamond { get; set; }
	public int energy { get; set; }
	public int item1 { get; set; }
	public int item2 { get; set; }
	public int item3 { get; set; }
	public int item4 { get; set; }
	public int item5 { get; set; }
	public string r_firstname { get; set; }
	public string r_lastname { get; set; }
	public string r_email { get; set; }
	public string r_address { get; set; }
	public int r_is_thaiid { get; set; }
	public string r_thaiid { get; set; }
	public string r_tel { get; set; }

	/// <summary>
	/// A given user becomes the current one; null keeps the current one. Returns the current one.
	/// </summary>
	public static User Obj(User u = null)
	{
		if (u != null)
		{
			sUser = u;
		}
		return sUser;
	}
}
