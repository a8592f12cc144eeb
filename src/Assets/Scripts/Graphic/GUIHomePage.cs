/*
 * Draws the game's home screen with Unity's immediate-mode GUI and routes the player to one of
 * three modal overlays: an update notice, a settings page or a quit confirmation. Awake loads
 * configuration and reads the Android app version. It then loads textures, builds styles and
 * rectangles scaled by the GUIConfig factors, seeds item counts on first play, and registers for
 * recommendation images. Each frame, Update turns Escape presses and update checks into the
 * showUpdates, showSettingsPage and showQuitBox flags and advances the GO button's pulse, and
 * OnGUI reads those flags and the pulse scale to decide what to draw. Quitting is split across
 * both: the quit window only sets doQuit, and the next Update calls Application.Quit.
 */
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// 游戏主界面，包含了游戏选项菜单等
/// </summary>
public class GUIHomePage : MonoBehaviour
{
	#region 界面资源配置
	// start和setting界面的渲染纹理
	public  Texture  homepage_bg;
	/// <summary>
	/// Drawn behind the GO button; its size defines both the GO rectangle and the pivot the pulse
	/// scales around.
	/// </summary>
	public  Texture  btnGoBG;
	public  Texture  updates_bg;
	/// <summary>
	/// Full-screen background of the settings window.
	/// </summary>
	public  Texture  car_bg_jiesuo;

	// 主界面GO按钮风格样式
	public  GUIStyle btnGoStyle;

	// 更新界面YES、NO按钮的风格样式
	public  GUIStyle updates_ok;
	/// <summary>
	/// Awake sizes the update buttons from normal.background, so each of these styles needs a
	/// normal background texture assigned.
	/// </summary>
	public  GUIStyle updates_cancel;

	// 主页面上的设置、声音开关按钮的风格样式
	public  GUIStyle homepage_btn_setting;
	/// <summary>
	/// Both sound styles share one rectangle, sized from the "on" texture.
	/// </summary>
	public  GUIStyle homepage_btn_sound_on;
	public  GUIStyle homepage_btn_sound_off;

	// 设置页面上的游戏控制方式、声音设置按钮的风格样式
	public  GUIStyle setting_btn_gravity_normal;
	/// <summary>
	/// The settings page swaps each pair by Config.isGravityMode, so the selected mode and the
	/// other one show different textures.
	/// </summary>
	public  GUIStyle setting_btn_gravity;
	public  GUIStyle setting_btn_manual_normal;
	public  GUIStyle setting_btn_manual;

	// Start页面上的Setting页面的Close按钮样式
	public  GUIStyle car_btn_close_normal;

	// UI字体
	public  Font     font;
	#endregion

	/// <summary>
	/// 推荐展示区图片(中心位置)
	/// </summary>
	public Texture2D recommendCorner;
	/// <summary>
	/// 推荐展示区图片(卡牌退出界面)
	/// </summary>
	public Texture2D recommendQuit;

	#region 界面资源配置背后的代码资源逻辑
	
	// 界面对象
	// 主界面logo
	private	Texture  homepage_logo;
	
	// 确认退出界面，背景图片
	private	Texture  bg_quit;

	#region 界面布局
	/// <summary>
	/// 矩形区域，主界面背景图片矩形区域配置
	/// </summary>
	private	Rect homepage_bgRect;

	/// <summary>
	/// 矩形区域，主界面logo矩形区域配置
	/// </summary>
	private	Rect homepage_logoRect;

	/// <summary>
	/// 矩形区域，主界面设置按钮矩形区域配置
	/// </summary>
	private	Rect homepage_btn_settingRect;

	/// <summary>
	/// 矩形区域，主界面开关性按钮矩形区域配置
	/// </summary>
	private	Rect homepage_btn_soundRect;

	/// <summary>
	/// 矩形区域，设置页面，汽车控制按钮矩形区域配置
	/// </summary>
	private	Rect setting_btn_gravityRect;

	/// <summary>
	/// 矩形区域，设置页面，手动控制按钮矩形区域配置
	/// </summary>
	private	Rect setting_btn_manualRect;

	/// <summary>
	/// 矩形区域，设置页面，游戏模式设置文字
	/// </summary>
	private	Rect setting_control_textRect;

	/// <summary>
	/// 矩形区域，设置页面，声音设置文字
	/// </summary>
	private	Rect setting_sounds_textRect;

