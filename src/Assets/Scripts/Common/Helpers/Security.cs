using System.Security.Cryptography;
using System.Text;

/// <summary>The running game's score and coins, and the hash the online settings are compared by.</summary>
public static class Security
{
	public static int score;
	public static int coin;

	/// <summary>
	/// Lowercase hex of the MD5 of the UTF-8 bytes, always 32 characters.
	/// </summary>
	public static string Md5Sum(string text)
	{
		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
			var hex = new StringBuilder();
			foreach (byte b in hash) hex.Append(b.ToString("x2"));
			return hex.ToString();
		}
	}
}
