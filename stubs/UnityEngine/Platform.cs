// Stand-in for Unity's platform side: Application, Screen, Debug, PlayerPrefs (saved to a file), Camera and audio.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Unknown }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>Every URL the game opened, in order.</summary>
		public static List<string> openedUrls = new List<string>();
		/// <summary>True once the game asked to quit.</summary>
		public static bool hasQuit;

		internal static void Reset()
		{
			openedUrls.Clear();
			hasQuit = false;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Console.WriteLine("[app] OpenURL " + url);
		}

		public static void Quit()
		{
			hasQuit = true;
			Console.WriteLine("[app] Quit");
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		/// <summary>Set false to keep the log quiet (the tests do).</summary>
		public static bool print = true;
		public static void Log(object message) { if (print) Console.WriteLine("[log] " + message); }
		public static void LogWarning(object message) { if (print) Console.WriteLine("[warning] " + message); }
		public static void LogError(object message) { if (print) Console.WriteLine("[error] " + message); }
	}

	public static class PlayerPrefs
	{
		/// <summary>The file the saved data lives in.</summary>
		public static string path = Environment.GetEnvironmentVariable("MOTOGP_PREFS")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".motogp.prefs");
		static Dictionary<string, string> data;

		static readonly object sync = new object();

		// The update check saves from a download thread: every access holds the lock.
		static Dictionary<string, string> Data
		{
			get
			{
				if (data == null)
				{
					data = new Dictionary<string, string>();
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) data[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
						}
				}
				return data;
			}
		}

		/// <summary>Forgets what is in memory: the next read loads the file again (a new start of the game).</summary>
		public static void Reload() { lock (sync) data = null; }

		public static bool HasKey(string key) { lock (sync) return Data.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			int i;
			return int.TryParse(GetString(key, null), out i) ? i : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue)
		{
			string v;
			lock (sync) return Data.TryGetValue(key, out v) ? v : defaultValue;
		}
		public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { lock (sync) Data[key] = value ?? string.Empty; }
		public static void DeleteAll() { lock (sync) Data.Clear(); }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			lock (sync)
			{
				foreach (KeyValuePair<string, string> kv in Data) sb.Append(kv.Key).Append('\t').Append(kv.Value.Replace("\n", "\\n")).Append('\n');
				File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
			}
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		/// <summary>A plain pinhole camera: screen pixels, origin bottom left, z the depth in front.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			float f = Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = Mathf.Abs(p.z) < 1e-4f ? 1e-4f : p.z;
			return new Vector3(Screen.width * 0.5f + f * p.x / z, Screen.height * 0.5f + f * p.y / z, p.z);
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public int priority = 128;
		/// <summary>True between Play and Stop (a looping or a started clip).</summary>
		public bool isPlaying;
		/// <summary>Names of every clip this source played, in order.</summary>
		public List<string> played = new List<string>();

		public void Play()
		{
			isPlaying = true;
			played.Add(clip == null ? "(none)" : clip.name);
		}
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot) { played.Add(oneShot == null ? "(none)" : oneShot.name); }
	}
}
