using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class SceneShopDiamond : MonoBehaviour
{
	// Set by the map's shop button before it opens the shop.
	public static bool istomap2 = false;

	/// <summary>
	/// MD5 of the UTF-8 bytes of str, as 32 lowercase hex digits.
	/// </summary>
	public static string Md5Sum(string str)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(str);
		byte[] hash;
		using (MD5 md5 = MD5.Create())
		{
			hash = md5.ComputeHash(bytes);
		}

		StringBuilder sb = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}
}
