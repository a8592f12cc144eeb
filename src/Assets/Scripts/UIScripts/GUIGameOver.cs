/*
 * Shows the end-of-race results screen and routes the player to the next screen. OnEnable reads
 * the finishing position and time from MotoAI, updates the per-road best placing and time records
 * and the prestige total in GameDataSys, updates a win/loss streak, and may unlock the next road.
 * Update runs an intro spin-and-zoom, then counts the shown reward up, pulses the first-place row
 * and steps the unlock animation; OnGUI draws from that shared state. Start reads the first
 * entries of GUISelectMoto.staticSmallMotos and GUISelectRoad.staticRoadsBG to size rects, so
 * those arrays must be filled before it runs.
 */
using UnityEngine;

public class GUIGameOver : MonoBehaviour
{
	/// <summary>
	/// Set in OnEnable and cleared in OnDisable and StaticInit, so other code can tell whether the
	/// results screen is up.
	/// </summary>
	public static bool isEnabled = false;

	public Texture gameover_bg;
	public Texture gameover_jinbei;
	public Texture gameover_yinbei;
	public Texture gameover_tongbei;
	public Texture faguang;
	
	private Texture gameover_logo;
	private Texture gameover_bg_kuang3;
	
	public GUIStyle gameover_btn_home;
	public GUIStyle pause_btn_moto;
	public GUIStyle gameover_btn_chongxin;

	private Rect gameover_bgRect;
	private Rect gameover_logoRect;
	private Rect gameover_bg_kuang3Rect;
	
	private Rect gameover_mingciRect;
	private Rect gameover_timeRect;
	private Rect gameover_weiwangRect;
	
	private Rect gameover_jinbei_bigRect;
	private Rect gameover_jinbei_smallRect;
	
	private Rect faguangRect;
	private Rect real_jinbeiRect;
	
	private Rect gameover_btn_homeRect;
	private Rect pause_btn_motoRect;
	private Rect gameover_btn_chongxinRect;
	
	// 解锁赛道
	public Texture[] unlock_flash;
	private Rect unlock_textRect;
	private Rect unlock_mapRect;
	private Rect unlock_btn_okRect;
	private Rect unlock_lockRect;//解锁图片
	/// <summary>
	/// Built in code, and its backgrounds are loaded in Awake; Start reads its background width, so
	/// Awake must run first.
	/// </summary>
	private GUIStyle unlock_btn_ok = new GUIStyle();

	// 三甲车手
	private Rect[] three_motoRect = new Rect[3];
	private Rect[] three_timeRect = new Rect[3];
	private string[] three_timeText = new string[3];
	private Rect[] three_buttonRect = new Rect[3];

	public Font font;
	private GUIStyle textStyle = new GUIStyle() ;
	private GUIStyle weiwangStyle = new GUIStyle() ;
	
	private string spendTime = string.Empty;		//用时
	private string bestTimeString = string.Empty;	//最佳用时
	
	private Vector2 bigPos;
	private Vector2 smallPos;
	private Vector2 currPos;
	
	private float rayScale = 1f;
	private float transparency = 1f;
	private float rotateAngle = 0;
	
	/// <summary>
	/// Intro and unlock animation state: currRotateAngle climbs from -180 to 360 and initialScale
	/// from 0.001 to just above 1. Until both finish, Update does nothing else and OnGUI rotates
	/// and scales the whole screen around its centre.
	/// </summary>
	private float unlockScale = 0.001f;
	private float initialScale = 0.001f;
	private float currRotateAngle = -180f;
	
	private bool showRay = false;
	private int gainWeiwang = 0;	//本次游戏，获取的威望
	private int currWeiwang = 0;	//累加至当前界面的威望
	
	private int[] bestMingcis;
	private int bestMingci = 0;		//最好的名次
	private float[] bestTimes;
	private float bestTime = 0;		//最好的时间
	
