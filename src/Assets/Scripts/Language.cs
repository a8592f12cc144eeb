/*
 * Holds every shown text in static fields that the screens read each time they draw or format. The
 * initial values are one language; SwitchToEnglish overwrites each listed field, including two
 * arrays, with English. Texts with {0} or {1} are filled by callers with string.Format, and both
 * languages keep the same argument numbers even where the order in the sentence differs. A screen
 * that has already formatted a text keeps the old wording until it formats again, as GUISelectMoto
 * does in ChangeMoto.
 */
using UnityEngine;

/// <summary>
/// Texts of the game, Chinese by default.
/// </summary>
public class Language
{
	public static string settingsTitle = "设置";
	public static string settingsControlMode = "操控方式";
	public static string settingsSounds = "声音";

	public static string notNetwork = "网络不可用，请检查网络连接。";
	public static string buyWating = "正在处理，请稍候……";
	public static string buyFailed = "购买失败，请稍后再试。";
	public static string buyAppName = "摩托GP";
	public static string buyItemMoto = "摩托车：";
	public static string buyItemRoad = "赛道：";
	public static string buyItemAllRoad = "解锁全部赛道";
	public static string buyItemProp = "道具：";
	// {0}: product name.
	public static string buyMotoScuess = "购买成功，{0}已解锁！";
	public static string buyRoadScuess = "购买成功，{0}已解锁！";
	public static string buyPropScuess = "购买成功，获得{0}！";
	public static string buyAllRoadScuess = "购买成功，全部赛道已解锁！";

	/// <summary>
	/// Three entries in each language.
	/// </summary>
	public static string[] roadClasses = new string[] { "初级", "中级", "高级" };
	public static string gotPrestiges = "比赛奖励威望：";
	/// <summary>
	/// One text per podium place, each taking the prestige amount as {0}.
	/// </summary>
	public static string[] prizePrestiges = new string[] { "冠军：{0}", "亚军：{0}", "季军：{0}" };
	public static string unlockTitlePrompt = "提示";
	// {0}: previous road, {1}: this road.
	public static string unlockRoadPrompt = "请先解锁{0}，才能解锁{1}。";
	// {0}: road name, {1}: price.
	public static string unlockRoadCondition = "只需{1}即可解锁{0}！";
	// {0}: price.
	public static string unlockAllRoadCondition = "只需{0}即可解锁全部赛道！";
	// {0}: road name.
	public static string unlockMsg = "恭喜，{0}已解锁！";
	public static string comingSoonText = "新赛道敬请期待";
	// {0}: max speed, {1}: acceleration, {2}: rate of turn.
	public static string motoPerformance = "极速 {0} km/h   加速 {1}   操控 {2}";

	/// <summary>
	/// Assigns new arrays rather than editing the old ones, so code still holding the earlier
	/// arrays keeps the old texts. Calling it again gives the same result.
	/// </summary>
	public static void SwitchToEnglish()
	{
		settingsTitle = "Settings";
		settingsControlMode = "Control";
		settingsSounds = "Sound";

		notNetwork = "No network. Please check your connection.";
		buyWating = "Processing, please wait...";
		buyFailed = "Purchase failed. Please try again later.";
		buyAppName = "MotoGP";
		buyItemMoto = "Motorbike: ";
		buyItemRoad = "Road: ";
		buyItemAllRoad = "Unlock all roads";
		buyItemProp = "Props: ";
		buyMotoScuess = "Purchase successful, {0} is unlocked!";
		buyRoadScuess = "Purchase successful, {0} is unlocked!";
		buyPropScuess = "Purchase successful, you got {0}!";
		buyAllRoadScuess = "Purchase successful, all roads are unlocked!";

		roadClasses = new string[] { "Novice", "Pro", "Master" };
		gotPrestiges = "Prestige rewards:";
		prizePrestiges = new string[] { "1st: {0}", "2nd: {0}", "3rd: {0}" };
		unlockTitlePrompt = "Notice";
		unlockRoadPrompt = "Unlock {0} first to unlock {1}.";
		unlockRoadCondition = "Unlock {0} for only {1}!";
		unlockAllRoadCondition = "Unlock all roads for only {0}!";
		unlockMsg = "Congratulations, {0} is unlocked!";
		comingSoonText = "New roads coming soon";
		motoPerformance = "Top speed {0} km/h   Acceleration {1}   Handling {2}";
	}
}
