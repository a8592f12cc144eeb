/*
 * Draws two full-screen modal overlays with IMGUI: a text message with an optional OK button, and
 * a rate-the-app prompt. Static flags, set through Show and Hide or from outside, choose what is
 * shown, and OnGUI draws the message in preference to the rating prompt. Update handles the Escape
 * key and decides when the rating prompt appears, using times and play counts kept in GameDataSys.
 * Accepting the rating prompt opens the store page and grants extra items, once only.
 */
using UnityEngine;

public class GUIShowInfo : MonoBehaviour {

	private Texture2D rate_display;
	private static bool isShowInfo = false;
	private static bool isShowOKBtn = false;
	private static string info = string.Empty;

	public Texture2D bg;
	public Font font;
	private GUIStyle tipStyle;
	private Rect bgRect;
	private Rect btnOkRect;
	private Rect tipRect;


	public Texture2D bgRate;
	public GUIStyle btnOKStyle;
	public GUIStyle btnCancelRateStyle;
	public GUIStyle btnOkRateStyle;
	private Rect rate_displayRect;
	private Rect btnCancelRateRect;
	private Rect btnOkRateRect;

	public static bool determineShowRateUs = false; // 如果true：允许显示 (每次游戏开始的时候执行，如果在显示或许界面后，上两次游戏的间隔大于若干时间(24小时，并且游戏次数大于若干(5次)，按5的倍数递增) 则显示)
	public static bool isShowRateUs = false; // 是否显示评分界面
	public static bool isShowRateUsByHomeBtn = false; // 判断是否点击主界面菜单按钮

	void Start() {
		rate_display = Resources.Load(Config.texturesPath + "/RateUs/rating_bg3") as Texture2D;
		bgRect = new Rect(0, 0, Screen.width, Screen.height);
		tipRect = new Rect(370*GUIConfig.scalingX, 260*GUIConfig.scalingY, 590*GUIConfig.scalingX, 164*GUIConfig.scalingY);
		// The OK button is centred horizontally: its scaled width is subtracted from the screen
		// width and the remainder halved.
		btnOkRect = new Rect((Screen.width - btnOKStyle.normal.background.width*GUIConfig.scalingX) * 0.5f, 455*GUIConfig.scalingY, btnOKStyle.normal.background.width*GUIConfig.scalingX, btnOKStyle.normal.background.height*GUIConfig.scalingY);

		// 开发分辨率1280x720 横版  wp8 适配640x480
		rate_displayRect = new Rect((Screen.width - rate_display.width * GUIConfig.scalingX) / 2, 80 * GUIConfig.scalingY, rate_display.width * GUIConfig.scalingX, rate_display.height * GUIConfig.scalingY);
		btnCancelRateRect = new Rect(Screen.width*0.2f, Screen.height*0.75f, btnCancelRateStyle.normal.background.width*GUIConfig.scalingX, btnCancelRateStyle.normal.background.height*GUIConfig.scalingX);
		btnOkRateRect = new Rect(Screen.width*0.6f, Screen.height*0.75f, btnOkRateStyle.normal.background.width*GUIConfig.scalingX, btnOkRateStyle.normal.background.height*GUIConfig.scalingX);
		
		tipStyle = new GUIStyle();
		tipStyle.font = font;
		tipStyle.fontSize = (int)(38 * GUIConfig.scalingX);
		tipStyle.normal.textColor = Color.white;
		tipStyle.fontStyle = FontStyle.Italic;
		tipStyle.wordWrap = true;
	}
	
	public static void Show(string text, bool showOKBtn) {
		info = text;
		isShowInfo = true;
		isShowOKBtn = showOKBtn;

		// Blocks page return while a message is up; Hide restores it.
		Config.allowPageReturn = false;
	}
	
	public static void Hide() {
		isShowInfo = false;
		isShowOKBtn = false;

		isShowRateUs = false;

		Config.allowPageReturn = true;
	}