	private bool waitShowUnlock = false;
	private string unlockMsg;
	/// <summary>
	/// Starts at -2 so the unlock animation holds for two 0.2 s ticks before it advances. The ticks
	/// go -2, -1, 0, 1 and so on, and OnGUI draws frame 0 for any negative value.
	/// </summary>
	private int lockIndex = -2;
	private float lastTime;
	private bool showUnlock = false;
	
	private Vector2 screenCenter;
	
	/// <summary>
	/// Ping-pongs between 0 and 1 at 2 per second, so one fade-out and fade-in takes one second. It
	/// is applied only to the first row.
	/// </summary>
	private float firstPlaceAlpha = 1f;
	private bool firstPlaceAlphaIncrease = false;
	
	public static int useMissileCount = 0;
	public static int useNitrogenCount = 0;
	public static int useOvershieldCount = 0;

	/// <summary>
	/// A positive value counts consecutive first places and a negative one counts consecutive
	/// non-first finishes. For example, 2 becomes 3 after a win, or -1 after a loss.
	/// </summary>
	private int goonFirstCount = 0;//是否一直是第一名

	void Awake()
	{
		gameover_logo = Resources.Load( Config.texturesPath + "/gameover/gameover_logo") as Texture2D;
		gameover_bg_kuang3 = Resources.Load( Config.texturesPath + "/gameover/gameover_bg_kuang3") as Texture2D;
		
		unlock_btn_ok.normal.background = Resources.Load( Config.texturesPath + "/unlock_road/unlock_btn_ok") as Texture2D;
		unlock_btn_ok.active.background = Resources.Load( Config.texturesPath + "/unlock_road/unlock_btn_ok_on") as Texture2D;
		
		textStyle.font = font; //Font
		// Font size is 46 design pixels scaled by GUIConfig.scalingY, so text keeps its proportion
		// to the screen height.
		textStyle.fontSize = (int)(46 * GUIConfig.scalingY);
		textStyle.normal.textColor = Color.white;
		textStyle.fontStyle = FontStyle.Bold;
		textStyle.alignment = TextAnchor.MiddleCenter; //文字位置为第五个，居中位置
		
		// Only non-Chinese text wraps inside its rect; Chinese stays on one line.
		if( !Config.isChineseLanguage){
			textStyle.wordWrap = true;
		}
		
		weiwangStyle.font = font; //Font
		weiwangStyle.fontSize = (int)(46 * GUIConfig.scalingY);
		// Orange text, used for the prestige value and for the player's own row in the top-three
		// list.
		weiwangStyle.normal.textColor = new Color(1, 174f / 255f, 0);
		weiwangStyle.fontStyle = FontStyle.Bold;
		weiwangStyle.alignment = TextAnchor.MiddleCenter; //文字位置为第五个，居中位置
	}

	public static void StaticInit()
	{
		useMissileCount = 0;
		useNitrogenCount = 0;
		
		isEnabled = false;
	}
	
