// The update check against a server of the test's own on 127.0.0.1
// (reached as the web proxy), rate us, interstitial ads and the recommendation stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	/// <summary>
	/// The backslash-n in this XML attribute is two characters, not a line break; the dialog check
	/// later expects a real newline, so the game must turn it into one.
	/// </summary>
	const string newer = "<updates><android version=\"1.3.0\" link=\"market://details?id=new\" title=\"新版本\" desc=\"新赛道\\n修复\" title_en=\"New version\" desc_en=\"New road\\nFixes\" /></updates>";

	/// <summary>Answers every request with the given XML; the proxied request line carries the whole URL.</summary>
	sealed class UpdateServer : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, which the constructor reads back from
		/// LocalEndpoint.
		/// </summary>
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		public readonly List<string> requests = new List<string>();

		public UpdateServer(string xml)
		{
			listener.Start();
			// With the default proxy pointed here, the game's request reaches this listener
			// whatever host its URL names. Game.Start replaces the proxy only when it is not a
			// WebProxy, so this one stays in force.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
			// A background thread does not keep the test process alive while it blocks in
			// AcceptTcpClient.
			new Thread(() =>
			{
				try
				{
					while (true)
						using (TcpClient client = listener.AcceptTcpClient())
						using (NetworkStream stream = client.GetStream())
						{
							StreamReader reader = new StreamReader(stream);
							// Only the request line is kept. The loop then skips the headers up to
							// the blank line, and any request body is ignored.
							string line = reader.ReadLine();
							while (!string.IsNullOrEmpty(reader.ReadLine())) { }
							// The list is locked because this thread adds to it while the test
							// thread reads it.
							lock (requests) requests.Add(line);
							byte[] body = Encoding.UTF8.GetBytes(xml);
							// An exact Content-Length and Connection: close mark where the
							// response ends, and the using blocks then close the socket.
							byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
							stream.Write(head, 0, head.Length);
							stream.Write(body, 0, body.Length);
						}
				}
				catch (SocketException) { }
				catch (ObjectDisposedException) { }
			}) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Stopping the listener makes the blocked accept throw, and the catch blocks turn that
		/// into the end of the loop.
		/// </summary>
		public void Dispose() { listener.Stop(); }
	}

	// Runs frames until the check is answered (it downloads on another thread) or some real seconds pass.
	static void AwaitCheck(Func<bool> answered)
	{
		// The download runs on its own thread, apart from game frames, so the limit is 10 real
		// seconds and each frame sleeps 5 ms to give that thread time.
		Stopwatch clock = Stopwatch.StartNew();
		while (!answered() && clock.Elapsed.TotalSeconds < 10)
		{
			Engine.Frame();
			Thread.Sleep(5);
		}
		// This settle run lets the dialog that answers the check be drawn before the test reads
		// labels.
		Commands.Run(Commands.settleSeconds);
	}

	[Fact]
	public void ANewerVersionShowsTheUpdateDialogWhoseOkOpensTheLinkOnceADay()
	{
		// The server is made before Game.Start, so its proxy is in place when the check begins.
		using (UpdateServer server = new UpdateServer(newer))
		{
			Game.Start();
			AwaitCheck(() => CheckForUpdates.hasNewVersion);
			Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("lastShowUpdatesTime")));
			// Through a proxy the request line carries the full URL, so the exact text pins the
			// address the game asks for.
			Assert.Equal("GET http://updates.example/update/moto_gp_update.xml HTTP/1.1", server.requests.Single());
			Assert.Contains("New version", Game.Labels);
			Assert.Contains("New road\nFixes", Game.Labels);
			Game.Tap("updates_ok");
			Assert.Equal("market://details?id=new", Application.openedUrls.Last());
			Assert.DoesNotContain("updates_ok", Game.Buttons);

			// After a restart on the same day, one second of game time and 300 ms of real time
			// bring no second request: the check runs at most once a day.
			Game.Restart();
			Commands.Run(1f);
			Thread.Sleep(300);
			Assert.Single(server.requests);

			// Checked a year ago on the same day of the year: it is due again.
			PlayerPrefs.SetString("lastShowUpdatesTime", new DateTime(DateTime.Now.Year - 1, 1, 1).AddDays(DateTime.Now.DayOfYear - 1).ToString());
			PlayerPrefs.Save();
			Game.Restart();
			AwaitCheck(() => CheckForUpdates.hasNewVersion);
			Assert.Equal(2, server.requests.Count);
		}
	}

	[Fact]
	public void TheUpdateDialogIsInChineseOnAChinesePhoneAndItsCancelCloses()
	{
		using (UpdateServer server = new UpdateServer(newer))
		{
			// The language is set before Start and restored in finally, so later tests see English
			// even if Start throws.
			Application.systemLanguage = SystemLanguage.Chinese;
			try
			{
				Game.Start();
				AwaitCheck(() => CheckForUpdates.hasNewVersion);
			}
			finally { Application.systemLanguage = SystemLanguage.English; }
			Assert.Contains("新版本", Game.Labels);
			Game.Tap("updates_cancel");
			Assert.DoesNotContain("updates_ok", Game.Buttons);
			Assert.Empty(Application.openedUrls);
		}
	}

	[Fact]
	public void AFailedFetchIsLoggedAndShowsNothing()
	{
		// Disposing at once leaves the proxy on a port that no longer listens, so the fetch fails.
		new UpdateServer(newer).Dispose();
		Game.Start();
		Thread.Sleep(500);
		Commands.Run(1f);
		Assert.False(CheckForUpdates.hasNewVersion);
		// A failed fetch records no check time.
		Assert.Null(GameDataSys.GetString("lastShowUpdatesTime"));
		Assert.DoesNotContain("updates_ok", Game.Buttons);
		Game.Tap("btnGoStyle");
		Assert.Equal(new[] { "GUISelectMoto" }, Game.Pages);
	}

	static bool Newer(string xml)
	{
		CheckForUpdates.hasNewVersion = false;
		// CheckVersion is private and static, so it is called by reflection with raw XML and no
		// network. The flag is cleared first so each result comes from this call alone.
		typeof(CheckForUpdates).GetMethod("CheckVersion", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { xml });
		return CheckForUpdates.hasNewVersion;
	}

	[Fact]
	public void OnlyAVersionAboveTheAppsCountsAsNew()
	{
		Game.Start();
		Assert.True(Newer(newer));
		Assert.Equal("market://details?id=new", CheckForUpdates.link);
		Assert.True(Newer("<u><google_alipay version=\"1.10.0\" link=\"l\" title=\"t\" desc=\"d\" title_en=\"t\" desc_en=\"d\" /></u>"));
		Assert.False(Newer(newer.Replace("1.3.0", Config.appVersion)));
		Assert.False(Newer(newer.Replace("1.3.0", "1.1.9")));
		// Truncated XML, and a file with only an ios entry, both give false without an exception
		// reaching the test.
		Assert.False(Newer("<updates><android version="));
		Assert.False(Newer("<updates><ios version=\"9.0.0\" /></updates>"));
	}

	[Fact]
	public void RateUsGivesItsGiftOnceOpensTheRateUrlAndNeedsTheNetwork()
	{
		Game.Start();
		Game.Tap("homepage_btn_rating_normal");
		Game.Tap("btnCancelRateStyle");
		Assert.DoesNotContain("btnOkRateStyle", Game.Buttons);
		Assert.Empty(Application.openedUrls);

		Game.Tap("homepage_btn_rating_normal");
		Game.Do("offline");
		// Offline, the OK button shows the no-network text and grants no gift: the missile count
		// stays at 3.
		Game.Tap("btnOkRateStyle");
		Assert.Contains(Language.notNetwork, Game.Labels);
		Assert.Equal(3, PlayerPrefs.GetInt("missileCount"));
		Game.Tap("btnOKStyle");
		Game.Do("online");

		Game.Tap("homepage_btn_rating_normal");
		Game.Tap("btnOkRateStyle");
		// Single: the cancel and the offline attempts opened no URL.
		Assert.Equal(Config.androidRateUrl, Application.openedUrls.Single());
		foreach (string prop in new[] { "missileCount", "nitrogenCount", "overshieldCount" })
			Assert.Equal(3 + Config.rateUsGiveCount, PlayerPrefs.GetInt(prop));

		Game.Tap("homepage_btn_rating_normal");
		Assert.DoesNotContain("btnOkRateStyle", Game.Buttons);
		// Once the gift is given, the rating button opens the rate URL again with no dialog, so
		// the URL is now in the list twice.
		Assert.Equal(2, Application.openedUrls.Count(u => u == Config.androidRateUrl));
		// When isShowRateUs is forced on, the dialog comes back, but its OK adds no second gift.
		GUIShowInfo.isShowRateUs = true;
		Commands.Run(Engine.frameTime);
		Game.Tap("btnOkRateStyle");
		Assert.Equal(3 + Config.rateUsGiveCount, PlayerPrefs.GetInt("missileCount"));
	}

	// What the end of a race asks: is the rate-us prompt due?
	static bool PromptAfterARace(double hoursSinceLast, int playCount)
	{
		// The time is written with the current culture, which is how the test later reads it back
		// with DateTime.Parse.
		PlayerPrefs.SetString("lastTimeShowRateUs", DateTime.Now.AddHours(-hoursSinceLast).ToString());
		PlayerPrefs.SetInt("playCount", playCount);
		GUIShowInfo.isShowRateUs = false;
		// determineShowRateUs asks the game to decide on the next frame, which sets isShowRateUs
		// when the prompt is due.
		GUIShowInfo.determineShowRateUs = true;
		Commands.Run(Engine.frameTime);
		return GUIShowInfo.isShowRateUs;
	}

	[Fact]
	public void ThePromptComesAfterADayOnceThePlayCountReachesItsThresholdWhichMovesOn()
	{
		Game.Start();
		// The threshold starts at 5: 4 plays fails, 23 hours since the last prompt fails, and 25
		// hours with 5 plays passes. It then moves to 14, and after 14 it moves to 33.
		Assert.False(PromptAfterARace(25, 4));
		Assert.False(PromptAfterARace(23, 5));
		Assert.True(PromptAfterARace(25, 5));
		Assert.Equal(14, PlayerPrefs.GetInt("nextPlayCountShowRateUs"));
		Assert.True((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("lastTimeShowRateUs"))).TotalMinutes < 1);
		Assert.False(PromptAfterARace(25, 13));
		Assert.True(PromptAfterARace(25, 14));
		Assert.Equal(33, PlayerPrefs.GetInt("nextPlayCountShowRateUs"));
	}

	[Fact]
	public void AfterTheFifthRaceThePromptComesByItself()
	{
		Game.Start();
		// Starting at 4, one finished race brings playCount to the threshold of 5.
		PlayerPrefs.SetInt("playCount", 4);
		Driver.StartRace(0);
		Driver.ToTheStart();
		Driver.ToTheEnd();
		Commands.Run(1f);
		Assert.Equal(5, PlayerPrefs.GetInt("playCount"));
		Assert.Contains("btnOkRateStyle", Game.Buttons);
	}

	[Fact]
	public void AdsAreRequestedAnswerNoFillAndTheDelayedDisplayAfterTheRaceRunsThroughInvoke()
	{
		Game.Start();
		Assert.Contains("initAd(YOUR_ADMOB_PUBLISHER_ID, AdMob)", AndroidJavaObject.calls);
		AdMob.requestInterstital();
		Assert.Equal("requestInterstital()", AndroidJavaObject.calls.Last());
		Commands.Run(Engine.frameTime);
		// An adStatus of -1 one frame after the request means the answer is no fill, and no
		// interstitial is ready.
		Assert.Equal(-1, AdMob.adStatus);
		Assert.False(AdMob.isInterstitalReady());

		Driver.StartRace(0);
		Driver.ToTheStart();
		Driver.ToTheEnd();
		Assert.DoesNotContain("displayInterstital()", AndroidJavaObject.calls);
		// Display waits for game time after the game-over page: it is absent after 3 seconds and
		// present after 6.
		Commands.Run(3f);
		Assert.DoesNotContain("displayInterstital()", AndroidJavaObject.calls);
		Commands.Run(3f);
		Assert.Contains("displayInterstital()", AndroidJavaObject.calls);
		Assert.Equal(new[] { "GUIGameOver" }, Game.Pages);
	}

	[Fact]
	public void TryInTheQuitDialogOpensTheRecommendation()
	{
		Game.Start();
		Game.Do("key escape");
		Game.Tap("button_try");
		Assert.Equal("market://search?q=pub:Example", Application.openedUrls.Single());
		Assert.Contains("button_exit", Game.Buttons);
	}
}
