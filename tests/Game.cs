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
		RestoreStatics();
		Debug.print = false;
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "motogp-tests.prefs");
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
		if (statics == null)
		{
			statics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type t in typeof(Config).Assembly.GetTypes())
			{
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
		foreach (GameObject go in new[] { GameObject.Find(typeof(T).Name) })
			if (go != null) return go.GetComponent<T>();
		return null;
	}

	/// <summary>The game's music sources: the clips that are playing now.</summary>
	public static IEnumerable<string> Playing
	{
		get { return GameObject.Find("GameSounds").GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip == null ? "" : s.clip.name); }
	}
}