	void Start(){
		firstPlaceAlpha = 1f;
		firstPlaceAlphaIncrease = false;
		
		// Pivot for every rotation and scaling done in OnGUI.
		screenCenter = new Vector2(Screen.width / 2, Screen.height / 2);
		
		gameover_bgRect = new Rect(0, 0,  Screen.width, Screen.height);
		// Every rect is given in design coordinates multiplied by scalingX/scalingY. The logo is
		// centred with x = width/2 - scaled width/2.
		gameover_logoRect = new Rect(Screen.width * 0.5f - gameover_logo.width * GUIConfig.scalingX / 2f, 44 * GUIConfig.scalingY, gameover_logo.width * GUIConfig.scalingX, gameover_logo.height * GUIConfig.scalingY);
		gameover_bg_kuang3Rect = new Rect((Screen.width - gameover_bg_kuang3.width * GUIConfig.scalingX)*0.5f, 144 * GUIConfig.scalingY, gameover_bg_kuang3.width * GUIConfig.scalingX, gameover_bg_kuang3.height * GUIConfig.scalingY);
		
		// Keeps the first small moto texture's aspect ratio at 84 design pixels high. A 200x100
		// texture gives 168 * scalingY wide.
		float motoW = GUISelectMoto.staticSmallMotos[0].width * 84 * GUIConfig.scalingY / GUISelectMoto.staticSmallMotos[0].height;
		three_motoRect[0] = new Rect(355 * GUIConfig.scalingX, 143 * GUIConfig.scalingY, motoW, 90 * GUIConfig.scalingY);
		three_motoRect[1] = new Rect(355 * GUIConfig.scalingX, 241 * GUIConfig.scalingY, motoW, 90 * GUIConfig.scalingY);
		three_motoRect[2] = new Rect(355 * GUIConfig.scalingX, 338 * GUIConfig.scalingY, motoW, 90 * GUIConfig.scalingY);

		three_timeRect[0] = new Rect(500 * GUIConfig.scalingX, 148 * GUIConfig.scalingY, 430 * GUIConfig.scalingX, 84 * GUIConfig.scalingY);
		three_timeRect[1] = new Rect(500 * GUIConfig.scalingX, 246 * GUIConfig.scalingY, 430 * GUIConfig.scalingX, 84 * GUIConfig.scalingY);
		three_timeRect[2] = new Rect(500 * GUIConfig.scalingX, 343 * GUIConfig.scalingY, 430 * GUIConfig.scalingX, 84 * GUIConfig.scalingY);

		// Each invisible button covers a whole top-three row, so tapping anywhere on a row opens
		// that moto.
		three_buttonRect[0] = new Rect(275 *GUIConfig.scalingX, 144 * GUIConfig.scalingY, 729 * GUIConfig.scalingX, 88 * GUIConfig.scalingY);
		three_buttonRect[1] = new Rect(275 *GUIConfig.scalingX, 243 * GUIConfig.scalingY, 729 * GUIConfig.scalingX, 88 * GUIConfig.scalingY);
		three_buttonRect[2] = new Rect(275 *GUIConfig.scalingX, 340 * GUIConfig.scalingY, 729 * GUIConfig.scalingX, 88 * GUIConfig.scalingY);

		gameover_mingciRect = new Rect( 500 * GUIConfig.scalingX, 445 * GUIConfig.scalingY, 430 * GUIConfig.scalingX, 60 * GUIConfig.scalingY);
		gameover_timeRect = new Rect( 500 * GUIConfig.scalingX, 508 * GUIConfig.scalingY, 430 * GUIConfig.scalingX, 60 * GUIConfig.scalingY);
		gameover_weiwangRect = new Rect( 500 * GUIConfig.scalingX, 572 * GUIConfig.scalingY, 430 * GUIConfig.scalingX, 60 * GUIConfig.scalingY);

		// The three bottom buttons are centred at 28 %, 50 % and 72 % of the screen width.
		gameover_btn_homeRect = new Rect(Screen.width*0.28f - this.gameover_btn_home.normal.background.width*GUIConfig.scalingX /2, 660 * GUIConfig.scalingY, gameover_btn_home.normal.background.width * GUIConfig.scalingX, gameover_btn_home.normal.background.height * GUIConfig.scalingY);
		pause_btn_motoRect = new Rect(Screen.width*0.5f - this.pause_btn_moto.normal.background.width*GUIConfig.scalingX /2, 660 * GUIConfig.scalingY, pause_btn_moto.normal.background.width * GUIConfig.scalingX, pause_btn_moto.normal.background.height * GUIConfig.scalingY);
		gameover_btn_chongxinRect = new Rect(Screen.width*0.72f - this.gameover_btn_chongxin.normal.background.width*GUIConfig.scalingX /2, 660 * GUIConfig.scalingY, gameover_btn_chongxin.normal.background.width * GUIConfig.scalingX, gameover_btn_chongxin.normal.background.height * GUIConfig.scalingY);
		
		faguangRect = new Rect(479 * GUIConfig.scalingX, 229 * GUIConfig.scalingY, faguang.width * GUIConfig.scalingX, faguang.height * GUIConfig.scalingY);
		gameover_jinbei_bigRect = new Rect(558 * GUIConfig.scalingX, 282 * GUIConfig.scalingY, gameover_jinbei.width * GUIConfig.scalingX, gameover_jinbei.height * GUIConfig.scalingY);
		// The small rect is 35.5 % of the big one; bigPos and smallPos are the centres of the two
		// rects.
		gameover_jinbei_smallRect = new Rect(838 * GUIConfig.scalingX, 162 * GUIConfig.scalingY, gameover_jinbei_bigRect.width*0.355f, gameover_jinbei_bigRect.height*0.355f);
		
		currPos = bigPos = new Vector2(gameover_jinbei_bigRect.x + gameover_jinbei_bigRect.width/2, gameover_jinbei_bigRect.y + gameover_jinbei_bigRect.height/2);
		smallPos = new Vector2(gameover_jinbei_smallRect.x + gameover_jinbei_smallRect.width/2, gameover_jinbei_smallRect.y + gameover_jinbei_smallRect.height/2);
		
		real_jinbeiRect = gameover_jinbei_bigRect;
		
		unlock_textRect = new Rect(200 *GUIConfig.scalingX, 120 * GUIConfig.scalingY, 840 * GUIConfig.scalingX, 66 * GUIConfig.scalingY);
		// The unlock preview is drawn at 85 % of the road background's size, centred horizontally.
		unlock_mapRect = new Rect((Screen.width - GUISelectRoad.staticRoadsBG[0].width * 0.85f * GUIConfig.scalingX) * 0.5f, 230 * GUIConfig.scalingY, GUISelectRoad.staticRoadsBG[0].width * 0.85f * GUIConfig.scalingX, GUISelectRoad.staticRoadsBG[0].height * 0.85f * GUIConfig.scalingY);
		unlock_btn_okRect = new Rect((Screen.width-this.unlock_btn_ok.normal.background.width*GUIConfig.scalingX)/2, 620 * GUIConfig.scalingY, this.unlock_btn_ok.normal.background.width * GUIConfig.scalingX, this.unlock_btn_ok.normal.background.height * GUIConfig.scalingY);
		unlock_lockRect = new Rect((Screen.width - unlock_flash[0].width * GUIConfig.scalingX) / 2f, 304 * GUIConfig.scalingY, unlock_flash[0].width * GUIConfig.scalingX, unlock_flash[0].height * GUIConfig.scalingY);//解锁图
	}
	
