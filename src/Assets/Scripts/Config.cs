/*
 * Keeps the game's settings and saved state in static fields that any script reads and writes
 * directly. The initial values are the defaults until LoadConfig replaces the saved ones from
 * GameDataSys, and LoadConfig passes the same defaults for keys that were never saved. Screens
 * write back on their own: GUISelectMoto, for example, sets selectedMoto, stores it under the same
 * key and flushes.
 */
using UnityEngine;

/// <summary>
/// Game settings and saved state.
/// </summary>
public class Config
{
	public static string appVersion = "1.2.0";
	public static string androidRateUrl = "market://details?id=com.example.motogp";
	public static string texturesPath = "Textures";

	/// <summary>
	/// GUISelectMoto's Escape handling only returns to the home page while this is true.
	/// </summary>
	public static bool allowPageReturn = true;
	public static bool isPlaySound = true;
	public static bool isGravityMode;

	/// <summary>
	/// Index into StaticConfig.Moto and StaticConfig.Road; the selection page changes them only
	/// when a choice is confirmed.
	/// </summary>
	public static int selectedMoto;
	public static int selectedRoad;
	public static int currentRoadProductId;
	// One bit per moto / road, set when unlocked.
	public static int motoLockStatus = 1;
	/// <summary>
	/// Bit i is 1 &lt;&lt; i, so a value of 5 means items 0 and 2 are unlocked. The initial 1
	/// unlocks item 0 only.
	/// </summary>
	public static int roadLockStatus = 1;

	public static int empiricalValue;
	public static int missileCount;
	public static int overshieldCount;
	public static int nitrogenCount;
	public static int rateUsGiveCount = 3;
	/// <summary>
	/// Loaded as a string, with the empty string when nothing has been saved.
	/// </summary>
	public static string lastShowUpdatesTime = string.Empty;

	// HUD speed display factor, one per moto.
	public static float[] speedScale = new float[] { 1.1f, 1.15f, 1.2f, 1.25f, 1.3f, 1.4f };

	/// <summary>
	/// Worked out again on each read from the system language; any of the three Chinese values
	/// counts.
	/// </summary>
	public static bool isChineseLanguage
	{
		get
		{
			return Application.systemLanguage == SystemLanguage.Chinese
				|| Application.systemLanguage == SystemLanguage.ChineseSimplified
				|| Application.systemLanguage == SystemLanguage.ChineseTraditional;
		}
	}

	/// <summary>
	/// Each key is the name of its GameDataKey member, for example "selectedMoto". Fields not
	/// listed here, such as rateUsGiveCount, keep their initial values.
	/// </summary>
	public static void LoadConfig()
	{
		isPlaySound = GameDataSys.GetBool(GameDataKey.isPlaySound.ToString(), true);
		isGravityMode = GameDataSys.GetBool(GameDataKey.isGravityMode.ToString(), false);
		selectedMoto = GameDataSys.GetInt(GameDataKey.selectedMoto.ToString(), 0);
		selectedRoad = GameDataSys.GetInt(GameDataKey.selectedRoad.ToString(), 0);
		// The | 1 sets bit 0 even when the saved value lacks it, so item 0 always stays unlocked.
		// A saved 4 becomes 5.
		motoLockStatus = GameDataSys.GetInt(GameDataKey.motoLockStatus.ToString(), 1) | 1;
		roadLockStatus = GameDataSys.GetInt(GameDataKey.roadLockStatus.ToString(), 1) | 1;
		empiricalValue = GameDataSys.GetInt(GameDataKey.empiricalValue.ToString(), 0);
		missileCount = GameDataSys.GetInt(GameDataKey.missileCount.ToString(), 0);
		overshieldCount = GameDataSys.GetInt(GameDataKey.overshieldCount.ToString(), 0);
		nitrogenCount = GameDataSys.GetInt(GameDataKey.nitrogenCount.ToString(), 0);
		lastShowUpdatesTime = GameDataSys.GetString(GameDataKey.lastShowUpdatesTime.ToString(), string.Empty);
	}
}