	/// <summary>
	/// 设置页面，设置文字
	/// </summary>
	private	Rect setting_titleRect;

	/// <summary>
	/// 设置页面，Close按钮
	/// </summary>
	private	Rect car_btn_close_normalRect;
	/// <summary>
	/// 矩形区域，按钮图片
	/// </summary>
	private Rect btnGoRect;

	/// <summary>
	/// 矩形区域，按钮的背景图片
	/// </summary>
	private Rect btnGoBGRect;
	
	/// <summary>
	/// 矩形区域，退出界面，背景界面区域
	/// </summary>
	private Rect exit_bgRect;
	/// <summary>
	/// 矩形区域，退出界面，背景界面Window本地坐标区域
	/// </summary>
	private Rect exit_bgClientRect;

	/// <summary>
	/// 矩形区域，退出界面，退出游戏按钮区域
	/// </summary>
	private Rect exit_btn_exitRect;

	/// <summary>
	/// 矩形区域，退出界面，到应用商店下载游戏按钮区域
	/// </summary>
	private	Rect exit_btn_tryRect;

	/// <summary>
	/// 矩形区域，退出界面，取消按钮区域
	/// </summary>
	private	Rect exit_btn_cancelRect;

	/// <summary>
	/// 版本号
	/// </summary>
	private	Rect versionRect;
	
	/// <summary>
	/// 退出游戏时是否确认退出对话框
	/// </summary>
	private	bool showQuitBox = false;

	/// <summary>
	/// 退出游戏按钮GUI样式
	/// </summary>
    private GUIStyle exit_button_exit = new GUIStyle();

	/// <summary>
	/// 转到应用商店去下载游戏按钮GUI样式
	/// </summary>
    private GUIStyle exit_button_try = new GUIStyle();

	/// <summary>
	/// 取消退出游戏按钮GUI样式
	/// </summary>
    private GUIStyle exit_btn_cancel = new GUIStyle();

	/// <summary>
	/// The rate-us style is filled from Resources in Awake rather than set in the inspector.
	/// </summary>
	private Rect btnRateUsRect;
	private GUIStyle btnRateUsStyle = new GUIStyle();
	
	/// <summary>
	/// doQuit is set by the quit window and consumed in the next Update; isQuiting then makes
	/// Update return at once.
	/// </summary>
	private bool doQuit = false;
	private bool isQuiting = false;
	private bool showSettingsPage = false;
	private bool showUpdates = false;
	/// <summary>
	/// Ensures the update notice is raised at most once for this component instance.
	/// </summary>
	private bool hasShowedUpdates = false;

	/// <summary>
	/// 设置界面标题样式
	/// </summary>
	private GUIStyle settingsTitleStyle = new GUIStyle();
	/// <summary>
	/// 设置界面正文样式
	/// </summary>
	private GUIStyle settingsBodyStyle = new GUIStyle();
	/// <summary>
	/// 升级界面正文样式
	/// </summary>
	private GUIStyle updatesBodyStyle = new GUIStyle();
	/// <summary>
	/// 界面的版本号的样式
	/// </summary>
	private GUIStyle versionStyle = new GUIStyle();

	/// <summary>
	/// 升级界面标题样式
	/// </summary>
	private	GUIStyle updatesTitleStyle = new GUIStyle();

	private Rect updatesTitleRect;
	private Rect updatesDescRect;
	private Rect updatesOKRect;
	private Rect updatesCancelRect;
		
	/// <summary>
	/// Centre of the GO background rectangle; the GO button is scaled around it.
	/// </summary>
	private Vector2 pivotPoint;
	/// <summary>
	/// Pulse scale, kept between 1 and 1.2; Offset is the signed change per second.
	/// </summary>
	private float scaleOffset = 1f;
	private float Offset = 1;
	/// <summary>
	/// count counts returns to scale 1; pauseTime holds the Time.time at which a pause began, and 0
	/// means no pause.
	/// </summary>
	private int count=0;
	private float pauseTime=0.0f;

	// 推荐区域矩形
	private Rect rectImageCorner = new Rect(0,0,0,0);
	/// <summary>
	/// A width of 0 marks a rectangle not sized yet; it is filled on first draw, once the
	/// recommendation texture is known.
	/// </summary>
	private Rect rectImageRecommend = new Rect(0,0,0,0);

	#endregion
	#endregion
	