	void OnEnable(){
		isEnabled = true;
		
		//读取缓存的最好名次
		if( bestMingcis == null){
			bestMingcis = new int[StaticConfig.roadCount];
			
			string dataString = GameDataSys.GetString( GameDataKey.bestMingci.ToString());
			string[] bestMingciStrings = dataString == null ? null : dataString.Split(',');
			
			for( int i = 0; i < bestMingcis.Length; i++){
				bestMingcis[i] = 0;
				
				// Saved strings end with a comma, so the final split element is empty; this check
				// skips it.
				if( bestMingciStrings != null && i < bestMingciStrings.Length && bestMingciStrings[i] != string.Empty){
					bestMingcis[i] = int.Parse( bestMingciStrings[i]);
				}
			}
		}
		
		//读取缓存的最好用时
		if( bestTimes == null){
			bestTimes = new float[StaticConfig.roadCount];
			
			string dataString = GameDataSys.GetString( GameDataKey.bestTime.ToString());
			string[] bestTimeStrings = dataString == null ? null : dataString.Split(',');
			
			for( int i = 0; i < bestTimes.Length; i++){
				bestTimes[i] = 0;
				
				if( bestTimeStrings != null && i < bestTimeStrings.Length && bestTimeStrings[i] != string.Empty){
					// Parsed with invariant culture to match how the times are saved further down,
					// so '.' is always the decimal mark.
					bestTimes[i] = float.Parse( bestTimeStrings[i], System.Globalization.CultureInfo.InvariantCulture);
				}
			}
		}
		
		//记录是否一直第一名
		goonFirstCount = GameDataSys.GetInt(GameDataKey.goonFirstCount.ToString(), 0);
		// Extends the streak in its current direction, or restarts it at +1 or -1 when the
		// direction changes. It is flushed at once.
		if(MotoAI.PlayerPosition == 1)
		{
			if(0 < goonFirstCount)
				goonFirstCount += 1;
			else
				goonFirstCount = 1;
		}
		else
		{
			if(goonFirstCount < 0)
				goonFirstCount -= 1;
			else
				goonFirstCount = -1;
		}
		GameDataSys.SetInt(GameDataKey.goonFirstCount.ToString(), goonFirstCount);
		GameDataSys.Flush();
		
		//判断是否解锁赛道
		waitShowUnlock = false;
		// Only first or second place can unlock, and only when the bit for road selectedRoad+1 is
		// still clear. For example, selectedRoad 2 tests bit 1<<3 = 8.
		if( MotoAI.PlayerPosition < 3 && (Config.roadLockStatus & (1 << (Config.selectedRoad + 1))) == 0 && Config.selectedRoad < StaticConfig.Road.Length){
			// First place always unlocks. Second place unlocks only if the next road exists and
			// its UnlockCondition is at least 2. With no next road, the message uses
			// comingSoonText.
			if( MotoAI.PlayerPosition == 1 || (Config.selectedRoad + 1 < StaticConfig.Road.Length && MotoAI.PlayerPosition <= StaticConfig.Road[Config.selectedRoad + 1].UnlockCondition)){
				unlockMsg = string.Format(Language.unlockMsg, (Config.selectedRoad + 1 < StaticConfig.Road.Length ? StaticConfig.Road[Config.selectedRoad + 1].Name : Language.comingSoonText));
				
				Config.roadLockStatus |= 1 << (Config.selectedRoad + 1);
				GameDataSys.SetInt(GameDataKey.roadLockStatus.ToString(), Config.roadLockStatus);
				GameDataSys.Flush();
				
				waitShowUnlock = true;
				// Starts the 0.2 s frame timer; the overlay itself waits in waitShowUnlock until
				// the prestige count-up finishes.
				lastTime = Time.time;
				//飞可计数
				if( Application.platform != RuntimePlatform.WindowsEditor &&
					Application.platform != RuntimePlatform.OSXEditor){
					
					string Event_Name = FlurryParamName.Unlock_Road.ToString();
					string arg_1 = "Road_"+(Config.selectedRoad+1).ToString();//解锁赛道名称
					string arg_2 = StaticConfig.Moto[Config.selectedMoto].ProductId;//ID
					string arg_3 = StaticConfig.Moto[Config.selectedMoto].Name;//车辆名称
					
					AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
					jo.Call("FlurryTrackForUnlock", new object[]{Event_Name, arg_2, arg_1,"Moto_Name: "+arg_3+", Missile_Count: "+useMissileCount+", Nitrogen_Count: "+useNitrogenCount});
				}
			}
		}
		
		// Formats as mm:ss.cc. For example, 75.456 s gives minutes 1, seconds 15 and hundredths
		// 45, so "01:15.45".
		spendTime = string.Format("{0:00}:{1:00}.{2:00}", (int)(MotoAI.SpendTime / 60), (int)(MotoAI.SpendTime % 60), (int)((MotoAI.SpendTime * 100) % 100));
		
		currWeiwang = 0;
		
		rotateAngle = 0;
		currPos = bigPos;
		
		real_jinbeiRect = this.gameover_jinbei_bigRect;
		
		// Captures the previous records before they are updated, so the comparisons below use the
		// old values.
		this.bestMingci = bestMingcis[Config.selectedRoad];
		this.bestTime = bestTimes[Config.selectedRoad];
		
		rayScale = 1;
		transparency = 1;
		
		bool hasUpdated = false;	//是否更新了最佳记录
		
		// A lower position is better, and 0 means no record yet.
		if( MotoAI.PlayerPosition < bestMingci || bestMingci == 0){
			bestMingcis[Config.selectedRoad] = MotoAI.PlayerPosition;
			
			string dataString = string.Empty;
			
			// The whole array is rewritten as one comma-joined string, with a trailing comma.
			foreach( int ming in bestMingcis){
				dataString += ming.ToString() + ",";
			}
			
			GameDataSys.SetString( GameDataKey.bestMingci.ToString(), dataString);
			hasUpdated = true;
		}
		// Any best time under 1 second counts as no record.
		if( MotoAI.SpendTime < bestTime || bestTime < 1){
			bestTimes[Config.selectedRoad] = MotoAI.SpendTime;
			
			string dataString = string.Empty;
			
			foreach( float time in bestTimes){
				dataString += time.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
			}
			
			GameDataSys.SetString( GameDataKey.bestTime.ToString(), dataString);
			hasUpdated = true;
		}
		
		gainWeiwang = 0;
		// RewardPrestiges is indexed by position minus one; positions past the array's end earn 0.
		if(StaticConfig.Road[Config.selectedRoad].RewardPrestiges.Length > MotoAI.PlayerPosition - 1){
			gainWeiwang = StaticConfig.Road[Config.selectedRoad].RewardPrestiges[MotoAI.PlayerPosition - 1];
		}
		if( gainWeiwang > 0){ 
			// Adds the gain to the stored total and mirrors the result in Config.empiricalValue.
			int empiricalValue = GameDataSys.GetInt( GameDataKey.empiricalValue.ToString()) + gainWeiwang;
			GameDataSys.SetInt( GameDataKey.empiricalValue.ToString(), empiricalValue);
			Config.empiricalValue = empiricalValue;
			hasUpdated = true;
		}
		
		// One Flush covers the record and prestige writes; the road lock and streak changes were
		// already flushed above.
		if( hasUpdated == true){
			GameDataSys.Flush();
		}
		
		// Resets the unlock and intro animations on every enable so each result screen replays
		// them.
		this.lockIndex = -2;
		this.showUnlock = false;
		unlockScale = 0.001f;
		initialScale = 0.001f;
		currRotateAngle = -180f;
		
		if ( MotoAI.PlayerPosition <= 3) {
			GameSounds.PlayGameoverShine();
		}
		//设置三甲车手名次对应车辆的时间
		for( int i = 0 ; i < 3 ; i++){
			if( MotoAI.topThreeMotoIndex[i] >= 0){
				three_timeText[i] = string.Format(
					"{0:00}:{1:00}.{2:00}", 
					(int)(MotoAI.topThreeMotoTime[i] / 60), 
					(int)(MotoAI.topThreeMotoTime[i] % 60), 
					(int)((MotoAI.topThreeMotoTime[i] * 100) % 100));
			}else{
				three_timeText[i] = string.Empty;
			}
		}
	}
	
