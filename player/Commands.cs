// The player's input and output: runs typed commands against the running game and prints each screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Commands
{
	/// <summary>Game time that each input command lets run after it, so that its result shows.</summary>
	public const float settleSeconds = 0.5f;

	/// <summary>Real milliseconds each frame waits, so that work on other threads (the update check) lands.</summary>
	public static int frameSleep;

	public static void Run(float seconds)
	{
		int frames = Math.Max(1, (int)Math.Round(seconds / Engine.frameTime));
		for (int i = 0; i < frames && !Application.hasQuit; i++)
		{
			Engine.Frame();
			if (frameSleep > 0) System.Threading.Thread.Sleep(frameSleep);
		}
	}

	public static void Tap(Vector2 p)
	{
		GUI.QueueEvent(EventType.MouseDown, p);
		GUI.QueueEvent(EventType.MouseUp, p);
		Run(settleSeconds);
	}

	/// <summary>The centre of the first button drawn with that background (its name or the last part of its path).</summary>
	public static Vector2? Find(string name)
	{
		Vector2? found = null;
		foreach (Drawn d in GUI.drawn)
			if (!found.HasValue && d.kind == "button" && (d.text == name || ShortName(d.text) == name)) found = d.rect.center;
		return found;
	}

	public static void Drag(Vector2 from, Vector2 to)
	{
		GUI.QueueEvent(EventType.MouseDown, from);
		for (int i = 1; i <= 4; i++) GUI.QueueEvent(EventType.MouseDrag, Vector2.Lerp(from, to, i / 4f));
		GUI.QueueEvent(EventType.MouseUp, to);
		Run(settleSeconds);
	}

	/// <summary>Holds a finger at a screen point (origin top left, as taps) for some seconds.</summary>
	public static void Touch(Vector2 p, float seconds)
	{
		Input.SetTouch(new Vector2(p.x, Screen.height - p.y));
		Run(seconds);
		Input.SetTouch(null);
	}

	/// <summary>Runs one command line; returns an error text, or null.</summary>
	public static string Execute(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return null;
		try
		{
			switch (w[0])
			{
			case "wait": Run(F(w[1])); return null;
			case "tap":
				if (w.Length >= 3) { Tap(new Vector2(F(w[1]), F(w[2]))); return null; }
				Vector2? p = Find(w[1]);
				if (!p.HasValue) return "no button " + w[1] + " on this screen";
				Tap(p.Value);
				return null;
			case "drag": Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4]))); return null;
			case "key":
				if (w[1] != "escape") return "unknown key " + w[1];
				Input.PressKey(KeyCode.Escape);
				Run(settleSeconds);
				return null;
			case "touch": Touch(new Vector2(F(w[1]), F(w[2])), F(w[3])); return null;
			case "tilt": Input.acceleration = new Vector3(F(w[1]), 0f, 0f); Run(Engine.frameTime); return null;
			case "background":
			case "foreground":
				Engine.ApplicationPause(w[0] == "background");
				Run(settleSeconds);
				return null;
			case "offline": Application.internetReachability = NetworkReachability.NotReachable; return null;
			case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; return null;
			case "quit": Application.Quit(); return null;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			return "usage: " + w[0] + " needs numbers";
		}
		return "unknown command " + w[0];
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static string ShortName(string name)
	{
		int slash = name.LastIndexOf('/');
		return slash < 0 ? name : name.Substring(slash + 1);
	}

	/// <summary>Names of the active screens under Screen.</summary>
	public static List<string> ActivePages()
	{
		List<string> pages = new List<string>();
		GameObject screen = GameObject.Find("Screen");
		if (screen != null)
			foreach (string page in new[] { "GUIHomePage", "GUISelectMoto", "GUISelectRoad", "GUIMainPage", "GUIGameOver" })
			{
				Transform t = screen.transform.FindChild(page);
				if (t != null && t.gameObject.activeSelf) pages.Add(page);
			}
		return pages;
	}

	/// <summary>The last repaint as text: buttons with their centres, labels, pictures.</summary>
	public static string Describe()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat(CultureInfo.InvariantCulture, "== {0} t={1:0.0}s\n", string.Join(" ", ActivePages()), Time.time);
		List<string> buttons = new List<string>(), labels = new List<string>(), pictures = new List<string>();
		foreach (Drawn d in GUI.drawn)
		{
			if (d.kind == "button") buttons.Add(string.Format(CultureInfo.InvariantCulture, "{0}({1:0},{2:0})", ShortName(d.text), d.rect.center.x, d.rect.center.y));
			else if (d.kind == "label") { if (d.text.Length > 0) labels.Add("\"" + d.text.Replace("\n", " / ") + "\""); }
			else if (!pictures.Contains(ShortName(d.text))) pictures.Add(ShortName(d.text));
		}
		sb.Append("buttons: ").Append(string.Join(" ", buttons)).Append('\n');
		sb.Append("labels: ").Append(string.Join(" ", labels)).Append('\n');
		sb.Append("pictures: ").Append(string.Join(", ", pictures)).Append('\n');
		return sb.ToString();
	}
}