	void Update() {
		// Escape closes an overlay only when the OK button is showing; a message without it, or
		// the rating prompt alone, ignores Escape.
		if (Input.GetKeyDown(KeyCode.Escape) && (isShowInfo || isShowRateUs)) {
			if (isShowOKBtn) {
				Hide();
				GUIMainPage.GameContinue();
				return;
			}
		}
		

		if (isShowRateUsByHomeBtn) {	// 从开始界面点击菜单按钮进入菜单界面的逻辑
			
			// Opening from the home menu restarts the 24-hour wait by saving the current time as
			// the last showing.
			GameDataSys.SetString(GameDataKey.lastTimeShowRateUs.ToString(), System.DateTime.Now.ToString());
			GameDataSys.Flush();
			
			isShowRateUsByHomeBtn = false;
			isShowRateUs = true;
		}


		if (determineShowRateUs) {			// 开始菜单进入游戏的逻辑
			// The flag is cleared first, so the check runs once per request whatever its outcome.
			determineShowRateUs = false;

			System.DateTime currTime = System.DateTime.Now;
			string keyStr = GameDataKey.lastTimeShowRateUs.ToString();
			// With no saved time, the default DateTime.MinValue makes the span huge, so the first
			// check always passes the 24-hour test.
			System.TimeSpan space = currTime - System.DateTime.Parse(GameDataSys.GetString(keyStr, System.DateTime.MinValue.ToString()));
			if (space.TotalHours >= 24) {
				int nextPlayCount = GameDataSys.GetInt(GameDataKey.nextPlayCountShowRateUs.ToString(), 5);
				int currPlayCount = GameDataSys.GetInt(GameDataKey.playCount.ToString(), 0);
				if (currPlayCount >= nextPlayCount) {
					// Picks the first n of 4, 9, 14, ... that exceeds the play count and adds it,
					// so the gap grows with play: 5 plays give n = 9 and a next threshold of 14;
					// at 14 plays n = 19 gives 33.
					for (int n = 4; n < 100000; n+=5) {
						if (n > currPlayCount) {
							nextPlayCount = currPlayCount + n;
							break;
						}
					}
					GameDataSys.SetInt(GameDataKey.nextPlayCountShowRateUs.ToString(), nextPlayCount);
					GameDataSys.SetString(GameDataKey.lastTimeShowRateUs.ToString(), System.DateTime.Now.ToString());
					
					GameDataSys.Flush();

					isShowRateUs = true;
				}
			}

		}
	}

	void OnGUI() {
		if (isShowInfo) {
			// Both overlays use window id 1; the else-if keeps only one of them on screen.
			GUI.ModalWindow(1, bgRect, WindowFunction, string.Empty, GUIStyle.none);
		}else if(isShowRateUs)
		{
			GUI.ModalWindow(1, bgRect, WindowFunctionRate, string.Empty, GUIStyle.none);
		}
	}

	private void WindowFunction(int id) {
		GUI.DrawTexture(bgRect, bg);
		
		GUI.Label(tipRect, info, tipStyle);
		
		if (isShowOKBtn) {
			if (GUI.Button(btnOkRect, string.Empty, btnOKStyle)) {
				Hide();
				GUIMainPage.GameContinue();
			}
		}
	}

	private void WindowFunctionRate(int id) {
		GUI.DrawTexture(bgRect, bgRate);
		GUI.DrawTexture(rate_displayRect, rate_display);
		
		// Cancel only hides the prompt; the saved time and threshold stay as Update set them.
		if (GUI.Button(btnCancelRateRect, string.Empty, btnCancelRateStyle)) {
			isShowRateUs = false;
		}

		if (GUI.Button(btnOkRateRect, string.Empty, btnOkRateStyle)) {
			isShowRateUs = false;

			if (Application.internetReachability != NetworkReachability.NotReachable) {
				Application.OpenURL(Config.androidRateUrl);
				
				
				// The gift flag is saved together with the counts, so each item count grows by
				// Config.rateUsGiveCount only once, the first time the store page is opened.
				if (!GameDataSys.GetBool(GameDataKey.isHaveGiveRateUsGift.ToString(), false)) {
					// 如果 没有 领取过 评价赠送 导弹 氮气 无敌盾
					int tempCount = GameDataSys.GetInt(GameDataKey.missileCount.ToString(), 0);
					tempCount += Config.rateUsGiveCount;
					Config.missileCount = tempCount;
					GameDataSys.SetInt(GameDataKey.missileCount.ToString(), tempCount);
					
					tempCount = GameDataSys.GetInt(GameDataKey.nitrogenCount.ToString(), 0);
					tempCount += Config.rateUsGiveCount;
					Config.nitrogenCount = tempCount;
					GameDataSys.SetInt(GameDataKey.nitrogenCount.ToString(), tempCount);
					
					tempCount = GameDataSys.GetInt(GameDataKey.overshieldCount.ToString(), 0);
					tempCount += Config.rateUsGiveCount;
					Config.overshieldCount = tempCount;
					GameDataSys.SetInt(GameDataKey.overshieldCount.ToString(), tempCount);
					
					GameDataSys.SetBool(GameDataKey.isHaveGiveRateUsGift.ToString(), true);
					GameDataSys.Flush();
				}
			} else {
				// Without a network connection the message overlay takes over, with an OK button
				// to close it.
				Show(Language.notNetwork, true);
			}
		}
	}

}