	void OnDisable(){
		isEnabled = false;
	}

	void Update(){
		// Escape first closes the unlock overlay, and only otherwise goes home. It is ignored
		// while a modal window is open.
		if( Config.allowPageReturn && Input.GetKeyDown(KeyCode.Escape)){
			if( showUnlock){
				showUnlock = false;
			}else if( false == GUIUtility.hasModalWindow){
				GUIHome();
				return;
			}
		}
		if( currRotateAngle < 360f){
			// At 810 degrees per second, the 540 degrees from -180 to 360 take about 0.67 s.
			// initialScale rises at 1.5 per second, about the same time.
			currRotateAngle += 810f * Time.deltaTime;
			
			if( currRotateAngle > 360f){
				currRotateAngle = 360f;
			}
		}
		
		if( initialScale < 1f){
			initialScale += Time.deltaTime * 1.5f;
			
			if( initialScale > 1f){
				// Pushed just above 1 so the `< 1f` checks fail from now on, and the interstitial
				// is scheduled once.
				initialScale = 1.000001f;
				
				AdMob.displayInterstitalDelayed(4f);
			}
		}
		
		// Nothing below runs until both intro animations have finished.
		if( currRotateAngle < 360f || initialScale < 1f){
			return;
		}
		
		// Once the overlay is showing, it grows at 1.5 per second, and the flash frame advances
		// every 0.2 s until the last frame. The unlock sound plays when frame 1 is reached.
		if (MotoAI.PlayerPosition <= 3 && showUnlock && lockIndex+1 < unlock_flash.Length) {
			if( unlockScale < 1f){
				unlockScale += Time.deltaTime * 1.5f;
			}
			
			if( Time.time >= lastTime + 0.2f){
				lastTime = Time.time;
				if( lockIndex + 1 < unlock_flash.Length){
					lockIndex++;
				}
				
				if( lockIndex == 1){
					GameSounds.PlayUnlock();
				}
			}
		}
		
		if( currWeiwang < gainWeiwang){
			// Each frame adds 70 % of the gain per second, but at least 1. With a gain of 100 at
			// 60 fps, that is 1 per frame, about 1.7 s in all.
			int plusValue = (int)(Time.deltaTime * 0.7f * gainWeiwang);
			
			if( plusValue <= 0) plusValue = 1;
			
			int newValue = currWeiwang + plusValue;
			
			if( newValue >= gainWeiwang){
				newValue = gainWeiwang;
				
				// A pending unlock overlay appears only once the count-up reaches the full gain.
				if( waitShowUnlock == true){
					waitShowUnlock = false;
					showUnlock = true;
				}
			}
			
			currWeiwang = newValue;
		}
		
		if( firstPlaceAlphaIncrease){
			firstPlaceAlpha += 2f * Time.deltaTime;
			if( firstPlaceAlpha >= 1f){
				firstPlaceAlpha = 1f;
				firstPlaceAlphaIncrease = false;
			}
		}else{
			firstPlaceAlpha -= 2f * Time.deltaTime;
			if( firstPlaceAlpha <= 0f){
				firstPlaceAlpha = 0f;
				firstPlaceAlphaIncrease = true;
			}
		}
	}

