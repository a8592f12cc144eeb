/*
 * Checks at most once per calendar day, on a background thread, whether a remote XML file lists a
 * newer app version. Start uses the saved last-check time to decide whether to run. GetVersion
 * downloads the file asynchronously. The completion handler records the check time and trims the
 * text. CheckVersion parses it, fills the public static fields and sets hasNewVersion last.
 */
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using UnityEngine;

public class CheckForUpdates : MonoBehaviour {
	
	public static string title = string.Empty;
	public static string link = string.Empty;
	public static string desc = string.Empty;
	
	public static string version = string.Empty;

	public static bool hasNewVersion = false;

	private static string uriString = string.Empty;

	private static string nodePathName = "google_alipay";

	void Start () {
		Config.lastShowUpdatesTime = GameDataSys.GetString(GameDataKey.lastShowUpdatesTime.ToString(), string.Empty);

		// An empty saved time, or one from an earlier date, lets the check run; a time already
		// saved today skips it.
		if (string.IsNullOrEmpty(Config.lastShowUpdatesTime) || System.DateTime.Now.Date != System.DateTime.Parse(Config.lastShowUpdatesTime).Date) {
			if (Debug.isDebugBuild) {
				uriString = "http://192.168.1.109/testxml/moto_gp_update.xml";
			} else {
				uriString = "http://updates.example/update/moto_gp_update.xml";
			}

			Thread backgroundThread = new Thread(new ThreadStart(GetVersion));
			backgroundThread.Start();
		}
	}

	private static void GetVersion() {
		WebClient wc = new WebClient(); 
		wc.Encoding = Encoding.UTF8;
		wc.DownloadStringCompleted += wc_DownloadStringCompleted;
		wc.DownloadStringAsync(new System.Uri(uriString));
	}
	
	private static void wc_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e) {
		// On failure the check time is not saved, so the next Start tries again the same day.
		if (e.Error != null) {
			Debug.Log("GetVersion Failed: " + e.Error.Message);
            return;
		}

        GameDataSys.SetString(GameDataKey.lastShowUpdatesTime.ToString(), System.DateTime.Now.ToString());
        GameDataSys.Flush();

		if (e.Result.Length > 0) {
			string xmlText = e.Result;
			// Drops one leading character whose code is 0xEF or above, or NUL, such as a
			// byte-order mark, so the parser sees the XML from its first real character.
			if (xmlText[0] >= 0xEF || xmlText[0] == 0) {
				xmlText = xmlText.Substring(1);
			}
			CheckVersion(xmlText);
		}
	}
	
	private static void CheckVersion(string xmlText) {
		try {
			XDocument xmlObject = XDocument.Parse(xmlText);
			
			XElement elmUpdate = xmlObject.Root.Element(nodePathName); // google_alipay  google_paypal
			if (elmUpdate == null)
            {
                elmUpdate = xmlObject.Root.Element("android");
				if (elmUpdate == null) {
					return;
				}
			}
			version = elmUpdate.Attribute("version").Value; 
			System.Version serverVersion = new System.Version(version);
			System.Version localVersion = new System.Version(Config.appVersion);
			// System.Version compares component by component as numbers, so a server 1.2.10 counts
			// as newer than a local 1.2.9.
			if(serverVersion > localVersion) {
				Debug.Log("New version: " + version);
				link = elmUpdate.Attribute("link").Value;
				if (Config.isChineseLanguage) {
					title = elmUpdate.Attribute("title").Value;
					desc = elmUpdate.Attribute("desc").Value.Replace("\\n", "\n");
				}else {
					title = elmUpdate.Attribute("title_en").Value;
					desc = elmUpdate.Attribute("desc_en").Value.Replace("\\n", "\n");
				}
				hasNewVersion = true;
			}
		} catch (System.Exception excep) {
			// A missing attribute or a malformed version string ends up here; version may already
			// hold the server value while hasNewVersion stays false.
			Debug.Log("CheckVersion Failed: " + excep.Message);
		}
	}
}
