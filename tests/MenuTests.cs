// The start, the home page and its dialogs, select moto and select road.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test begins with Game.Start, so it runs on an empty prefs file with the game's statics
/// restored to their first-load values.
/// </summary>
public class MenuTests
{
	[Fact]
	public void StartShowsTheHomePageAndStoresTheFirstProps()
	{
		Game.Start();
		Assert.Equal(new[] { "GUIHomePage" }, Game.Pages);
		Assert.Contains("V" + Config.appVersion, Game.Labels);
		Assert.Contains("btnGoStyle", Game.Buttons);
		Assert.Contains("homepage_btn_setting", Game.Buttons);
		Assert.Contains("homepage_btn_rating_normal", Game.Buttons);
		// Straight after Start the three prop counts read 3, so the first launch itself wrote them
		// to PlayerPrefs; GetInt gives 0 for a key that is missing.
		Assert.Equal(3, PlayerPrefs.GetInt("missileCount"));
		Assert.Equal(3, PlayerPrefs.GetInt("overshieldCount"));
		Assert.Equal(3, PlayerPrefs.GetInt("nitrogenCount"));
		Assert.Contains("backMusic_0", Game.Playing);
	}

	[Fact]
	public void SettingsTurnSoundOffAndGravityOnAndKeepThemAfterARestart()
	{
		Game.Start();
		Game.Tap("homepage_btn_setting");
		Assert.Contains(Language.settingsTitle, Game.Labels);
		// Tapping homepage_btn_sound_on leaves no music source playing, and tapping
		// homepage_btn_sound_off later brings backMusic_0 back.
		Game.Tap("homepage_btn_sound_on");
		Assert.Empty(Game.Playing);
		Game.Tap("setting_btn_gravity");
		Assert.Contains("setting_btn_gravity_normal", Game.Buttons);
		Game.Tap("car_btn_close_normal");
		Assert.DoesNotContain(Language.settingsTitle, Game.Labels);

		// Restart keeps the prefs file but restores every static, so isPlaySound and isGravityMode
		// can only come back from the saved data here.
		Game.Restart();
		Assert.False(Config.isPlaySound);
		Assert.True(Config.isGravityMode);
		Assert.Empty(Game.Playing);
		Game.Tap("homepage_btn_setting");
		Game.Tap("homepage_btn_sound_off");
		Assert.Contains("backMusic_0", Game.Playing);
	}

	[Fact]
	public void EscapeOpensTheQuitDialogWhoseCancelClosesAndExitQuits()
	{
		Game.Start();
		Game.Do("key escape");
		Assert.Contains("button_exit", Game.Buttons);
		Assert.DoesNotContain("btnGoStyle", Game.Buttons);
		Game.Tap("button_cancel");
		Assert.DoesNotContain("button_exit", Game.Buttons);
		Game.Do("key escape");
		Game.Tap("button_exit");
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void SelectMotoBrowsesChoosesTheFirstMotoAndGoesBackHome()
	{
		Game.Start();
		Game.Tap("btnGoStyle");
		Assert.Equal(new[] { "GUISelectMoto" }, Game.Pages);
		Assert.Contains(StaticConfig.Moto[0].Name, Game.Labels);
		// Drag coordinates are screen pixels of the 1280 by 720 Screen: a 400 pixel right-to-left
		// swipe shows the next moto, and the reverse swipe shows the previous one.
		Game.Do("drag 900 300 500 300");
		Assert.Contains(StaticConfig.Moto[1].Name, Game.Labels);
		Assert.Contains("car_btn_buy_normal", Game.Buttons);
		Game.Do("drag 500 300 900 300");
		Assert.Contains(StaticConfig.Moto[0].Name, Game.Labels);
		Game.Tap("car_btn_choose_normal");
		Assert.Equal(new[] { "GUISelectRoad" }, Game.Pages);
		// The default of -1 tells a stored 0 apart from a missing key.
		Assert.Equal(0, PlayerPrefs.GetInt("selectedMoto", -1));

		Game.Tap("car_btn_back_normal");
		Assert.Equal(new[] { "GUISelectMoto" }, Game.Pages);
		Game.Do("key escape");
		Assert.Equal(new[] { "GUIHomePage" }, Game.Pages);
	}

	[Fact]
	public void SelectRoadBrowsesByTapAndSwipeAndPromptsForALockedRoadAfterALockedOne()
	{
		Game.Start();
		Game.Tap("btnGoStyle");
		Game.Tap("car_btn_choose_normal");
		Assert.Contains(StaticConfig.Road[0].Name, Game.Labels);
		// This taps a fixed pixel position rather than a named button, and it selects road 1.
		Game.Do("tap 1084 266");
		RoadAttribute road = StaticConfig.Road[1];
		Assert.Contains(road.Name, Game.Labels);
		Assert.Contains(Language.roadClasses[road.ClassIndex], Game.Labels);
		Assert.Contains(Game.Labels, l => l.StartsWith(road.Description.Split('\n')[0]));
		Game.Do("drag 900 120 500 120");
		Assert.Contains(StaticConfig.Road[2].Name, Game.Labels);

		Game.Tap("car_btn_buy_normal");
		Assert.Contains(Language.unlockTitlePrompt, Game.Labels);
		// With road 1 still locked, buying road 2 shows the unlock prompt and starts no payment,
		// so no doPay call is recorded.
		Assert.DoesNotContain(AndroidJavaObject.calls, c => c.StartsWith("doPay"));
		Game.Tap("car_btn_close_normal");
		Assert.DoesNotContain(Language.unlockTitlePrompt, Game.Labels);
		Game.Do("key escape");
		Assert.Equal(new[] { "GUISelectMoto" }, Game.Pages);
	}
}
