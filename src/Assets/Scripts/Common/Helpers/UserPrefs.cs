/*
 * PlayerPrefs wrappers whose one-argument overloads fall back to string.Empty, 0 or false for a
 * missing key, while the others take the default from the caller.
 */
using UnityEngine;

/// <summary>The game's preferences, kept in PlayerPrefs (a bool is stored as 1 or 0).</summary>
public static class UserPrefs
{
	public static string GetString(string key) { return PlayerPrefs.GetString(key, string.Empty); }

	public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }

	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

	public static int GetInt(string key) { return PlayerPrefs.GetInt(key, 0); }

	public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }

	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

	public static bool GetBool(string key) { return GetBool(key, false); }

	/// <summary>
	/// The default is encoded as 1 or 0 before the comparison, so any stored int other than 1 reads
	/// as false.
	/// </summary>
	public static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }

	public static void SetBool(string key, bool boo) { PlayerPrefs.SetInt(key, boo ? 1 : 0); }

	/// <summary>
	/// Clears every PlayerPrefs key, including keys not written through this class.
	/// </summary>
	public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
}
