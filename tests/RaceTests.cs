// The race from select road to the game-over screen.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// Re-runs the tag search each time it is enumerated, so it yields the ComputerMoto component
	/// of every tagged object present at that moment.
	/// </summary>
	static IEnumerable<ComputerMoto> Computers { get { return GameObject.FindGameObjectsWithTag("ComputerMoto").Select(g => g.GetComponent<ComputerMoto>()); } }

	// Road 1 with the three stored nitrogen boosts used at the start: the player takes the lead.
	static void BoostAway()
	{
		Game.Start();
		Driver.StartRace(0);
		Driver.ToTheStart();
		// Three presses, with 6.5 seconds of driving after each, so each boost has run before the
		// next press.
		for (int i = 0; i < 3; i++)
		{
			Driver.Press("playBtnNitrogenStyle");
			Driver.Drive(6.5f);
		}
	}

	static void WinRoadOne()
	{
		BoostAway();
		Driver.ToTheEnd();
		// The tests that need the next road unlocked build on this first place.
		Assert.Equal(1, MotoAI.PlayerPosition);
	}

	[Fact]
	public void LightsCountDownThenTheHudRunsAndTheFinishShowsTheGameOverScreen()
	{
		Game.Start();
		Driver.StartRace(0);
		// Before any driving the timer reads zero, and the place label, which the regex at 54
		// shows as place over four, reads 4/4.
		Assert.Contains("00:00.00", Game.Labels);
		Assert.Contains("4/4", Game.Labels);
		Driver.Drive(1f);
		// One second in, the countdown lamp is being drawn and the race has not yet started.
		Assert.Contains(GUI.drawn, d => d.text == "play_lamp_1" || d.text == "play_lamp_2");
		Assert.False(MotoAI.GameStarted);
		Driver.ToTheStart();
		Driver.Drive(8f);
		// The lap label reads lap 1 of 2 once the race is under way, and the timer has moved off
		// zero.
		Assert.Contains("1/2", Game.Labels);
		Assert.DoesNotContain("00:00.00", Game.Labels);
		Assert.True(MotoControl.SpeedMS > 60f);
		Transform camera = Camera.main.transform;
		// In the moto's local frame the camera sits 6 to 14 metres behind it, and more than 3
		// metres above it.
		Assert.InRange(Driver.Moto.InverseTransformPoint(camera.position).z, -14f, -6f);
		Assert.True(camera.position.y > Driver.Moto.position.y + 3f);
		List<string> hud = Game.Labels.ToList();
		// The HUD labels come in a fixed order: the speed number comes just before "km/h", and the
		// label after it must be 3, 4 or 5.
		Assert.True(int.Parse(hud[hud.IndexOf("km/h") - 1]) > 60);
		Assert.Contains(hud[hud.IndexOf("km/h") + 1], new[] { "3", "4", "5" });
		Assert.Matches(@"^[1-4]/4$", Game.Labels.First());
		// Drives for at most 25 seconds, until the second lap begins, then a tenth of a second
		// more so the HUD redraws. The assert message dumps the labels and lap state if "2/2" is
		// missing.
		Driver.Drive(25f, () => MotoAI.PlayerCycleIndex == 2);
		Driver.Drive(0.1f);
		Assert.True(Game.Labels.Contains("2/2"), string.Join("|", Game.Labels) + " " + MotoAI.PlayerCycleIndex + " " + MotoAI.playerDrivedPosition);

		Driver.ToTheEnd();
		int place = MotoAI.PlayerPosition;
		// Builds the expected mm:ss.hh text, e.g. SpendTime 83.456 gives 1 minute, 23 seconds and
		// (int)(8345.6 % 100) = 45 hundredths, "01:23.45".
		string time = string.Format("{0:00}:{1:00}.{2:00}", (int)(MotoAI.SpendTime / 60), (int)(MotoAI.SpendTime % 60), (int)(MotoAI.SpendTime * 100 % 100));
		Driver.Drive(5f);
		Assert.Contains(place.ToString(), Game.Labels);
		Assert.Contains(time, Game.Labels);
		// All three top-three slots must hold a moto index, none of them negative.
		Assert.Equal(3, MotoAI.topThreeMotoIndex.Count(i => i >= 0));
		// Places 1 to 3 earn the matching RewardPrestiges entry of road 1, later places none. The
		// stored empiricalValue must equal just this reward.
		int prestige = place <= 3 ? StaticConfig.Road[0].RewardPrestiges[place - 1] : 0;
		Assert.Contains(prestige.ToString(), Game.Labels);
		Assert.Equal(prestige, PlayerPrefs.GetInt("empiricalValue"));
		Assert.StartsWith(place + ",", PlayerPrefs.GetString("bestMingci"));
		// The first comma-separated field of bestTime holds road 1's time, which must match
		// SpendTime to two decimals.
		Assert.Equal(MotoAI.SpendTime, float.Parse(PlayerPrefs.GetString("bestTime").Split(',')[0]), 2);
	}

	[Fact]
	public void BestTimesAreSavedAndReadAlikeOnAPhoneWithADecimalComma()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German formatting writes decimals with a comma, yet the saved text must keep the
		// invariant point.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Game.Start();
			// Seeds two saved times, so the result shows that only road 1's field is rewritten and
			// road 2's 12.25 is read and written back unchanged.
			PlayerPrefs.SetString("bestTime", "99.5,12.25,0,0,0,0,");
			Driver.StartRace(0);
			Driver.ToTheStart();
			Driver.ToTheEnd();
			Driver.Drive(1f);
		}
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(MotoAI.SpendTime.ToString(CultureInfo.InvariantCulture) + ",12.25,0,0,0,0,", PlayerPrefs.GetString("bestTime"));
	}

	[Fact]
	public void AFirstPlaceUnlocksTheNextRoadWhoseOkOpensSelectRoadThere()
	{
		WinRoadOne();
		Driver.Drive(6f);
		Assert.Contains(string.Format(Language.unlockMsg, StaticConfig.Road[1].Name), Game.Labels);
		Assert.Contains("unlock_flash_5", GUI.drawn.Select(d => d.text));
		// 3 sets bits 0 and 1, so roads 1 and 2 are unlocked, with bit road+1 standing for the
		// road after road (as in RulesTests.Unlocks).
		Assert.Equal(3, PlayerPrefs.GetInt("roadLockStatus"));
		Game.Tap("unlock_btn_ok");
		// OK leaves only the select-road page, which shows road 2's name and the choose button.
		Assert.Equal(new[] { "GUISelectRoad" }, Game.Pages);
		Assert.Contains(StaticConfig.Road[1].Name, Game.Labels);
		Assert.Contains("car_btn_choose_normal", Game.Buttons);
	}

	[Fact]
	public void AMissileCostsOneStoredAndMakesTheComputerMotoItHitsBrake()
	{
		Game.Start();
		Driver.StartRace(0);
		Driver.ToTheStart();
		Driver.Drive(2f);
		Driver.Press("playBtnMissileStyle");
		// A fresh game stores three missiles, so one launch leaves 2, which the HUD shows.
		Assert.Equal(2, PlayerPrefs.GetInt("missileCount"));
		Assert.Contains("2", Game.Labels);
		Assert.NotNull(GameObject.Find("missile_Player"));
		// A hit is recognised by front-wheel brake torque of at least 100; waits up to 6 seconds
		// for any computer moto to show it.
		Driver.Drive(6f, () => Computers.Any(c => c.WheelF.brakeTorque >= 100f));
		ComputerMoto hit = Computers.First(c => c.WheelF.brakeTorque >= 100f);
		Assert.True(AI(hit).IsBombing);
		float speed = hit.rigidbody.velocity.magnitude;
		Driver.Drive(0.5f);
		// Within half a second the hit moto loses more than 2 m/s.
		Assert.True(hit.rigidbody.velocity.magnitude < speed - 2f);
	}

	static MotoAI AI(Component moto)
	{
		// Reads the private motoAI field by reflection, so the same helper serves both MotoControl
		// and ComputerMoto.
		return (MotoAI)moto.GetType().GetField("motoAI", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(moto);
	}

	// The heading of the waypoint that the moto's MotoAI steers by.
	static float WaypointHeading(MotoAI ai)
	{
		System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		// Takes the element of the private waypoints list at the private currentWaypointIndex,
		// then reads that element's public rotation field.
		object point = ((System.Collections.IList)typeof(MotoAI).GetField("waypoints", flags).GetValue(ai))[(int)typeof(MotoAI).GetField("currentWaypointIndex", flags).GetValue(ai)];
		return ((Quaternion)point.GetType().GetField("rotation").GetValue(point)).eulerAngles.y;
	}

	[Fact]
	public void AMotoTurnedAwayFromTheRoadEitherWayIsTurnedBack()
	{
		Game.Start();
		Driver.StartRace(0);
		Driver.ToTheStart();
		Driver.Drive(3f);
		foreach (Component moto in new Component[] { Driver.Moto.GetComponent<MotoControl>(), Computers.First() })
			foreach (float turn in new[] { 150f, -150f })
			{
				MotoAI ai = AI(moto);
				// Turns the moto 150 degrees off the waypoint heading, first one way and then the
				// other.
				moto.transform.rotation = Quaternion.Euler(0f, WaypointHeading(ai) + turn, 0f);
				// Waits for the reversed flag, then gives it half a second to clear. The assert
				// after it shows that it lasts longer than that.
				Driver.Drive(0.5f, () => ai.IsMotoReversed);
				Driver.Drive(0.5f, () => !ai.IsMotoReversed);
				Assert.True(ai.IsMotoReversed);
				// Allows up to 8 seconds to recover. DeltaAngle handles wrap-around, e.g. 350
				// against 10 gives 20, and the result must be within 40 degrees.
				Driver.Drive(8f, () => !ai.IsMotoReversed);
				Assert.False(ai.IsMotoReversed);
				Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(moto.transform.eulerAngles.y, WaypointHeading(ai))), 0f, 40f);
			}
	}

	[Fact]
	public void NitrogenRaisesTheSpeedForItsTime()
	{
		Game.Start();
		Driver.StartRace(0);
		Driver.ToTheStart();
		// Removes every speed ribbon, so only the button's nitrogen can lift the speed.
		foreach (SpeedRibbon ribbon in GameDeployment.objRoad.GetComponentsInChildren<SpeedRibbon>()) Object.Destroy(ribbon.gameObject);
		Driver.Drive(10f);
		// The moto's first Performance value serves as its top speed in the same units as SpeedMS.
		float max = StaticConfig.Moto[0].Performance[0];
		Assert.True(MotoControl.SpeedMS < max + 1f);
		Driver.Press("playBtnNitrogenStyle");
		Assert.Equal(2, PlayerPrefs.GetInt("nitrogenCount"));
		float top = 0f;
		// The predicate always returns false, so the full 2 seconds are driven while the peak
		// speed is recorded.
		Driver.Drive(2f, () => { top = Mathf.Max(top, MotoControl.SpeedMS); return false; });
		Assert.True(top > max + 8f);
		Driver.Drive(6f);
		// Six seconds later the boost time has run below zero and the speed is back near the top
		// speed.
		Assert.True(Nitrogen.leftTime < 0f);
		Assert.True(MotoControl.SpeedMS < max + 6f);
	}

	// Of the points more than ahead metres in front of the player's moto and nearer than within, the nearest, if any.
	static Vector3? NearestAhead(IEnumerable<Vector3> points, float ahead, float within)
	{
		// A positive local z means in front of the moto. Both filters measure from the moto's
		// current position.
		Vector3 near = points.Where(p => Driver.Moto.InverseTransformPoint(p).z > ahead && Vector3.Distance(p, Driver.Moto.position) < within)
			.OrderBy(p => Vector3.Distance(p, Driver.Moto.position)).FirstOrDefault();
		// FirstOrDefault gives Vector3.zero when nothing qualifies, which becomes null; a point
		// exactly at the world origin would also count as none.
		return near == Vector3.zero ? (Vector3?)null : near;
	}

	[Fact]
	public void ASpeedRibbonDrivenThroughBoosts()
	{
		Game.Start();
		Driver.StartRace(0);
		Driver.ToTheStart();
		Driver.Drive(3f);
		// Steers at the nearest ribbon more than 3 metres ahead, at any distance.
		Driver.target = () => NearestAhead(GameDeployment.objRoad.GetComponentsInChildren<SpeedRibbon>().Select(r => r.transform.position), 3f, float.MaxValue);
		Driver.Drive(40f, () => Nitrogen.leftTime > 0f);
		Assert.True(Nitrogen.leftTime > 0f);
		// Boosting from a ribbon leaves the three stored nitrogen untouched.
		Assert.Equal(3, PlayerPrefs.GetInt("nitrogenCount"));
	}

	[Fact]
	public void ComputerMotosFireAtALeadingPlayerWithADangerHint()
	{
		BoostAway();
		// Waits up to 30 seconds for a computer missile chasing the player while the danger hint
		// is drawn.
		Driver.Drive(30f, () => Missile.isAfterPlayer && GUI.drawn.Any(d => d.text == "play_dangerous1"));
		Assert.True(Missile.isComputerMissileAlive && Missile.isAfterPlayer);
		// Exactly one Missile-tagged object exists, and it is named after the computer moto that
		// fired it.
		Assert.StartsWith("missile_ComputerMoto_", GameObject.FindGameObjectsWithTag("Missile").Single().name);
	}

	[Fact]
	public void APropBoxDrivenThroughAddsOneMissileOrNitrogen()
	{
		// In the lead, so that no computer moto takes the boxes first; heading for a box near ahead, else along the road.
		BoostAway();
		// Waits until any box has appeared, then heads for the nearest one that is more than 1
		// metre ahead and within 40 metres.
		Driver.Drive(45f, () => GameObject.FindGameObjectsWithTag("PropBox").Length > 0);
		Driver.target = () => NearestAhead(GameObject.FindGameObjectsWithTag("PropBox").Select(b => b.transform.position), 1f, 40f);
		// The stored count and the one picked up: 3 missiles, or 0 nitrogen after the boosts.
		Driver.Drive(20f, () => Game.Labels.Contains("3+1") || Game.Labels.Contains("0+1"));
		Assert.True(Game.Labels.Contains("3+1") || Game.Labels.Contains("0+1"));
	}

	[Fact]
	public void PauseButtonAndEscapeOpenThePauseMenuWhoseButtonsDoWhatTheySay()
	{
		Game.Start();
		Driver.StartRace(0);
		Driver.ToTheStart();
		Driver.Drive(2f);
		Driver.Press("playBtnPauseStyle");
		// Pausing sets timeScale to zero, so a further second of driving leaves the race time
		// unchanged.
		Assert.Equal(0f, Time.timeScale);
		float time = MotoAI.SpendTime;
		Driver.Drive(1f);
		Assert.Equal(time, MotoAI.SpendTime);
		Driver.Press("pause_btn_jixu_normal");
		Driver.Drive(1f);
		Assert.True(MotoAI.SpendTime > time);

		// Escape during the race brings up the restart button. Restart resets the timer, stops the
		// race and restores timeScale to 1.
		Game.Do("key escape");
		Assert.Contains("gameover_btn_chongxin_normal", Game.Buttons);
		Game.Tap("gameover_btn_chongxin_normal");
		Assert.False(MotoAI.GameStarted);
		Assert.Contains("00:00.00", Game.Labels);
		Assert.Equal(1f, Time.timeScale);

		Game.Do("key escape");
		// The moto button removes the player's moto and leaves only the select-moto page.
		Game.Tap("pause_btn_moto_normal");
		Assert.Equal(new[] { "GUISelectMoto" }, Game.Pages);
		Assert.Null(GameObject.Find("PlayerMoto"));
		// The two choose taps lead back into a race, where Escape again offers the home button.
		Game.Tap("car_btn_choose_normal");
		Game.Tap("car_btn_choose_normal");
		Game.Do("key escape");
		Game.Tap("gameover_btn_home_normal");
		Assert.Equal(new[] { "GUIHomePage" }, Game.Pages);
		Assert.Null(GameObject.Find("PlayerMoto"));
	}

	[Fact]
	public void TheBackgroundPausesTheRaceOrWithTheBuyDialogOpenOnlyTheAudio()
	{
		Game.Start();
		// With no missiles stored, the missile button later opens the buy dialog instead of
		// firing.
		PlayerPrefs.SetInt("missileCount", 0);
		Driver.StartRace(0);
		Driver.ToTheStart();
		Driver.Drive(2f);
		// Going to the background opens the pause menu and freezes the race time. After returning,
		// the audio stays paused until Continue is pressed.
		Game.Do("background");
		Assert.Contains("pause_btn_jixu_normal", Game.Buttons);
		float time = MotoAI.SpendTime;
		Driver.Drive(1f);
		Assert.Equal(time, MotoAI.SpendTime);
		Game.Do("foreground");
		Assert.True(AudioListener.pause);
		Driver.Press("pause_btn_jixu_normal");
		Driver.Drive(1f);
		Assert.True(MotoAI.SpendTime > time);

		Driver.Press("playBtnMissileStyle");
		Assert.Contains("buy_btn_close", Game.Buttons);
		// While the buy dialog is open, going to the background only pauses the audio and opens no
		// pause menu.
		AudioListener.pause = false;
		Game.Do("background");
		Assert.True(AudioListener.pause);
		Assert.DoesNotContain("pause_btn_jixu_normal", Game.Buttons);
	}

	static void RaceAgain()
	{
		Driver.ToTheStart();
		Driver.ToTheEnd();
		Driver.Drive(3f);
		// The rate-us prompt comes by itself after the fifth race.
		if (Game.Buttons.Contains("btnCancelRateStyle")) Game.Tap("btnCancelRateStyle");
	}

	[Fact]
	public void GameOverButtonsLeadHomeToSelectMotoToARestartAndToTheRowsMoto()
	{
		WinRoadOne();
		Driver.Drive(6f);
		Game.Tap("unlock_btn_ok");
		Game.Do("tap 196 266");
		Game.Tap("car_btn_choose_normal");
		RaceAgain();
		// The game-over screen's restart leads to the main page with the race not yet started.
		Game.Tap("gameover_btn_chongxin");
		Assert.Equal(new[] { "GUIMainPage" }, Game.Pages);
		Assert.False(MotoAI.GameStarted);

		RaceAgain();
		// Reads the runner-up's moto index before the tap, because the select-moto page it opens
		// must show that moto's name.
		int second = MotoAI.topThreeMotoIndex[1];
		Game.Do("tap 640 287");
		Assert.Equal(new[] { "GUISelectMoto" }, Game.Pages);
		Assert.Contains(StaticConfig.Moto[second].Name, Game.Labels);
		Assert.Null(GameObject.Find("PlayerMoto"));

		Game.Do("key escape");
		Game.Tap("btnGoStyle");
		Game.Tap("car_btn_choose_normal");
		Game.Tap("car_btn_choose_normal");
		RaceAgain();
		// The game-over moto button likewise opens the select-moto page.
		Game.Tap("pause_btn_moto");
		Assert.Equal(new[] { "GUISelectMoto" }, Game.Pages);

		Game.Tap("car_btn_choose_normal");
		Game.Tap("car_btn_choose_normal");
		RaceAgain();
		Game.Tap("gameover_btn_home");
		Assert.Equal(new[] { "GUIHomePage" }, Game.Pages);
		Assert.Null(GameObject.Find("PlayerMoto"));
	}

	[Fact]
	public void SceneryTurnsAndTheFinishLineBurnsNearTheEnd()
	{
		Game.Start();
		Driver.StartRace(0);
		Transform windmill = GameDeployment.objRoad.transform.FindChild("fengche");
		Transform wheel = Driver.Moto.FindChild("wheel_front");
		// Records the windmill's world rotation and the front wheel's local rotation before the
		// start, so any turning afterwards shows as an angle above one degree.
		Quaternion mill = windmill.rotation, turn = wheel.localRotation;
		Driver.ToTheStart();
		Driver.Drive(3f);
		Assert.True(Quaternion.Angle(mill, windmill.rotation) > 1f);
		Assert.True(Quaternion.Angle(turn, wheel.localRotation) > 1f);
		Assert.Empty(GameObject.FindGameObjectsWithTag("RoadFire"));
		// No fire burns at the start. Within 60 seconds exactly two RoadFire objects appear, and
		// they are gone one second after the finish.
		Driver.Drive(60f, () => GameObject.FindGameObjectsWithTag("RoadFire").Length > 0);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("RoadFire").Length);
		Driver.ToTheEnd();
		Driver.Drive(1f);
		Assert.Empty(GameObject.FindGameObjectsWithTag("RoadFire"));
	}
}
