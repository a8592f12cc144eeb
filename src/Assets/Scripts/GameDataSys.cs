/*
 * Reads and writes saved ints, strings and booleans by key, passing each call to PlayerPrefs;
 * Flush asks PlayerPrefs to write what was set to storage.
 */
using UnityEngine;

/// <summary>
/// Saved game data (over PlayerPrefs).
/// </summary>
public class GameDataSys
{
	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	// A missing key gives null.
	public static string GetString(string key)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	/// <summary>
	/// Booleans are kept as the ints 1 and 0, and any nonzero int read back counts as true.
	/// </summary>
	public static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static void Flush()
	{
		PlayerPrefs.Save();
	}
}
