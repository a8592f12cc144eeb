// Stand-in for Unity's Android bridge and the phone behind it. The UnityPlayer class's "currentActivity" is the
// stand-in phone: every call is printed; billing (doPay) always answers unpaid, ads never fill.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>The version in the app's manifest, that the activity's versionName gives.</summary>
		public static string versionName = string.Empty;
		/// <summary>Every call made on the phone, as printed.</summary>
		public static List<string> calls = new List<string>();
		static string adListener;
		static AndroidJavaObject activity;
		protected string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T GetStatic<T>(string fieldName)
		{
			if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
			{
				if (activity == null) activity = new AndroidJavaObject("currentActivity");
				return (T)(object)activity;
			}
			if (fieldName == "versionName" && typeof(T) == typeof(string)) return (T)(object)versionName;
			return default(T);
		}

		public void SetStatic<T>(string fieldName, T value) { Print(fieldName + " = " + value); }

		public void Call(string methodName, params object[] args)
		{
			Print(methodName + "(" + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a))) + ")");
			switch (methodName)
			{
			case "doPay":
				// The billing stand-in is never paid: the order fails with an empty text.
				Answer("EventListener", "PurchaseFailedEvent", string.Empty);
				break;
			case "initAd":
				adListener = args.Length > 1 ? Convert.ToString(args[1]) : null;
				break;
			case "requestInterstital":
				Answer(adListener, "onInterstitialAdFailedToLoad", "no fill");
				break;
			}
		}

		static void Answer(string objectName, string message, string text)
		{
			Engine.Later(() =>
			{
				GameObject go = objectName == null ? null : GameObject.Find(objectName);
				if (go != null) go.SendMessage(message, text);
			});
		}

		void Print(string text)
		{
			calls.Add(text);
			Console.WriteLine("[phone] " + text);
		}

		internal static void Reset()
		{
			calls.Clear();
			adListener = null;
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
