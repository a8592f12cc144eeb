// Starts each test from a fresh scene built as the player builds it, with empty PlayerPrefs and the game's
// statics as at their first load; drives it through the player's commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	static List<KeyValuePair<FieldInfo, object>> statics;

	/// <summary>A new install: empty saved data, then the player's start.</summary>
	public static void Start()
	{
		// The first call in the process takes the snapshot, so it must come before any game code
		// changes a static.
		RestoreStatics();
		// The same random draws each test, whatever ran before it: a race is then the same each run.
		UnityEngine.Random.InitState(1);
		Debug.print = false;
		// The update check never leaves this machine: without a test's own server, it meets a closed port.
		if (!(System.Net.WebRequest.DefaultWebProxy is System.Net.WebProxy)) System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:9");
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "motogp-tests.prefs");
		// File.Delete does nothing when the file is missing.
		File.Delete(PlayerPrefs.path);
		Restart();
	}

	/// <summary>The player started again on the same saved data.</summary>
	public static void Restart()
	{
		RestoreStatics();
		SceneBuilder.Build();
		Commands.Run(Commands.settleSeconds);
	}

	static void RestoreStatics()
	{
		// First call: records each static's initial value; later calls write copies of those
		// values back.
		if (statics == null)
		{
			statics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type t in typeof(Config).Assembly.GetTypes())
			{
				// Statics of open generic types cannot be read.
				if (t.ContainsGenericParameters) continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
			}
			return;
		}
		foreach (KeyValuePair<FieldInfo, object> s in statics) s.Key.SetValue(null, Copy(s.Value));
	}

	static object Copy(object v)
	{
		// Arrays and collections are copied one level deep, so a test filling them leaves the
		// snapshot as it was; their elements stay shared.
		if (v is Array) return ((Array)v).Clone();
		if (v is ICollection) return Activator.CreateInstance(v.GetType(), v);
		return v;
	}

	public static void Do(string command)
	{
		string error = Commands.Execute(command);
		Assert.True(error == null, error);
	}

	public static void Tap(string button) { Do("tap " + button); }

	public static IEnumerable<string> Buttons { get { return GUI.drawn.Where(d => d.kind == "button").Select(d => Commands.ShortName(d.text)); } }
	public static IEnumerable<string> Labels { get { return GUI.drawn.Where(d => d.kind == "label").Select(d => d.text); } }
	public static List<string> Pages { get { return Commands.ActivePages(); } }

	public static T Script<T>() where T : Component
	{
		// The script is found on the object named after its type; null when there is none.
		foreach (GameObject go in new[] { GameObject.Find(typeof(T).Name) })
			if (go != null) return go.GetComponent<T>();
		return null;
	}

	/// <summary>The game's music sources: the clips that are playing now.</summary>
	public static IEnumerable<string> Playing
	{
		// A source with no clip reads as an empty name.
		get { return GameObject.Find("GameSounds").GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip == null ? "" : s.clip.name); }
	}
}

/// <summary>Drives the player's moto in a race as a person would: tilting the phone toward the road ahead.</summary>
public static class Driver
{
	public static Transform Moto { get { return GameDeployment.playerMoto.transform; } }

	/// <summary>Steers for some seconds of game time; stops early when the until test holds.</summary>
	public static void Drive(float seconds, System.Func<bool> until = null)
	{
		int frames = (int)(seconds / Engine.frameTime);
		for (int i = 0; i < frames && (until == null || !until()); i++)
		{
			// Acceleration is set only while a player moto exists; otherwise the last value stays.
			if (GameDeployment.playerMoto != null) Input.acceleration = new Vector3(Tilt(), 0f, 0f);
			Engine.Frame();
		}
	}

	/// <summary>Where to head for instead of the road ahead, if anywhere.</summary>
	public static System.Func<Vector3?> target;

	static float Tilt()
	{
		Vector3? goal = target == null ? null : target();
		if (goal.HasValue)
		{
			Vector3 to = goal.Value - Moto.position;
			// Heading error in degrees over 20, capped at half a tilt: 6 degrees off gives 0.3, 10
			// or more gives 0.5.
			return Mathf.Clamp(Mathf.DeltaAngle(Moto.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg) / 20f, -0.5f, 0.5f);
		}
		RoadAttribute road = StaticConfig.Road[Config.selectedRoad];
		Vector3 centre = road.SmallMapPosition;
		centre.y = 0f;
		float radius = Vector3.Distance(road.HeadmostMotoPosition, centre);
		Vector3 p = Moto.position - centre;
		// Aims 15 units further along the circle: with radius 150 that is 0.1 radians ahead.
		float a = Mathf.Atan2(p.z, p.x) + 15f / radius;
		Vector3 ahead = centre + new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a)) * radius - Moto.position;
		float error = Mathf.DeltaAngle(Moto.eulerAngles.y, Mathf.Atan2(ahead.x, ahead.z) * Mathf.Rad2Deg);
		return Mathf.Clamp(error / 20f, -0.5f, 0.5f);
	}

	/// <summary>Taps a button of the race screen while steering on.</summary>
	public static void Press(string button)
	{
		Vector2? p = Commands.Find(button);
		Assert.True(p.HasValue, "no button " + button);
		GUI.QueueEvent(EventType.MouseDown, p.Value);
		GUI.QueueEvent(EventType.MouseUp, p.Value);
		Drive(0.1f);
	}

	public static void ToTheStart() { Drive(10f, () => MotoAI.GameStarted); }
	public static void ToTheEnd() { Drive(150f, () => Game.Pages.Contains("GUIGameOver")); }

	/// <summary>From a new start: gravity mode on, first moto, the road by its index, then the start lights.</summary>
	public static void StartRace(int road)
	{
		target = null;
		PlayerPrefs.SetInt("isGravityMode", 1);
		PlayerPrefs.SetInt("selectedRoad", road);
		// Unlocks roads 0 to road: road 2 gives 7.
		PlayerPrefs.SetInt("roadLockStatus", (1 << (road + 1)) - 1);
		PlayerPrefs.Save();
		Game.Restart();
		Game.Tap("btnGoStyle");
		Game.Tap("car_btn_choose_normal");
		Game.Tap("car_btn_choose_normal");
		Assert.Equal(new[] { "GUIMainPage" }, Game.Pages);
	}
}