	/// <summary>
	/// The config calls come first because everything below reads Config and GUIConfig values.
	/// </summary>
	private void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// Strings are switched to English only when Config says the language is not Chinese.
		if(!Config.isChineseLanguage)
		{
			Language.SwitchToEnglish();
		}
	
		StaticConfig.ReadConfig();
		
		GUIConfig.GetGUIConfig();

		Config.LoadConfig();

		#region Load Android App's Version Info
		
		try
		{
	        try
			{
				// Reads values from the current Android activity through the Unity player class;
				// any failure in these Java calls is logged and leaves Config.appVersion
				// unchanged.
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
		       	AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
		       	string appVersion = jo.GetStatic<string>("versionName");
		       	// IsMatch is unanchored, so "1.2.3" and "v1.2.3-beta" are accepted, while "1.2" is
		       	// logged as an unknown version.
		       	if(!string.IsNullOrEmpty(appVersion) && Regex.IsMatch(appVersion, @"\d+\.\d+\.\d+")) {
		       		Config.appVersion = appVersion;
		       	}
		       	else{
		       		Debug.LogError("Unknown app version");
		       	}
			    // Debug builds also set a static debug flag on the activity.
			    if(Debug.isDebugBuild) {
		       		jo.SetStatic("isDebug", true);
		       	}
			}
			catch(System.Exception ex)
			{
				Debug.LogError(ex.Message);
			}
		}
		catch(System.Exception ex)
		{
			Debug.Log(ex.ToString());
		}

        #endregion
		
            //初始化GUI资源配置文件

            homepage_logo = Resources.Load(Config.texturesPath + "/homepage/homepage_logo") as Texture2D;
            bg_quit = Resources.Load(Config.texturesPath + "/exit/bg_quit") as Texture2D;
            
            // Exit button styles switch texture when pressed, through their active state.
            this.exit_btn_cancel.normal.background = Resources.Load(Config.texturesPath + "/exit/button_cancel") as Texture2D;
            this.exit_btn_cancel.active.background = Resources.Load(Config.texturesPath + "/exit/button_cancel_on") as Texture2D;
            this.exit_button_exit.normal.background = Resources.Load(Config.texturesPath + "/exit/button_exit") as Texture2D;
            this.exit_button_exit.active.background = Resources.Load(Config.texturesPath + "/exit/button_exit_on") as Texture2D;
            this.exit_button_try.normal.background = Resources.Load(Config.texturesPath + "/exit/button_try") as Texture2D;
            this.exit_button_try.active.background = Resources.Load(Config.texturesPath + "/exit/button_try_on") as Texture2D;

			this.btnRateUsStyle.normal.background = Resources.Load(Config.texturesPath + "/homepage/homepage_btn_rating_normal") as Texture2D;
			this.btnRateUsStyle.active.background = Resources.Load(Config.texturesPath + "/homepage/homepage_btn_rating_selected") as Texture2D;

			this.settingsTitleStyle.font = font;
			// Font sizes scale with the horizontal factor and are truncated; for example, with
			// scalingX 0.5 the title's 46 becomes 23.
			this.settingsTitleStyle.fontSize = (int)(46 * GUIConfig.scalingX);
			this.settingsTitleStyle.normal.textColor = Color.white;
			this.settingsTitleStyle.fontStyle = FontStyle.Italic;
			this.settingsTitleStyle.alignment = TextAnchor.MiddleCenter;

			this.settingsBodyStyle.font = font;
			this.settingsBodyStyle.fontSize = (int)(35 * GUIConfig.scalingX);
			this.settingsBodyStyle.normal.textColor = Color.white;
			this.settingsBodyStyle.fontStyle = FontStyle.Italic;
			this.settingsBodyStyle.alignment = TextAnchor.MiddleRight;

			this.updatesBodyStyle.font = font;
			this.updatesBodyStyle.fontSize = (int)(35 * GUIConfig.scalingX);
			this.updatesBodyStyle.normal.textColor = Color.white;

			this.versionStyle.font = font;
			// The version text scales with the vertical factor instead.
			this.versionStyle.fontSize = (int)(28 * GUIConfig.scalingY);
			this.versionStyle.normal.textColor = Color.white;
			this.versionStyle.alignment = TextAnchor.LowerRight;