	void OnGUI()
	{
		// These transforms change GUI.matrix, so everything drawn afterwards spins and zooms
		// during the intro.
		if( currRotateAngle < 360f){
			GUIUtility.RotateAroundPivot( currRotateAngle, screenCenter);
		}
		if( initialScale < 1f){
			GUIUtility.ScaleAroundPivot( new Vector2(initialScale, initialScale), screenCenter);
		}
		
		GUI.DrawTexture(gameover_bgRect, gameover_bg);
		
		GUI.DrawTexture(gameover_logoRect, gameover_logo);
		GUI.DrawTexture(gameover_bg_kuang3Rect, gameover_bg_kuang3);
		
		for( int i = 0; i < 3; i++){
			if( false == showUnlock){
				// Only the first row pulses, and only while the unlock overlay is hidden.
				GUI.color = new Color(1, 1, 1, i == 0 ? firstPlaceAlpha : 1);
			}
			
			if( MotoAI.topThreeMotoIndex[i] >= 0){
				GUI.DrawTexture(three_motoRect[i], GUISelectMoto.staticSmallMotos[MotoAI.topThreeMotoIndex[i]]);
				GUI.Label(three_timeRect[i], three_timeText[i], MotoAI.PlayerPosition == (i + 1) ? weiwangStyle : textStyle);
				
				// Row buttons do nothing while an unlock is pending or showing. Otherwise a row
				// opens moto select with that row's moto preselected.
				if( !waitShowUnlock && !showUnlock && GUI.Button(three_buttonRect[i], string.Empty, GUIStyle.none)){
					GUIMoto( MotoAI.topThreeMotoIndex[i]);
				}
			}
		}
		
		GUI.Label(gameover_mingciRect, MotoAI.PlayerPosition.ToString(), textStyle);
		GUI.Label(gameover_timeRect, spendTime, textStyle);
		if( currWeiwang >= 0){
			GUI.Label(gameover_weiwangRect, currWeiwang.ToString(), weiwangStyle); //威望
		}
		
		// While an unlock is pending or shown, the buttons are drawn as plain textures so they
		// cannot be clicked.
		if( waitShowUnlock || showUnlock){
			GUI.DrawTexture(gameover_btn_homeRect,this.gameover_btn_home.normal.background);
			GUI.DrawTexture(pause_btn_motoRect, this.pause_btn_moto.normal.background);
			GUI.DrawTexture(gameover_btn_chongxinRect, this.gameover_btn_chongxin.normal.background);
		}else{
			if(GUI.Button(gameover_btn_homeRect, string.Empty, gameover_btn_home)){
				GUIHome();
			}
			
			if(GUI.Button(pause_btn_motoRect, string.Empty, pause_btn_moto)){
				GUIMoto(-1);
			}
			
			if(GUI.Button(gameover_btn_chongxinRect, string.Empty, gameover_btn_chongxin)){
				GUIRestart();
			}
		}
		
		if( showUnlock){
			// Multiplies into the current GUI matrix, so the overlay grows from the screen centre
			// over the results already drawn.
			GUIUtility.ScaleAroundPivot( new Vector2(unlockScale, unlockScale), screenCenter);
			GUI.DrawTexture(gameover_bgRect, gameover_bg);
			
			GUI.DrawTexture(unlock_mapRect, GUISelectRoad.staticRoadsBG[Config.selectedRoad + 1]);
			// Taps are ignored until the flash animation reaches its last frame; then either the
			// map or OK opens road select on the new road.
			if( GUI.Button(unlock_mapRect, string.Empty, GUIStyle.none) && lockIndex >= unlock_flash.Length - 1){
				showUnlock = false;
				GUIRoad(Config.selectedRoad + 1);
			}
			
			GUI.DrawTexture(unlock_lockRect, unlock_flash[lockIndex < 0 ? 0 : lockIndex]);
			
			GUI.Label(unlock_textRect, unlockMsg, textStyle);
			
			if( GUI.Button(unlock_btn_okRect, string.Empty, unlock_btn_ok) && lockIndex >= unlock_flash.Length - 1){
				showUnlock = false;
				GUIRoad(Config.selectedRoad + 1);
			}
		}else if (goonFirstCount < -3) {
		}
	}

