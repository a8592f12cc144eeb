// The rules the race rests on: MotoAI's places, laps and top three, and the unlock condition of the next road.
using System.Reflection;
using UnityEngine;
using Xunit;

public class RulesTests
{
	static void Set(string field, object value)
	{
		// Sets a static MotoAI field by name, whether public or private, with a null target for
		// static.
		typeof(MotoAI).GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
	}

	// Road 1 with its three computer motos, the countdown over.
	static void Race()
	{
		Game.Start();
		Config.selectedRoad = 0;
		MotoAI.StaticInit();
		MotoAI.GameStarted = true;
		// With 24 points per lap, start 0.7 and end 48.7, the race is 48 points long: two laps.
		MotoAI.pointCountPerCycle = 24;
		MotoAI.startPosition = 0.7f;
		MotoAI.endPosition = 48.7f;
	}

	[Fact]
	public void PlacesCountTheMotosAheadAndThoseNotYetMeasuredThenTheFinishOrder()
	{
		Race();
		// With the player at 10, one moto is ahead (12) and one is not yet measured (-1), so the
		// player is third of the four motos.
		Set("motoDrivedPosition", new float[] { 5f, 12f, -1f });
		MotoAI.playerDrivedPosition = 10f;
		Assert.Equal(3, MotoAI.PlayerPosition);
		Assert.Equal(4, MotoAI.MotoCount);
		MotoAI.playerDrivedPosition = 13f;
		// At 13 only the unmeasured moto counts, giving second place. With two motos reached
		// during the race the place becomes third.
		Assert.Equal(2, MotoAI.PlayerPosition);
		Set("reachedMotoCount", 2);
		Assert.Equal(3, MotoAI.PlayerPosition);
		MotoAI.IsGameOver = true;
		Set("reachedMotoCount", 1);
		// After game over the place follows the finish order: one moto reached gives second place.
		Assert.Equal(2, MotoAI.PlayerPosition);
	}

	[Fact]
	public void LapsFollowTheDistanceAndTheStartingLineEndsTheRaceOnlyOnTheLastLap()
	{
		Race();
		MotoAI.playerDrivedPosition = 20f;
		// Lap index from distance: 20 - 0.7 = 19.3 is under 24, so lap 1; 26 - 0.7 = 25.3 is over
		// it, so lap 2.
		Assert.Equal(1, MotoAI.PlayerCycleIndex);
		MotoAI.playerDrivedPosition = 26f;
		Assert.Equal(2, MotoAI.PlayerCycleIndex);
		MotoAI ai = new MotoAI();
		MotoAI.playerDrivedPosition = 40f;
		// Crossing the line at distance 40 does not end the race; crossing it at 46 does.
		ai.TriggerStartingLine(true);
		Assert.False(MotoAI.IsGameOver);
		MotoAI.playerDrivedPosition = 46f;
		ai.TriggerStartingLine(true);
		Assert.True(MotoAI.IsGameOver);
	}

	[Fact]
	public void TopThreeTakeTheFinishersInTimeOrderAndEstimateTheRest()
	{
		Race();
		Set("hasMotoReached", new bool[] { true, false, false });
		Set("motoReachedTime", new float[] { 40f, 0f, 0f });
		Set("motoStaticIndex", new int[] { 3, 1, 2 });
		Set("motoDrivedPosition", new float[] { 49f, 45f, 47f });
		Set("playerMotoStaticIndex", 0);
		Set("reachedMotoCount", 1);
		MotoAI.SpendTime = 41f;
		MotoAI.IsGameOver = true;
		MotoAI.CalcTopThree();
		// Moto 3 finished at 40 and the player at 41. Of the others, moto 2 at 47 is ahead of moto
		// 1 at 45, so it is third, with an estimated time above 41.
		Assert.Equal(new[] { 3, 0, 2 }, MotoAI.topThreeMotoIndex);
		Assert.Equal(40f, MotoAI.topThreeMotoTime[0]);
		Assert.Equal(41f, MotoAI.topThreeMotoTime[1]);
		Assert.True(MotoAI.topThreeMotoTime[2] > 41f);

		Set("hasMotoReached", new bool[] { false, false, false });
		Set("reachedMotoCount", 0);
		MotoAI.CalcTopThree();
		// With no finishers, the order follows distance: the player, then moto 3 at 49, then moto
		// 2 at 47, with times strictly increasing.
		Assert.Equal(new[] { 0, 3, 2 }, MotoAI.topThreeMotoIndex);
		Assert.True(MotoAI.topThreeMotoTime[0] < MotoAI.topThreeMotoTime[1] && MotoAI.topThreeMotoTime[1] < MotoAI.topThreeMotoTime[2]);
	}

	// The game-over screen after a finish in this place on this road: is the next road unlocked?
	static bool Unlocks(int road, int place)
	{
		Race();
		Game.Tap("btnGoStyle");
		Config.selectedRoad = road;
		// Unlocks every road up to the given one, e.g. road 2 gives (1 << 3) - 1 = 7. The next
		// road's bit is 8.
		Config.roadLockStatus = (1 << (road + 1)) - 1;
		MotoAI.IsGameOver = true;
		// Setting place - 1 finishers puts the player in the given place once the game is over.
		Set("reachedMotoCount", place - 1);
		GameObject.Find("Screen").transform.FindChild("GUIGameOver").gameObject.SetActive(true);
		// Showing the game-over page decides the unlock. It counts only if the next road's bit is
		// set both in Config and in the saved roadLockStatus.
		return (Config.roadLockStatus & (1 << (road + 1))) != 0 && (PlayerPrefs.GetInt("roadLockStatus") & (1 << (road + 1))) != 0;
	}

	[Fact]
	public void TheNextRoadUnlocksForAFirstPlaceOrForAPlaceWithinItsCondition()
	{
		Assert.True(Unlocks(0, 1));
		Assert.Equal(2, StaticConfig.Road[1].UnlockCondition);
		Assert.Equal(1, StaticConfig.Road[3].UnlockCondition);
		// Road 2's condition of 2 lets second place on road 1 unlock it, but not third. Road 4's
		// condition of 1 needs first place on road 3.
		Assert.True(Unlocks(0, 2));
		Assert.False(Unlocks(0, 3));
		Assert.True(Unlocks(2, 1));
		Assert.False(Unlocks(2, 2));
	}
}