			this.updatesTitleStyle.font = font;
			this.updatesTitleStyle.fontSize = (int)(46 * GUIConfig.scalingX);
			this.updatesTitleStyle.normal.textColor = Color.white;
			this.updatesTitleStyle.alignment = TextAnchor.MiddleCenter;


            #region 输入矩形区域坐标
            //初始化GUI界面的矩形区域
            this.homepage_bgRect = new Rect( 0*GUIConfig.scalingX, 0*GUIConfig.scalingY, Screen.width, Screen.height);
       
          	this.homepage_logoRect = new Rect(0*GUIConfig.scalingX, 10f*GUIConfig.scalingY, homepage_logo.width*GUIConfig.scalingX, homepage_logo.height*GUIConfig.scalingY);

            // Button width and height are both scaled by scalingY to keep the texture's aspect; a
            // 100x50 texture at scalingY 0.8 becomes 80x40.
            this.homepage_btn_settingRect = new Rect( 20*GUIConfig.scalingX, 698*GUIConfig.scalingY, homepage_btn_setting.normal.background.width*GUIConfig.scalingY, homepage_btn_setting.normal.background.height*GUIConfig.scalingY);

            this.setting_btn_gravityRect = new Rect( Screen.width*0.45f, 270*GUIConfig.scalingY, this.setting_btn_gravity_normal.normal.background.width*GUIConfig.scalingY, this.setting_btn_gravity_normal.normal.background.height*GUIConfig.scalingY);

            // Starts at 48% of the width plus the gravity button's width, leaving a 3%-of-width
            // gap after the gravity button, which starts at 45%.
            this.setting_btn_manualRect = new Rect( 
					Screen.width*0.48f + this.setting_btn_gravityRect.width, 
					270*GUIConfig.scalingY, 
					this.setting_btn_manual_normal.normal.background.width*GUIConfig.scalingY, 
					this.setting_btn_manual_normal.normal.background.height*GUIConfig.scalingY);

            this.homepage_btn_soundRect = new Rect(Screen.width*0.45f, 420*GUIConfig.scalingY, this.homepage_btn_sound_on.normal.background.width*GUIConfig.scalingY, this.homepage_btn_sound_on.normal.background.height*GUIConfig.scalingY);

			// Label strip from 20% of the width to 2% short of the button; on a 1280-wide screen:
			// x 256, button at 576, width 576 − 281.6 = 294.4, right-aligned so the text ends next
			// to the button.
			this.setting_control_textRect = new Rect(
					Screen.width*0.2f, 
					this.setting_btn_gravityRect.yMin, 
					this.setting_btn_gravityRect.xMin - Screen.width*0.22f, 
					this.setting_btn_gravityRect.height);

			this.setting_sounds_textRect = new Rect(
				Screen.width*0.2f, 
				this.homepage_btn_soundRect.yMin, 
				this.homepage_btn_soundRect.xMin - Screen.width*0.22f, 
				this.homepage_btn_soundRect.height);

			this.setting_titleRect = new Rect(520f*GUIConfig.scalingX, 129f*GUIConfig.scalingY, 250f*GUIConfig.scalingX, 60*GUIConfig.scalingY);

            this.car_btn_close_normalRect = new Rect(890*GUIConfig.scalingX, 116*GUIConfig.scalingY, this.car_btn_close_normal.normal.background.width * GUIConfig.scalingX, this.car_btn_close_normal.normal.background.height * GUIConfig.scalingY);

			this.btnRateUsRect = new Rect(200*GUIConfig.scalingX, 698*GUIConfig.scalingY, this.btnRateUsStyle.normal.background.width * GUIConfig.scalingY, this.btnRateUsStyle.normal.background.height * GUIConfig.scalingY);

			// Sits at 80% of the width; its top is 1.5 heights above the bottom, so its lower edge
			// is half a height above the screen edge. Both sizes use scalingX.
			this.btnGoBGRect = new Rect( 
				Screen.width*0.8f, 
				Screen.height - this.btnGoBG.height*GUIConfig.scalingX*1.5f, 
				this.btnGoBG.width*GUIConfig.scalingX, 
				this.btnGoBG.height*GUIConfig.scalingX);
			
			// The GO button shares the background's rectangle, so the pulse grows out over the
			// background.
			this.btnGoRect = this.btnGoBGRect;

			this.pivotPoint = new Vector2(
				(this.btnGoBGRect.xMin + this.btnGoBGRect.width / 2),
				(this.btnGoBGRect.yMin + this.btnGoBGRect.height / 2));