	/// <summary>
	/// Each navigation method deactivates this object first, which clears isEnabled through
	/// OnDisable. It then clears GameDeployment, shows another child of "Screen" and restores
	/// Time.timeScale to 1.
	/// </summary>
	private void GUIHome(){
		gameObject.SetActive( false);
		GameDeployment.Clear();
		GameObject.Find("Screen").transform.FindChild("GUIHomePage").gameObject.SetActive( true);
		
		Time.timeScale = 1;
		
		AdMob.displayInterstitalDelayed(2f);
	}
	
	private void GUIMoto( int motoIndex){
		gameObject.SetActive( false);
		GameDeployment.Clear();
		
		Time.timeScale = 1;
		
		GameObject guiSelectMoto = GameObject.Find("Screen").transform.FindChild("GUISelectMoto").gameObject;
		guiSelectMoto.SetActive( true);
		
		if( motoIndex >= 0){
			// A non-negative index is forwarded by SendMessage so the moto screen opens on that
			// moto; -1 opens it unchanged.
			guiSelectMoto.SendMessage( "GUIChangeMoto", motoIndex);
		}
		
		AdMob.displayInterstitalDelayed(2f);
	}
	
	private void GUIRoad( int roadIndex){
		gameObject.SetActive( false);
		GameDeployment.Clear();
		
		Time.timeScale = 1;
		
		GameObject guiSelectRoad = GameObject.Find("Screen").transform.FindChild("GUISelectRoad").gameObject;
		guiSelectRoad.SetActive( true);
		
		if( roadIndex >= 0){
			// Forwards the road index by SendMessage so road select opens on the newly unlocked
			// road.
			guiSelectRoad.SendMessage( "GUIChangeRoad", roadIndex);
		}
		
		AdMob.displayInterstitalDelayed(2f);
	}
	
	private void GUIRestart(){
		gameObject.SetActive( false);
		// Restart calls GameDeployment.Start instead of Clear and returns to GUIMainPage. It shows
		// the interstitial at once rather than after a delay.
		GameDeployment.Start();
		
		GameObject.Find("Screen").transform.FindChild("GUIMainPage").gameObject.SetActive( true);
		
		Time.timeScale = 1;
		
		AdMob.displayInterstital();
	}
}