			this.exit_bgRect = new Rect(0*GUIConfig.scalingX, 0*GUIConfig.scalingY, Screen.width, Screen.height);
			// Inside GUI.ModalWindow, coordinates are relative to the window, so the background is
			// drawn from 0,0.
			this.exit_bgClientRect = new Rect(0,0, this.exit_bgRect.width, this.exit_bgRect.height);

			// Exit is centred horizontally; try sits 18% of the width to its left and cancel 18%
			// to its right, all on one row.
			this.exit_btn_exitRect = new Rect(
				(Screen.width - this.exit_button_exit.normal.background.width  * GUIConfig.scalingY)/2f,
				665*GUIConfig.scalingY,
				this.exit_button_exit.normal.background.width  * GUIConfig.scalingY,
				this.exit_button_exit.normal.background.height * GUIConfig.scalingY);

			this.exit_btn_tryRect = new Rect(
				exit_btn_exitRect.x - Screen.width*0.18f,
				665*GUIConfig.scalingY,
				this.exit_button_try.normal.background.width  * GUIConfig.scalingY,
				this.exit_button_try.normal.background.height * GUIConfig.scalingY);

			this.exit_btn_cancelRect = new Rect(
				exit_btn_exitRect.x + Screen.width*0.18f,
				665*GUIConfig.scalingY,
				this.exit_btn_cancel.normal.background.width  * GUIConfig.scalingY,
				this.exit_btn_cancel.normal.background.height * GUIConfig.scalingY);

			// Width is left at 0 here and derived from the texture's aspect in WindowFunctionQuit.
			rectImageRecommend = new Rect(
				400*GUIConfig.scalingY,
				350*GUIConfig.scalingY, 
				0,
				290*GUIConfig.scalingY);

			// Fixed pixel size, not scaled; debug builds move it further left to make room for a
			// longer label.
			this.versionRect = new Rect (
				Screen.width-100,
				Screen.height-30-3,
				95,
				30);

			if(Debug.isDebugBuild) {
				this.versionRect = new Rect (
					Screen.width-230,
					Screen.height-30-5,
					95,
					30);
			}

			// Title and description are inset by scaled margins on both sides, so their widths
			// shrink as the margins grow.
			this.updatesTitleRect = new Rect(
				300*GUIConfig.scalingX,
				90*GUIConfig.scalingY,
				Screen.width - 600*GUIConfig.scalingX,
				80*GUIConfig.scalingY);

			this.updatesDescRect = new Rect(
				320*GUIConfig.scalingX,
				200*GUIConfig.scalingY,
				Screen.width - 640*GUIConfig.scalingX,
				360*GUIConfig.scalingY);

			// Cancel's left edge is at 25% of the width and OK's right edge at 75%, both at 72% of
			// the height.
			this.updatesCancelRect = new Rect(
				Screen.width * 0.25f,
				Screen.height * 0.72f,
				this.updates_cancel.normal.background.width * GUIConfig.scalingX,
				this.updates_cancel.normal.background.height * GUIConfig.scalingX);

			this.updatesOKRect = new Rect(
				Screen.width * 0.75f - this.updates_ok.normal.background.width * GUIConfig.scalingX,
				Screen.height * 0.72f,
				this.updates_ok.normal.background.width * GUIConfig.scalingX,
				this.updates_ok.normal.background.height * GUIConfig.scalingX);

			#endregion
			
			#region 游戏数据的资源初始化

			// The flag defaults to true, so a missing key counts as a first run; it is cleared
			// right away.
			if(GameDataSys.GetBool(GameDataKey.isFirstPlay.ToString(), true))
			{
				//是第一次玩游戏，将需要存储到GameData中的值写入为了默认值
				GameDataSys.SetBool(GameDataKey.isFirstPlay.ToString(), false);
                GameDataSys.SetString(GameDataKey.configVersion.ToString(), Config.appVersion);

				int missileCount = GameDataSys.GetInt(GameDataKey.missileCount.ToString(), 0);
				// Each item count is set to 3 only when all three stored counts are below 5; if
				// any is already 5 or more, none is changed.
				if (missileCount < 5)
				{
					int nitrogenCount   = GameDataSys.GetInt(GameDataKey.nitrogenCount.ToString(), 0);
					int overshieldCount = GameDataSys.GetInt(GameDataKey.overshieldCount.ToString(), 0);
					if (nitrogenCount < 5 && overshieldCount < 5)
					{
						missileCount    = 3;
						overshieldCount = 3;
						nitrogenCount   = 3;

						GameDataSys.SetInt(GameDataKey.missileCount.ToString(), missileCount);
						GameDataSys.SetInt(GameDataKey.overshieldCount.ToString(), overshieldCount);
						GameDataSys.SetInt(GameDataKey.nitrogenCount.ToString(), nitrogenCount);
						GameDataSys.Flush();
					}
				}
			}
					
			#endregion

			// RecommendModel hands back the two images through RefreshEvent, possibly later; OnGUI
			// checks for null every frame.
			RecommendModel.Init(RefreshEvent);
	}

	/// <summary>
	/// The first image goes to the home-screen corner and the second to the quit window.
	/// </summary>
	private void RefreshEvent(Texture2D recommend1,Texture2D recommend2)
	{
		this.recommendCorner = recommend1;
		this.recommendQuit = recommend2;
	}

	bool hasRequestedInterstital;

	/// <summary>
	/// Asks for an interstitial ad at most once; Random.Range(0, 100) returns 0 to 99, so release
	/// builds ask 10% of the time and debug builds always ask.
	/// </summary>
	private void Start()
	{
		if (!hasRequestedInterstital) {
			hasRequestedInterstital = true;
			if (Random.Range(0, 100) < (Debug.isDebugBuild ? 100 : 10)) {
				AdMob.requestInterstital ();
			}
		}
	}
	
	private void OnEnable()
	{
		GameSounds.PlayBackgroundMusic();
	}
	
	private void Update()
	{
		// Once Application.Quit has been requested, no further input or animation is processed.
		if (isQuiting) {
			return;
		}
		// Only debug builds display a ready interstitial from here.
		if (Debug.isDebugBuild && AdMob.isInterstitalReady ()) {
			AdMob.displayInterstital ();
		}
		// doQuit is set during OnGUI, and the quit happens here on the following frame.
		if(doQuit) {
			doQuit = false;
			isQuiting = true;
			Application.Quit();
		}
		//判断，是否捕获到了退出键
		if(Config.allowPageReturn && Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes overlays in the same priority order OnGUI draws them; the quit box
			// opens only when no modal window is up.
			if (showUpdates) {
				showUpdates = false;
			} else if (showSettingsPage) {
				showSettingsPage = false;
			}
			else if(!GUIUtility.hasModalWindow)
				showQuitBox = true;
		} else {
			if(!hasShowedUpdates && CheckForUpdates.hasNewVersion) {
				hasShowedUpdates = true;
				showUpdates = true;

				// The timestamp is stored as DateTime.ToString output, in the current culture's
				// format.
				Config.lastShowUpdatesTime = System.DateTime.Now.ToString();
				GameDataSys.SetString(GameDataKey.lastShowUpdatesTime.ToString(), Config.lastShowUpdatesTime);
				GameDataSys.Flush();
			}

			// The button grows from 1 to 1.2 and back at 1 unit per second, so 0.2 s each way.
			// After the second return to 1, it holds for 1.5 s, giving two quick pulses and then a
			// pause.
			if(pauseTime == 0 || Time.time - pauseTime >= 1.5f) {
			   	scaleOffset += Offset * Time.deltaTime;
				pauseTime = 0;

				if(scaleOffset >= 1.2f){
					Offset = -Mathf.Abs(Offset);
					scaleOffset = 1.2f;
			 	}else if(scaleOffset <= 1f) {
					Offset = Mathf.Abs(Offset);
					scaleOffset = 1.0f;
					count += 1;
					if(count == 2) {
						pauseTime = Time.time;
						count = 0;
					}
			 	}
		    }
		}
	}
	
	/// <summary>
	/// Draws the fixed home elements first, then at most one modal overlay; the pulsing GO button
	/// is drawn only when no overlay is shown.
	/// </summary>
	private void OnGUI()
	{
	   	GUI.DrawTexture(this.homepage_bgRect, this.homepage_bg);
	   	GUI.DrawTexture(this.homepage_logoRect, this.homepage_logo);

		if (Debug.isDebugBuild) {
			// Debug builds show a different label prefix before the version.
			GUI.Label (versionRect, "Alipay " + Config.appVersion, versionStyle);
		} else {
			GUI.Label (versionRect, "V" + Config.appVersion, versionStyle);
		}
		
       	if (recommendCorner!=null)
        {
			// The rectangle is sized once, from the first non-null corner texture, scaled by
			// scalingY.
			if(rectImageCorner.width<1){
				rectImageCorner = new Rect(0,0,
					recommendCorner.width*GUIConfig.scalingY,
					recommendCorner.height*GUIConfig.scalingY);
			}
			GUI.DrawTexture(rectImageCorner, recommendCorner);
			// A transparent button over the image makes it clickable.
			if (GUI.Button(rectImageCorner,"",GUIStyle.none))
            {
                //打开推荐
				RecommendModel.OpenRecommend();
            }
        }

       	if(GUI.Button(this.btnRateUsRect, "", this.btnRateUsStyle)) {
       		// If the rating gift was already given, the store rating page opens; otherwise
       		// GUIShowInfo is flagged to show its rate-us prompt.
       		if(GameDataSys.GetBool(GameDataKey.isHaveGiveRateUsGift.ToString(), false)) {
				Application.OpenURL(Config.androidRateUrl);
       		} else {
       			GUIShowInfo.isShowRateUsByHomeBtn = true;
       		}
       	}
       	if(GUI.Button(this.homepage_btn_settingRect, "", this.homepage_btn_setting)) {
       		this.showSettingsPage = true;
		}
		GUI.DrawTexture(this.btnGoBGRect, this.btnGoBG);

		if (this.showUpdates) {
			// While an overlay is open, GO is drawn as a plain, unscaled texture instead of a live
			// button.
			GUI.DrawTexture(this.btnGoRect, this.btnGoStyle.normal.background);
			// All three overlays use window id 0; only one is opened per frame.
			GUI.ModalWindow(0, this.homepage_bgRect, this.WindowFunctionUpdates, "", GUIStyle.none);
		}
		else if(this.showSettingsPage) {
			GUI.DrawTexture(this.btnGoRect, this.btnGoStyle.normal.background);
			GUI.ModalWindow(0, this.homepage_bgRect, this.WindowFunctionSettings, "", GUIStyle.none);
		}
		else if(this.showQuitBox) {
			GUI.DrawTexture(this.btnGoRect, this.btnGoStyle.normal.background);
			GUI.ModalWindow(0, this.exit_bgRect, this.WindowFunctionQuit, "", GUIStyle.none);
		}
		else {
			// ScaleAroundPivot changes GUI.matrix for everything drawn after it in this call, so
			// GO is drawn last to keep the scaling on it alone.
			GUIUtility.ScaleAroundPivot(new Vector2(scaleOffset, scaleOffset), this.pivotPoint);
		    if(GUI.Button(this.btnGoRect, "", this.btnGoStyle))
	        {
				// In debug builds past a fixed cutoff, pressing GO only logs a message.
				if(Debug.isDebugBuild && System.DateTime.Now > System.DateTime.Parse("2014-11-1")) {
					Debug.Log("Debug版本已过期，请双击此处修改并延长时间。");
				}
				else {
				    this.GUISelect();
				}
	        }
		}
	}

	/// <summary>
	/// Each change is written to GameDataSys and flushed at once.
	/// </summary>
	private void WindowFunctionSettings(int id)
	{
		GUI.DrawTexture(this.homepage_bgRect, this.car_bg_jiesuo);
								
		//控制模式说明
		GUI.Label(this.setting_titleRect, Language.settingsTitle, this.settingsTitleStyle);
		GUI.Label(this.setting_control_textRect, Language.settingsControlMode, this.settingsBodyStyle);
		GUI.Label(this.setting_sounds_textRect, Language.settingsSounds, this.settingsBodyStyle);

		if (GUI.Button(this.car_btn_close_normalRect, "", this.car_btn_close_normal))
			this.showSettingsPage = false;
		
		//声音开关按钮
		if(Config.isPlaySound)
		{
			// The button shows the current sound state; turning sound off stops all sounds, and
			// turning it on restarts the background music.
			if (GUI.Button(this.homepage_btn_soundRect, "", this.homepage_btn_sound_on))
			{
				Config.isPlaySound = false;

				#region stopAllSound

				GameSounds.StopAllSounds();
				
				#endregion
				
				GameDataSys.SetBool(GameDataKey.isPlaySound.ToString(), Config.isPlaySound);
				GameDataSys.Flush();
			}
		}
		else
		{
			if (GUI.Button(this.homepage_btn_soundRect, "", this.homepage_btn_sound_off))
			{
				Config.isPlaySound = true;

				#region playBackgroundMusic

				GameSounds.PlayBackgroundMusic();
				
				#endregion
							
				GameDataSys.SetBool(GameDataKey.isPlaySound.ToString(), Config.isPlaySound);
				GameDataSys.Flush();
			}
		}
		
		//游戏模式的按钮
        if (GUI.Button(this.setting_btn_gravityRect,"", Config.isGravityMode ? setting_btn_gravity_normal : setting_btn_gravity))
        {
			// Each of the two mode buttons flips the mode rather than setting it.
			Config.isGravityMode = !Config.isGravityMode;

			GameDataSys.SetBool(GameDataKey.isGravityMode.ToString(), Config.isGravityMode);
			GameDataSys.Flush();
        }

        // The manual button picks its style the opposite way to the gravity button.
        if (GUI.Button(this.setting_btn_manualRect, "", Config.isGravityMode ? setting_btn_manual : setting_btn_manual_normal))
        {
        	Config.isGravityMode = !Config.isGravityMode;

			GameDataSys.SetBool(GameDataKey.isGravityMode.ToString(), Config.isGravityMode);
			GameDataSys.Flush();
        }
	}

	/// <summary>
	/// OK closes the notice and opens the CheckForUpdates link; cancel only closes it.
	/// </summary>
	private void WindowFunctionUpdates(int id)
	{
		GUI.DrawTexture(this.homepage_bgRect, this.updates_bg);

		GUI.Label(updatesTitleRect, CheckForUpdates.title, updatesTitleStyle);
		GUI.Label(updatesDescRect, CheckForUpdates.desc, updatesBodyStyle);

		//按钮
		if (GUI.Button(this.updatesOKRect, "", this.updates_ok)) {
			this.showUpdates = false;
			Application.OpenURL(CheckForUpdates.link);
		}

		if (GUI.Button(this.updatesCancelRect, "", this.updates_cancel)) {
			this.showUpdates = false;
		}

	}
	
	/// <summary>
	/// 退出游戏界面
	/// </summary>
	/// <param name="id"></param>
	private void WindowFunctionQuit(int id)
	{			
		// Drawn at window-local coordinates; see exit_bgClientRect.
		GUI.DrawTexture(this.exit_bgClientRect, this.bg_quit);

		if(recommendQuit != null)
		{
			// The width keeps the image's aspect at a fixed height; with scalingY 1, a 600x300
			// texture gets width 580 and x (1280 − 580)/2 = 350 on a 1280-wide screen.
			if(rectImageRecommend.width<1){
				float width = rectImageRecommend.height * recommendQuit.width / recommendQuit.height;
				rectImageRecommend = new Rect((Screen.width - width)/2, rectImageRecommend.y, width, rectImageRecommend.height);
			}
			GUI.DrawTexture(rectImageRecommend, recommendQuit);
			if (GUI.Button(rectImageRecommend,"",GUIStyle.none))
			{
				//打开推荐
				RecommendModel.OpenRecommend();
			}
		}
	
		// Does the same as tapping the recommendation image.
		if (GUI.Button(this.exit_btn_tryRect, "", this.exit_button_try))
		{
			//打开推荐
			RecommendModel.OpenRecommend();
		}
				
		if (GUI.Button(this.exit_btn_exitRect, "", this.exit_button_exit))
		{
			// The quit itself is carried out by Update on the next frame.
			doQuit = true;
		}
			
		if (GUI.Button(this.exit_btn_cancelRect, "", this.exit_btn_cancel))
		{
			this.showQuitBox = false;
		}
	}

	/// <summary>
	/// Deactivating this object stops its Update and OnGUI; when it is enabled again, OnEnable
	/// restarts the music. The select screen is found by name as the child GUISelectMoto of the
	/// object named Screen.
	/// </summary>
	private void GUISelect()
	{
		GameSounds.PlaySelectBtn();
		this.gameObject.SetActive(false);
		GameObject.Find("Screen").transform.FindChild("GUISelectMoto").gameObject.SetActive(true);
	}
	
	void OnApplicationQuit()
	{
	}
}
