/*
 * Runs the race heads-up display and its pause and purchase overlays. Awake loads textures, text
 * styles and saved item counts, Start computes most screen rectangles once, and OnEnable resets
 * the per-race state and places the item buttons for tilt or button steering. Each frame, Update
 * advances the timers (start lights, pickup fly-in, missile warning, lap prompt, cooldown frames,
 * button flashing and the delayed switch to the game-over screen), and OnGUI only draws from that
 * state and routes clicks. Using an item reads and writes counts through GameDataSys and mirrors
 * them in Config. Pause, purchase and resume share static flags with Time.timeScale and
 * AudioListener.pause.
 */
using UnityEngine;
using System.Collections;

public class GUIMainPage : MonoBehaviour
{
	#region 图片资源
	public Texture play_dialImage;			// 时速表
	public Texture play_blue_downImage;		// 时速表蓝色降
	public Texture play_blue_upImage;		// 时速表蓝色升
	public Texture play_yellow_downImage;	// 时速表黄色降
	public Texture play_yellow_upImage;		// 时速表黄色升
	public Texture play_red_downImage;		// 时速表红色降
	public Texture play_red_upImage;		// 时速表红色升
	public Texture play_lamp_1;				// 开始时起始灯
	public Texture play_lamp_2;				// 开始时起始灯
	public Texture play_dangerous1;			// 导弹提示
	public Texture play_dangerous2;			// 导弹提示
	public Texture prop_hint;				// 道具提示图标
	public Texture prop_hint_kuang;			// 道具提示框
	public Texture btnKey_left;				// 左键
	public Texture btnKey_right;			// 右键
	private Texture play_informationImage;	// 游戏信息（排名、时间、圈数）
	/// <summary>
	/// Filled in Awake: elements 0 to 2 are shown on intermediate laps, and the last element,
	/// loaded from a different file, is shown only on the final lap.
	/// </summary>
	private Texture[] play_prompt = new Texture[4];	// 最后圈提示
	/// <summary>
	/// Cooldown frames in order; OnGUI draws an entry only for an index in 0..Length-1, so any
	/// index at or above Length draws nothing and gives the blink frames used below.
	/// </summary>
	public Texture[] cd;					// CD数组
	public GUIStyle playBtnPauseStyle;		// 暂停按钮样式
	public GUIStyle playBtnMissileStyle;	// 导弹按钮样式
	public GUIStyle playBtnOvershieldStyle;	// 过盾按钮样式
	public GUIStyle playBtnNitrogenStyle;	// 加速按钮样式
	#endregion

	#region 资源位置
	private Rect[] play_lampRect = new Rect[3];			// 三盏起始灯
	private Rect rectHeader;							// 游戏信息位置
	private Rect rectPlayerPosition;					// 玩家排名位置
	private Rect rectTimeText;							// 计时文本
	private Rect rectCircleNum;							// 当前圈数
	private Rect rectSpeedValue;						// 当前速度值
	private Rect rectSpeedText;							// 速度的单位文本
	private Rect rectGearLevel;							// 档位
	private Rect rectDial;								// 时速表
	private Rect rectPauseBtn;							// 暂停按钮
	private Rect rectMissile, rectOvershield, rectNitrogen;	// 导弹、过盾、加速位置
	private Rect rectMissileCount;						// 导弹数量
	private Rect rectOvershieldCount;					// 过盾数量
	private Rect rectNitrogenCount;						// 加速数量
	private Rect rectMissileCD, rectOvershieldCD, rectNitrogenCD;	// 导弹、过盾、加速 CD动画
	private Rect rectPlayPrompt;						// 玩家名次提示文本Rect（图片）
	private Rect rectBlueRibbon;						// 时速表弧形光条
	private Rect play_dangerous1Rect, play_dangerous2Rect;
	private Rect prop_hintRect, prop_hint_kuangRect;	// 道具提示框Rect
	private Rect btnKey_leftRect, btnKey_rightRect;		// 左右按钮
	#endregion

	#region 暂停界面资源
	public Texture pause_bg;							// 暂停背景
	public GUIStyle pause_btn_jixu_normal;				// 继续按钮
	public GUIStyle gameover_btn_home_normal;			// 主界面按钮
	public GUIStyle pause_btn_moto_normal;				// 选摩托按钮
	public GUIStyle gameover_btn_chongxin_normal;		// 重新开始按钮
	private Texture pause_logo;							// 暂停标志
	private Rect pause_bgRect;
	private Rect pause_logoRect;
	private Rect pause_btn_jixu_normalRect;
	private Rect pause_btn_moto_normalRect;
	private Rect pause_btn_chongxin_normalRect;
	private Rect pause_btn_home_normalRect;
	#endregion

	#region 购买界面资源
	public Texture buy_bg;								// 购买背景
	public GUIStyle buy_btn_price;						// 价格按钮
	public GUIStyle buy_btn_close;						// 关闭按钮
	private Rect buy_bgRect;
	private Rect buy_btn_closeRect;
	#endregion

	#region 文本样式
	public Font font;
	private GUIStyle playInformationTextStyle = new GUIStyle();
	private GUIStyle speedValueStyle = new GUIStyle();
	private GUIStyle speedTextStyle = new GUIStyle();
	private GUIStyle gearTextStyle = new GUIStyle();
	private GUIStyle daojuTextStyle = new GUIStyle();
	private GUIStyle priceTextStyle = new GUIStyle();
	#endregion

	#region 常量
	private readonly float dangerousInterval = 0.15f;	// 危险提示每张图片显示时间
	private readonly float missileCDTime = 6f;			// 导弹CD时间
	private readonly float overshieldCDTime = 6f;		// 过盾CD时间
	private readonly float nitrogenCDTime = 6f;			// 加速CD时间
	#endregion
	
	/// <summary>
	/// -1 means no cooldown; any value of 0 or more both blocks the matching launch method and
	/// selects a cd frame (or a blank frame).
	/// </summary>
	private int missileCDIndex = -1;					// 导弹CD图片索引
	private int overshieldCDIndex = -1;					// 过盾CD图片索引
	private int nitrogenCDIndex = -1;					// 加速CD图片索引
	/// <summary>
	/// Set when a prop pickup goes to this item; a positive value lets the next launch skip the
	/// stored count, and it is shown as "+1" beside the count.
	/// </summary>
	private int pickedUpMissile = 0;					// 拾取到导弹标记
	private int pickedUpOvershield = 0;					// 拾取到过盾的标记
	private int pickedUpNitrogen = 0;					// 拾取到加速的标记
	/// <summary>
	/// Written by other code as screen coordinates with y measured from the bottom; Update converts
	/// it to GUI coordinates once per pickup and then moves it along the fly-in path.
	/// </summary>
	public static Vector2 propPosition = Vector2.zero;	// 拾取到的道具位置；[x, y]
	/// <summary>
	/// Static one-shot flag raised by other code; Update consumes it and clears it on the same
	/// frame.
	/// </summary>
	public static bool pickedUpProp = false;			// 拾取到道具标记
	/// <summary>
	/// 0 means no fly-in animation; OnGUI draws the flying icon only for values 1 and 2.
	/// </summary>
	private int increasingProp = 0;						// 道具增加 1-导弹；2-加速
	private bool isPropFlashing;						// 道具按钮闪烁
	private float propFlashingAlpha;					// 道具按钮闪烁值
	private bool propFlashingAlphaIncrease;				// 道具按钮闪烁值增加
	private float nextPropFlashingTime;					// 下次闪烁开始时间
	private float nextDangerousTime;					// 下次危险提示文本显示时间
	/// <summary>
	/// Counts warning blink steps; OnGUI shows the warning only while this is below 8, and shows
	/// the arrow image only on odd steps.
	/// </summary>
	private int showMissileDangerous = 0;				// 显示危险提示文本次数
	private float missileCDStartTime;					// 导弹CD开始时间
	private float overshieldCDStartTime;				// 过盾CD开始时间
	private float nitrogenCDStartTime;					// 加速CD开始时间
	/// <summary>
	/// 0 means the player's missile has not yet been seen to end during the current cooldown;
	/// LaunchMissile clears it on every launch.
	/// </summary>
	private float missileExplodeTime;					// 导弹爆炸时间

	/// <summary>
	/// Static so that the static GameContinue can clear these flags; both are reset in OnEnable.
	/// </summary>
	private static bool showBuyProps = false;			// 是否显示道具购买界面标记
	private static bool showPause = false;				// 是否显示暂停界面标记
	private static int showBuyItem = -1;				// 购买物品的索引

	private int playedCount;							// 已玩完整场次数
	private int nitrogenCount;							// 氮气数量
	private int missileCount;							// 导弹数量
	private int overshieldCount;							// 过盾数量
	private int goonFirstCount;							// 连续第一次数

	private void Awake()
	{
		// These textures are loaded by path rather than set in the Inspector, so Awake must run
		// before Start reads their sizes.
		play_informationImage = Resources.Load(Config.texturesPath + "/play/play_information") as Texture2D;
		play_prompt[0] = Resources.Load(Config.texturesPath + "/play/play_prompt_2") as Texture2D;
		play_prompt[1] = Resources.Load(Config.texturesPath + "/play/play_prompt_3") as Texture2D;
		play_prompt[2] = Resources.Load(Config.texturesPath + "/play/play_prompt_4") as Texture2D;
		// The final-lap prompt goes in the last slot because OnGUI indexes play_prompt[Length - 1]
		// for it.
		play_prompt[3] = Resources.Load(Config.texturesPath + "/play/play_prompt_1") as Texture2D;
		prop_hint = Resources.Load(Config.texturesPath + "/play/play_prompt_5") as Texture2D;
		pause_logo = Resources.Load(Config.texturesPath + "/pause/pause_logo") as Texture2D;

		playInformationTextStyle.font = font;
		// Font sizes are multiplied by the GUIConfig scaling factors so text grows with the
		// layout; the cast truncates, so a factor of 0.5 turns 36 into 18.
		playInformationTextStyle.fontSize = (int)(36f * GUIConfig.scalingX);
		playInformationTextStyle.normal.textColor = Color.white;
		playInformationTextStyle.fontStyle = FontStyle.Italic;

		gearTextStyle.font = font;
		gearTextStyle.fontSize = (int)(62f * GUIConfig.scalingY);
		gearTextStyle.normal.textColor = new Color(81.0f / 255.0f, 11.0f / 255.0f, 0);
		gearTextStyle.alignment = TextAnchor.MiddleCenter;

		speedValueStyle.font = font;
		speedValueStyle.fontSize = (int)(30f * GUIConfig.scalingY);
		speedValueStyle.normal.textColor = Color.white;
		speedValueStyle.fontStyle = FontStyle.Italic;
		speedValueStyle.alignment = TextAnchor.MiddleRight;

		speedTextStyle.font = font;
		speedTextStyle.fontSize = (int)(30f * GUIConfig.scalingY);
		speedTextStyle.normal.textColor = new Color(245.0f / 255.0f, 147.0f / 255.0f, 7.0f / 255.0f);
		speedTextStyle.fontStyle = FontStyle.Italic;
		speedTextStyle.alignment = TextAnchor.MiddleRight;

		daojuTextStyle.font = font;
		daojuTextStyle.fontSize = (int)(27f * GUIConfig.scalingY);
		daojuTextStyle.normal.textColor = Color.white;
		daojuTextStyle.fontStyle = FontStyle.Italic;
		daojuTextStyle.alignment = TextAnchor.LowerCenter;

		priceTextStyle.font = font;
		priceTextStyle.fontSize = (int)(37f * GUIConfig.scalingX);
		priceTextStyle.normal.textColor = new Color(210.0f / 255.0f, 210.0f / 255.0f, 210.0f / 255.0f);
		priceTextStyle.fontStyle = FontStyle.Italic;
		priceTextStyle.alignment = TextAnchor.MiddleCenter;

		// Ties the missile's lifetime to the missile cooldown, so one launch cannot outlast its
		// own cooldown window.
		Missile.lifeTime = missileCDTime;

		// Mirrors the saved counts into Config before any drawing; OnGUI labels and the flashing
		// check read Config, while the launch methods read the saved value again.
		Config.missileCount = GameDataSys.GetInt(GameDataKey.missileCount.ToString(), 0);
		Config.overshieldCount = GameDataSys.GetInt(GameDataKey.overshieldCount.ToString(), 0);
		Config.nitrogenCount = GameDataSys.GetInt(GameDataKey.nitrogenCount.ToString(), 0);
	}

	private void Start()
	{
		// Lap total comes from the selected road's entry; OnEnable repeats this because the road
		// may change between activations.
		totalCircleCount = StaticConfig.Road[Config.selectedRoad].Laps;
		cycleCountText = string.Format("{0}/{1}", currCycleIndex, totalCircleCount);
		playedCount = GameDataSys.GetInt(GameDataKey.playCount.ToString(), 0);
		nitrogenCount = GameDataSys.GetInt(GameDataKey.nitrogenCount.ToString(), 0);
		missileCount = GameDataSys.GetInt(GameDataKey.missileCount.ToString(), 0);
		overshieldCount = GameDataSys.GetInt(GameDataKey.overshieldCount.ToString(), 0);
		goonFirstCount = GameDataSys.GetInt(GameDataKey.goonFirstCount.ToString(), 0);
		
		// The header is scaled by scalingX on both axes to keep its aspect ratio; the three text
		// fields below are fixed fractions of its width.
		rectHeader = new Rect(0, 0, play_informationImage.width * GUIConfig.scalingX, play_informationImage.height * GUIConfig.scalingX);

		rectPlayerPosition = new Rect(rectHeader.width * 0.16f, rectHeader.height * 0.0f, rectHeader.width * 0.1f, rectHeader.height);
		rectTimeText = new Rect(rectHeader.width * 0.44f, rectHeader.height * 0.0f, rectHeader.width * 0.1f, rectHeader.height);
		rectCircleNum = new Rect(rectHeader.width * 0.86f, rectHeader.height * 0.0f, rectHeader.width * 0.1f, rectHeader.height);

		// The speed dial is anchored to the bottom-left: 1% in from the left and its bottom edge
		// at 98% of the screen height.
		rectDial = new Rect(Screen.width * 0.01f, Screen.height * 0.98f - play_dialImage.height * GUIConfig.scalingY,
		                    play_dialImage.width * GUIConfig.scalingY, play_dialImage.height * GUIConfig.scalingY);
		// Speed value and unit sit at fixed pixel offsets inside the dial, scaled by scalingY like
		// the dial itself, so they keep their place on any screen size.
		rectSpeedValue = new Rect(rectDial.xMin + 116 * GUIConfig.scalingY, rectDial.yMin + 52 * GUIConfig.scalingY, 61 * GUIConfig.scalingY, 30 * GUIConfig.scalingY);
		rectSpeedText = new Rect(rectDial.xMin + 177 * GUIConfig.scalingY, rectDial.yMin + 52 * GUIConfig.scalingY, 76 * GUIConfig.scalingY, 30 * GUIConfig.scalingY);
		rectGearLevel = new Rect(rectDial.xMin, rectDial.yMin, 80 * GUIConfig.scalingY, rectDial.height);
		// Size of one speed bar segment; DrawSpeed steps this rect to the right for each of its 24
		// segments.
		rectBlueRibbon = new Rect(rectDial.xMin + rectDial.width * 0.265f, rectDial.yMin + rectDial.height * 0.118f, play_blue_downImage.width * GUIConfig.scalingY, play_blue_downImage.height * GUIConfig.scalingY);

		// The pause button's right edge sits at 97% of the screen width, so its x subtracts the
		// scaled texture width.
		rectPauseBtn = new Rect(Screen.width * 0.97f - playBtnPauseStyle.normal.background.width * GUIConfig.scalingY,
		                        Screen.height * 0.02f,
		                        playBtnPauseStyle.normal.background.width * GUIConfig.scalingY,
		                        playBtnPauseStyle.normal.background.height * GUIConfig.scalingY);

		prop_hintRect = new Rect((Screen.width - prop_hint.width * GUIConfig.scalingX) / 2, Screen.height * 0.2f, prop_hint.width * GUIConfig.scalingX, prop_hint.height * GUIConfig.scalingX);
		rectPlayPrompt = new Rect((Screen.width - play_prompt[0].width * GUIConfig.scalingX) / 2, Screen.height * 0.2f, play_prompt[0].width * GUIConfig.scalingX, play_prompt[0].height * GUIConfig.scalingX);
		// The middle lamp is centered first; lamps 0 and 2 are then placed one lamp width to its
		// left and right, so this line must run before the next two.
		play_lampRect[1] = new Rect((Screen.width - 108 * GUIConfig.scalingX) / 2, Screen.height * 0.2f, play_lamp_1.width * GUIConfig.scalingX, play_lamp_1.height * GUIConfig.scalingX);
		play_lampRect[0]= new Rect(play_lampRect[1].x - play_lampRect[1].width, play_lampRect[1].y, play_lampRect[1].width, play_lampRect[1].height);
		play_lampRect[2]= new Rect(play_lampRect[1].x + play_lampRect[1].width, play_lampRect[1].y, play_lampRect[1].width, play_lampRect[1].height);
		play_dangerous1Rect = new Rect((Screen.width - play_dangerous1.width * GUIConfig.scalingX) / 2, Screen.height * 0.15f, play_dangerous1.width * GUIConfig.scalingX, play_dangerous1.height * GUIConfig.scalingX);
		// The arrow image is centered vertically inside the warning banner's height, so it relies
		// on play_dangerous1Rect being computed first.
		play_dangerous2Rect = new Rect((Screen.width - play_dangerous2.width * GUIConfig.scalingX) / 2, Screen.height * 0.15f + (play_dangerous1Rect.height - play_dangerous2.height * GUIConfig.scalingX) / 2, play_dangerous2.width * GUIConfig.scalingX, play_dangerous2.height * GUIConfig.scalingX);

		// On-screen steering keys sit 15 px in from each side edge; OnGUI draws them only in
		// button mode.
		btnKey_leftRect = new Rect(15, Screen.height * 0.72f, btnKey_left.width * GUIConfig.scalingX, btnKey_left.height * GUIConfig.scalingY);
		btnKey_rightRect = new Rect(Screen.width - btnKey_right.width * GUIConfig.scalingX - 15, Screen.height * 0.72f, btnKey_right.width * GUIConfig.scalingX, btnKey_right.height * GUIConfig.scalingY);

		pause_bgRect = new Rect(0, 0, Screen.width, Screen.height);
		pause_logoRect = new Rect((Screen.width - pause_logo.width * GUIConfig.scalingX) * 0.5f, 170 * GUIConfig.scalingY, pause_logo.width * GUIConfig.scalingX, pause_logo.height * GUIConfig.scalingY);
		pause_btn_jixu_normalRect = new Rect((Screen.width - pause_btn_jixu_normal.normal.background.width * GUIConfig.scalingX) * 0.5f, 330 * GUIConfig.scalingY, pause_btn_jixu_normal.normal.background.width * GUIConfig.scalingX, pause_btn_jixu_normal.normal.background.height * GUIConfig.scalingY);
		pause_btn_home_normalRect = new Rect(Screen.width * 0.31f - gameover_btn_home_normal.normal.background.width * GUIConfig.scalingX * 0.5f, 520 * GUIConfig.scalingY, gameover_btn_home_normal.normal.background.width * GUIConfig.scalingX, gameover_btn_home_normal.normal.background.height * GUIConfig.scalingY);
		pause_btn_moto_normalRect = new Rect((Screen.width - pause_btn_moto_normal.normal.background.width * GUIConfig.scalingX) * 0.5f, 520 * GUIConfig.scalingY, pause_btn_moto_normal.normal.background.width * GUIConfig.scalingX, pause_btn_moto_normal.normal.background.height * GUIConfig.scalingY);
		pause_btn_chongxin_normalRect = new Rect(Screen.width * 0.69f - gameover_btn_chongxin_normal.normal.background.width * GUIConfig.scalingX * 0.5f, 520 * GUIConfig.scalingY, gameover_btn_chongxin_normal.normal.background.width * GUIConfig.scalingX, gameover_btn_chongxin_normal.normal.background.height * GUIConfig.scalingY);
		
		// Background and buttons of the purchase panel use fixed reference coordinates scaled per
		// axis; the six price buttons form a 3 x 2 grid.
		buy_bgRect = new Rect(0, 0, buy_bg.width * GUIConfig.scalingX, buy_bg.height * GUIConfig.scalingY);
		buy_btn_closeRect = new Rect(1042 * GUIConfig.scalingX, 100 * GUIConfig.scalingY, buy_btn_close.normal.background.width * GUIConfig.scalingX, buy_btn_close.normal.background.height * GUIConfig.scalingX);
		buy_btn_priceRect[0] = new Rect(190 * GUIConfig.scalingX, 297 * GUIConfig.scalingY, buy_btn_price.normal.background.width * GUIConfig.scalingX, buy_btn_price.normal.background.height * GUIConfig.scalingY);
		buy_btn_priceRect[1] = new Rect(190 * GUIConfig.scalingX, 560 * GUIConfig.scalingY, buy_btn_price.normal.background.width * GUIConfig.scalingX, buy_btn_price.normal.background.height * GUIConfig.scalingY);
		buy_btn_priceRect[2] = new Rect(512 * GUIConfig.scalingX, 297 * GUIConfig.scalingY, buy_btn_price.normal.background.width * GUIConfig.scalingX, buy_btn_price.normal.background.height * GUIConfig.scalingY);
		buy_btn_priceRect[3] = new Rect(512 * GUIConfig.scalingX, 560 * GUIConfig.scalingY, buy_btn_price.normal.background.width * GUIConfig.scalingX, buy_btn_price.normal.background.height * GUIConfig.scalingY);
		buy_btn_priceRect[4] = new Rect(831 * GUIConfig.scalingX, 297 * GUIConfig.scalingY, buy_btn_price.normal.background.width * GUIConfig.scalingX, buy_btn_price.normal.background.height * GUIConfig.scalingY);
		buy_btn_priceRect[5] = new Rect(831 * GUIConfig.scalingX, 560 * GUIConfig.scalingY, buy_btn_price.normal.background.width * GUIConfig.scalingX, buy_btn_price.normal.background.height * GUIConfig.scalingY);
		// Each price label keeps its button's size but is shifted 8 scaled pixels to the left, so
		// it needs buy_btn_priceRect filled first.
		for (int i = 0; i < priceTextRect.Length; i++) {
			priceTextRect[i] = new Rect(buy_btn_priceRect[i].x - 8f * GUIConfig.scalingX, buy_btn_priceRect[i].y, buy_btn_priceRect[i].width, buy_btn_priceRect[i].height);
		}
	}

	/// <summary>
	/// 每次显示GUI时调用
	/// </summary>
	private void OnEnable()
	{
		#region 初始化状态
		// Unity calls this each time the object is activated, and GUIRestart calls it directly, so
		// every per-race value is reset here, not in Start.
		gameoverTime = 0;
		currCycleIndex = 1;
		showCycleTime = 0f;
		showCycleCount = false;

		showBuyProps = false;
		showPause = false;
		litLightCount = -1;
		engineStarted = false;
		backMusicStarted = false;
		motoReadyTime = 0f;
		missileCDStartTime = 0f;
		overshieldCDStartTime = 0f;
		nitrogenCDStartTime = 0f;
		missileCDIndex = -1;
		overshieldCDIndex = -1;
		nitrogenCDIndex = -1;
		pickedUpMissile = 0;
		pickedUpOvershield = 0;
		pickedUpNitrogen = 0;
		showNetworkWindow = false;
		showBuyItem = -1;
		
		isPropFlashing = false;
		// The first check for the item-button flash happens 10 s into the race.
		nextPropFlashingTime = Time.time + 10;
		propFlashingAlpha = 1f;
		propFlashingAlphaIncrease = false;
		
		// Multiplier from the motorcycle's speed value to the number on the dial, chosen per
		// selected motorcycle.
		speedScale = Config.speedScale[Config.selectedMoto];
		totalCircleCount = StaticConfig.Road[Config.selectedRoad].Laps;
		cycleCountText = string.Format("{0}/{1}", currCycleIndex, totalCircleCount);
		#endregion

		#region 按钮（重力感应模式）
		// Tilt-mode layout is always computed first; the button-mode block below overwrites the
		// same fields when tilt mode is off.
		rectMissile = new Rect(Screen.width * 0.97f - playBtnMissileStyle.normal.background.width * GUIConfig.scalingY,
		                       Screen.height * 0.6f,
		                       playBtnMissileStyle.normal.background.width * GUIConfig.scalingY,
		                       playBtnMissileStyle.normal.background.height * GUIConfig.scalingY);
		rectOvershield = new Rect(Screen.width * 0.97f - playBtnOvershieldStyle.normal.background.width * GUIConfig.scalingY,
		                          Screen.height * 0.6f,
		                          playBtnOvershieldStyle.normal.background.width * GUIConfig.scalingY,
		                          playBtnOvershieldStyle.normal.background.height * GUIConfig.scalingY);
		rectNitrogen = new Rect(Screen.width * 0.97f - playBtnNitrogenStyle.normal.background.width * GUIConfig.scalingY,
		                        Screen.height * 0.78f,
		                        playBtnNitrogenStyle.normal.background.width * GUIConfig.scalingY,
		                        playBtnNitrogenStyle.normal.background.height * GUIConfig.scalingY);
		// Each cooldown overlay is centered inside its button rect.
		rectMissileCD = new Rect(rectMissile.x + (rectMissile.width - cd[0].width * GUIConfig.scalingY) / 2,
		                         Screen.height * 0.6f + (rectMissile.height - cd[0].height * GUIConfig.scalingY) / 2,
		                         cd[0].width * GUIConfig.scalingY, cd[0].height * GUIConfig.scalingY);
		rectOvershieldCD = new Rect(rectOvershield.x + (rectOvershield.width - cd[0].width * GUIConfig.scalingY) / 2,
		                            Screen.height * 0.6f + (rectOvershield.height - cd[0].height * GUIConfig.scalingY) / 2,
		                            cd[0].width * GUIConfig.scalingY, cd[0].height * GUIConfig.scalingY);
		rectNitrogenCD = new Rect(rectNitrogen.x + (rectNitrogen.width - cd[0].width * GUIConfig.scalingY) / 2,
		                          Screen.height * 0.78f + (rectNitrogen.height - cd[0].height * GUIConfig.scalingY) / 2,
		                          cd[0].width * GUIConfig.scalingY, cd[0].height * GUIConfig.scalingY);

		// Item count labels fill the lower-left part of each button (43% of its width, from 53% of
		// its height down).
		rectMissileCount = new Rect(rectMissile.x, rectMissile.y + rectMissile.height * 0.53f, rectMissile.width * 0.43f, rectMissile.height * 0.45f);
		rectOvershieldCount = new Rect(rectOvershield.x, rectOvershield.y + rectOvershield.height * 0.53f, rectOvershield.width * 0.43f, rectOvershield.height * 0.45f);
		rectNitrogenCount = new Rect(rectNitrogen.x, rectNitrogen.y + rectNitrogen.height * 0.53f, rectNitrogen.width * 0.43f, rectNitrogen.height * 0.45f);

		// The hint frame width is scaled by scalingY for its x offset but by scalingX for its
		// size.
		prop_hint_kuangRect = new Rect(Screen.width * 0.97f - prop_hint_kuang.width * GUIConfig.scalingY, Screen.height * 0.43f,
		                               prop_hint_kuang.width * GUIConfig.scalingX, prop_hint_kuang.height * GUIConfig.scalingY);
		#endregion

		#region 按钮（按钮模式
		// Button mode moves the item buttons higher on the screen, from 0.6 and 0.78 of the height
		// to 0.35 and 0.53, and moves the hint frame to 0.4.
		if (!Config.isGravityMode) {
			rectMissile = new Rect(Screen.width * 0.97f - playBtnMissileStyle.normal.background.width * GUIConfig.scalingY,
			                       Screen.height * 0.35f,
			                       playBtnMissileStyle.normal.background.width * GUIConfig.scalingY,
			                       playBtnMissileStyle.normal.background.height * GUIConfig.scalingY);
			rectOvershield = new Rect(Screen.width * 0.97f - playBtnOvershieldStyle.normal.background.width * GUIConfig.scalingY,
			                          Screen.height * 0.35f,
			                          playBtnOvershieldStyle.normal.background.width * GUIConfig.scalingY,
			                          playBtnOvershieldStyle.normal.background.height * GUIConfig.scalingY);
			rectNitrogen = new Rect(Screen.width * 0.97f - playBtnNitrogenStyle.normal.background.width * GUIConfig.scalingY,
			                        Screen.height * 0.53f,
			                        playBtnNitrogenStyle.normal.background.width * GUIConfig.scalingY,
			                        playBtnNitrogenStyle.normal.background.height * GUIConfig.scalingY);
			rectMissileCD = new Rect(rectMissile.x + (rectMissile.width - cd[0].width * GUIConfig.scalingY) / 2,
			                         Screen.height * 0.35f + (rectMissile.height - cd[0].height * GUIConfig.scalingY) / 2,
			                         cd[0].width * GUIConfig.scalingY, cd[0].height * GUIConfig.scalingY);
			rectOvershieldCD = new Rect(rectOvershield.x + (rectOvershield.width - cd[0].width * GUIConfig.scalingY) / 2,
			                            Screen.height * 0.35f + (rectOvershield.height - cd[0].height * GUIConfig.scalingY) / 2,
			                            cd[0].width * GUIConfig.scalingY, cd[0].height * GUIConfig.scalingY);
			rectNitrogenCD = new Rect(rectNitrogen.x + (rectNitrogen.width - cd[0].width * GUIConfig.scalingY) / 2,
			                          Screen.height * 0.53f + (rectNitrogen.height - cd[0].height * GUIConfig.scalingY) / 2,
			                          cd[0].width * GUIConfig.scalingY, cd[0].height * GUIConfig.scalingY);
			
			rectMissileCount = new Rect(rectMissile.x, rectMissile.y + rectMissile.height * 0.53f, rectMissile.width * 0.43f, rectMissile.height * 0.45f);
			rectOvershieldCount = new Rect(rectOvershield.x, rectOvershield.y + rectOvershield.height * 0.53f, rectOvershield.width * 0.43f, rectOvershield.height * 0.45f);
			rectNitrogenCount = new Rect(rectNitrogen.x, rectNitrogen.y + rectNitrogen.height * 0.53f, rectNitrogen.width * 0.43f, rectNitrogen.height * 0.45f);
			
			prop_hint_kuangRect = new Rect(Screen.width * 0.97f - prop_hint_kuang.width * GUIConfig.scalingY, Screen.height * 0.4f,
			                               prop_hint_kuang.width * GUIConfig.scalingX, prop_hint_kuang.height * GUIConfig.scalingY);
		}
		#endregion
	}

	private void Update()
	{
		#region ESC键响应
		// Escape toggles: it closes whichever overlay is open, or pauses if none is; returning
		// early skips the rest of the frame's updates.
		if (Config.allowPageReturn && Input.GetKeyDown(KeyCode.Escape)) {
			if (showBuyProps || showPause) {
				GameContinue();
			} else {
				GUIPause();
			}
			return;
		}
		#endregion

		#region 道具冲击效果
		// Clear the shared flag at once so one pickup is handled only once even if the fly-in
		// lasts many frames.
		if (pickedUpProp) {
			pickedUpProp = false;
			// Riders in 1st or 2nd place always get a missile and the last-place rider always gets
			// nitrogen; everyone else gets a missile with 70% chance, since Random.Range(0, 100)
			// gives 0..99 and 70 of those values are 30 or more.
			if (MotoAI.PlayerPosition <= 2) {
				increasingProp = 1;
			} else if (MotoAI.PlayerPosition >= MotoAI.MotoCount) {
				increasingProp = 2;
			} else {
				increasingProp = Random.Range(0, 100) >= 30 ? 1 : 2;
			}
			if (increasingProp == 1) {
				pickedUpMissile++;
			} else {
				pickedUpNitrogen++;
			}
			// Turns the pickup point into the top-left of a button-sized icon centered on it,
			// flipping y to GUI space; for example (400, 300) with a 100 x 100 button on a
			// 720-high screen becomes (350, 370).
			propPosition = new Vector2(propPosition.x - rectMissile.width / 2, Screen.height - propPosition.y - rectMissile.height / 2);
		}
		if (increasingProp > 0) {
			if (increasingProp == 1) {
				// Extends the straight line from the current position to the button's top-left
				// corner by 70 px in x, so the lerp target lies beyond xMin and x is sure to pass
				// xMin, which ends the animation.
				float y = 70f / (rectMissile.xMin - propPosition.x) * (rectMissile.yMin - propPosition.y);
				// Each frame covers 2 * deltaTime of the remaining distance (about 3% at 60 fps),
				// so the icon moves fast at first and slows as it nears the button.
				Vector2 newPosition = Vector2.Lerp(propPosition, new Vector2(rectMissile.xMin + 70f, rectMissile.yMin + y), 2f * Time.deltaTime);
				if (newPosition.x >= rectMissile.xMin) {
					increasingProp = 0;
				} else {
					propPosition = newPosition;
				}
			} else if (increasingProp == 2) {
				float y = 70f / (rectNitrogen.xMin - propPosition.x) * (rectNitrogen.yMin - propPosition.y);
				Vector2 newPosition = Vector2.Lerp(propPosition, new Vector2(rectNitrogen.xMin + 70f, rectNitrogen.yMin + y), 2f * Time.deltaTime);
				if (propPosition.x >= rectNitrogen.xMin) {
					increasingProp = 0;
				} else {
					propPosition = newPosition;
				}
			} else {
				increasingProp = 0;
			}
		}
		#endregion

		#region 赛车就绪
		// The light sequence runs only once all riders are ready, and stops updating once
		// litLightCount reaches 4.
		if (MotoAI.AllMotoReady && litLightCount < 4) {
			if (litLightCount < 0) {
				litLightCount = 0;
				motoReadyTime = Time.time;
				// Music starts at the moment the riders become ready; the backMusicStarted guard
				// stops a second start if this branch runs again.
				if (litLightCount == 0 && !backMusicStarted) {
					backMusicStarted = true;
					GameSounds.PlayGameMusic();
				}
			} else {
				// This test uses the value from the previous frame, so the engine-start sound
				// plays on the first frame after one whole second has passed.
				if (litLightCount == 1 && !engineStarted) {
					engineStarted = true;
					GameSounds.PlayEngineStart();
				}
				// Whole seconds since the riders became ready: ready at t = 10 and now t = 12.4
				// gives 2. OnGUI shows lamp_1 at 0 and 3 and lamp_2 at 1 and 2.
				litLightCount = (int)(Time.time - motoReadyTime);
				// After three seconds the race starts once, with the lamp sound and the selected
				// motorcycle's engine loop.
				if (litLightCount >= 3 && !MotoAI.GameStarted) {
					MotoAI.GameStarted = true;
					GameSounds.PlayLamp();
					GameSounds.PlayEngine(Config.selectedMoto);
				}
			}
		}
		#endregion

		#region 导弹危险提示
		if (Missile.isAfterPlayer) {
			// A gap of more than 2 s since the last step restarts the blink sequence at 1;
			// otherwise the step count advances about every 2 * dangerousInterval (0.3 s), because
			// nextDangerousTime is pushed one interval ahead each time.
			if (Time.time > nextDangerousTime + 2f) {
				nextDangerousTime = Time.time + dangerousInterval;
				showMissileDangerous = 1;
			} else if (Time.time > nextDangerousTime + dangerousInterval) {
				nextDangerousTime = Time.time + dangerousInterval;
				showMissileDangerous++;
			}
		}
		#endregion

		#region 比赛结束计时
		// gameoverTime near 0 means the race is still running; the first frame that sees
		// IsGameOver records the time and returns, and 1.8 s later GameOver switches screens.
		if (gameoverTime < 0.001f) {
			if (MotoAI.IsGameOver) {
				gameoverTime = Time.time;
				return;
			}
		} else if (Time.time > gameoverTime + 1.8f) {
			GameOver();
			return;
		}
		#endregion

		#region 最后圈提示
		// While the lap prompt is active, it is visible whenever the whole number of half-seconds
		// elapsed is even: at 1.3 s (int)2.6 = 2 shows it, at 1.7 s 3 hides it. After 4 s it is
		// turned off.
		if (showCycleTime > 0.001f) {
			showCycleCount = ((int)((Time.time - showCycleTime) * 2f) % 2 == 0);
			if (Time.time - showCycleTime > 4.0005f) {
				showCycleCount = false;
				showCycleTime = 0f;
			}
		} else if (MotoAI.PlayerCycleIndex > currCycleIndex) {
			showCycleTime = Time.time;
			currCycleIndex = MotoAI.PlayerCycleIndex;
			cycleCountText = string.Format("{0}/{1}", currCycleIndex, totalCircleCount);
			GameSounds.PlayCycleChange();

			// Entering the final lap checks the interstitial-ad threshold. It reads the played
			// count plus one without saving it, because the saved count goes up only in GameOver
			// or GUIRestart.
			if (currCycleIndex == totalCircleCount) {
				int playedCount = GameDataSys.GetInt(GameDataKey.playCount.ToString(), 0) + 1;
				int nextPlayCountShowAD = GameDataSys.GetInt(GameDataKey.nextPlayCountShowAD.ToString(), 4);
				if (playedCount >= nextPlayCountShowAD) {
					// The next threshold is 3, 4 or 5 races later, since the integer Random.Range
					// excludes 6; with no saved value the first threshold is 4.
					nextPlayCountShowAD = playedCount + Random.Range(3, 6);
					GameDataSys.SetInt(GameDataKey.nextPlayCountShowAD.ToString(), nextPlayCountShowAD);
					GameDataSys.Flush();
					AdMob.requestInterstital();
				}
			}
		}
		#endregion

		#region 导弹、过盾、加速CD
		if (missileCDIndex >= 0) {
			// Frame index grows linearly from 0 to cd.Length-1 over the cooldown: with 7 frames
			// and 6 s, 2.5 s elapsed gives 2.5 / 6 * 6 = 2.
			int index = (int)((Time.time - missileCDStartTime) / missileCDTime * (cd.Length - 1));
			if (index < cd.Length) {
				if (index < cd.Length - 1) {
					// Once the player's missile is gone after the first frame, the cooldown stops
					// following time and blinks instead.
					if (index > 0 && !Missile.isPlayerMissileAlive) {	// 导弹进入爆炸阶段
						if (missileExplodeTime < 0.001f) {
							missileExplodeTime = Time.time;
						}
						// Counts seventh-of-a-second steps from the moment the missile ended;
						// after 7 steps (1 s) the cooldown clears and another missile can be
						// launched.
						int count = (int)((Time.time - missileExplodeTime) * 7);
						if (count >= 7) {
							missileCDIndex = -1;
						} else {
							index = (int)((missileExplodeTime - missileCDStartTime) / missileCDTime * (cd.Length - 1));
							// Even steps show the frame that was current when the missile ended;
							// odd steps use cd.Length, which OnGUI does not draw, so the frame
							// blinks.
							missileCDIndex = ((count % 2 == 0) ? index : cd.Length);
						}
					} else {
						missileCDIndex = index;
					}
				} else {
					// In this window start + CD - now is negative, so the float remainder lies in
					// (-2, 0] and truncates to -1 or 0. That gives cd.Length-1 (drawn) or
					// cd.Length (blank), switching every 0.1 s until index reaches cd.Length.
					missileCDIndex = (int)((missileCDStartTime + missileCDTime - Time.time) * 10f % 2f) + cd.Length;
				}
			} else {
				missileCDIndex = -1;
			}
		}
		// The overshield and nitrogen cooldowns follow the same timeline as the missile, without
		// the early blinking phase.
		if (overshieldCDIndex >= 0) {
			int index = (int)((Time.time - overshieldCDStartTime) / overshieldCDTime * (cd.Length - 1));
			if (index < cd.Length) {
				if (index < cd.Length - 1) {
					overshieldCDIndex = index;
				} else {
					overshieldCDIndex = (int)((overshieldCDStartTime + overshieldCDTime - Time.time) * 10f % 2f) + cd.Length;
				}
			} else {
				overshieldCDIndex = -1;
			}
		}
		if (nitrogenCDIndex >= 0) {
			int index = (int)((Time.time - nitrogenCDStartTime) / nitrogenCDTime * (cd.Length - 1));
			if (index < cd.Length) {
				if (index < cd.Length - 1) {
					nitrogenCDIndex = index;
				} else {
					nitrogenCDIndex = (int)((nitrogenCDStartTime + nitrogenCDTime - Time.time) * 10f % 2f) + cd.Length;
				}
			} else {
				nitrogenCDIndex = -1;
			}
		}
		#endregion

		#region 道具按钮闪烁
		// Every 10 s the item buttons may flash for 1.5 s, to point at the purchase option when
		// the player has nothing to use.
		if (Time.time > nextPropFlashingTime) {
			if (Time.time >= nextPropFlashingTime + 1.5f) {
				nextPropFlashingTime = Time.time + 10f;
				isPropFlashing = false;
				propFlashingAlpha = 1f;
			} else if (!isPropFlashing) {
				if (pickedUpMissile > 0 || pickedUpOvershield > 0 || pickedUpNitrogen > 0 ||
					Config.nitrogenCount > 0 || Config.overshieldCount > 0 || Config.missileCount > 0 ||
					missileCDIndex >= 0 || overshieldCDIndex >= 0 || nitrogenCDIndex >= 0) {
					nextPropFlashingTime = Time.time + 10;
				} else {
					isPropFlashing = true;
				}
			} else if (propFlashingAlphaIncrease) {
				propFlashingAlpha += Time.deltaTime * 3f;
				if (propFlashingAlpha >= 1f) {
					propFlashingAlphaIncrease = false;
				}
			} else {
				propFlashingAlpha -= Time.deltaTime * 3f;
				if (propFlashingAlpha <= 0f) {
					propFlashingAlphaIncrease = true;
				}
			}
		}
		#endregion
	}

	private int currCycleIndex = 1;					// 当前圈数
	private string cycleCountText = string.Empty;
	private int totalCircleCount = 1;
	/// <summary>
	/// -1 before all riders are ready, 0..3 during the light sequence, and 4 or more once the
	/// sequence is over and the lamps are hidden.
	/// </summary>
	private int litLightCount = -1;					// 开始时起始灯
	private float speedScale = 1.2f;

	private int gearLevel = 1;
	// 当前速度值
	private void DrawSpeed()
	{
		GUI.DrawTexture(rectDial, play_dialImage);
		// The speed value is scaled by speedScale and formatted with no decimals.
		GUI.Label(rectSpeedValue, string.Format("{0:0.}", MotoControl.SpeedMS * speedScale), speedValueStyle);
		GUI.Label(rectSpeedText, "km/h", speedTextStyle);

		// The gear is recomputed at most once per second so the number does not flicker; for
		// example a speed value of 45 gives gear 2.
		if (Time.time > lastTime) {
			lastTime = Time.time + 1f;
			if (MotoControl.SpeedMS <= 30) {
				gearLevel = 1;
			} else if (MotoControl.SpeedMS <= 60) {
				gearLevel = 2;
			} else if (MotoControl.SpeedMS <= 90) {
				gearLevel = 3;
			} else if (MotoControl.SpeedMS <= 120) {
				gearLevel = 4;
			} else {
				gearLevel = 5;
			}
		}
		GUI.Label(rectGearLevel, string.Format("{0}", gearLevel), gearTextStyle);

		// Lit segments scale linearly so 130 lights all 24: a speed of 65 lights 12, all of them
		// blue. Segments 0-11 are blue, 12-17 yellow and 18-23 red.
		nLevel = (int)(MotoControl.SpeedMS * 24f / 130);
		for (int i = 0; i < 24; i++) {
			// Segments are spaced 1.3 segment widths apart plus one pixel, starting from
			// rectBlueRibbon.
			Rect rect = new Rect(rectBlueRibbon.xMin + rectBlueRibbon.width * 1.3f * i + 1, rectBlueRibbon.yMin, rectBlueRibbon.width, rectBlueRibbon.height);
			if (i < nLevel) {
				if (i < 12) {
					GUI.DrawTexture(rect, play_blue_upImage);
				} else if (i < 18) {
					GUI.DrawTexture(rect, play_yellow_upImage);
				} else {
					GUI.DrawTexture(rect, play_red_upImage);
				}
			} else {
				if (i < 12) {
					GUI.DrawTexture(rect, play_blue_downImage);
				} else if (i < 18) {
					GUI.DrawTexture(rect, play_yellow_downImage);
				} else {
					GUI.DrawTexture(rect, play_red_downImage);
				}
			}
		}
	}

	// 是否显示网络无连接提示
	private bool showNetworkWindow = false;
	/// <summary>
	/// Number of lit speed segments, set in DrawSpeed.
	/// </summary>
	private int nLevel;												// 时速表档位
	/// <summary>
	/// Game time at which DrawSpeed next recomputes the gear.
	/// </summary>
	private float lastTime;											// 时速表计时器

	private void OnGUI()
	{
		#region 游戏信息
		// Drawing order sets the layering: the header and race information first, then the dial
		// and buttons, and the overlays last so they cover everything.
		GUI.DrawTexture(rectHeader, play_informationImage);
		if (!Config.isGravityMode) {
			GUI.DrawTexture(btnKey_leftRect, btnKey_left);
			GUI.DrawTexture(btnKey_rightRect, btnKey_right);
		}
		if (showCycleCount) {
			// Lap 2 uses play_prompt[0], lap 3 uses [1] and so on; lap 1 shows nothing, and the
			// final lap uses the last element.
			if (currCycleIndex > 1 && currCycleIndex < totalCircleCount) {
				GUI.DrawTexture(rectPlayPrompt, play_prompt[currCycleIndex - 2]);
			} else if (currCycleIndex == totalCircleCount) {
				GUI.DrawTexture(rectPlayPrompt, play_prompt[play_prompt.Length - 1]);
			}
		}
		// 获得道具冲击至按钮位置效果
		if (increasingProp == 1) {
			GUI.DrawTexture(new Rect(propPosition.x, propPosition.y, rectMissile.width, rectMissile.height), playBtnMissileStyle.normal.background);
		} else if (increasingProp == 2) {
			GUI.DrawTexture(new Rect(propPosition.x, propPosition.y, rectNitrogen.width, rectNitrogen.height), playBtnNitrogenStyle.normal.background);
		}
		// 导弹危险提示
		if (Missile.isAfterPlayer && showMissileDangerous < 8) {
			// The arrow is drawn a third of the banner width to the left or right when the
			// incoming missile's position value is negative or positive, and centered when it is
			// zero.
			GUI.DrawTexture(play_dangerous1Rect, play_dangerous1);
			if (showMissileDangerous % 2 == 1) {
				if (Missile.computerMissilePosition < 0) {	// 导弹在玩家摩托车左后
					GUI.DrawTexture(new Rect(play_dangerous2Rect.x - play_dangerous1Rect.width / 3, play_dangerous2Rect.y, play_dangerous2Rect.width, play_dangerous2Rect.height), play_dangerous2);
				} else if (Missile.computerMissilePosition > 0) {
					GUI.DrawTexture(new Rect(play_dangerous2Rect.x + play_dangerous1Rect.width / 3, play_dangerous2Rect.y, play_dangerous2Rect.width, play_dangerous2Rect.height), play_dangerous2);
				} else {
					GUI.DrawTexture(play_dangerous2Rect, play_dangerous2);
				}
			}
		}

		// 起始灯
		if (litLightCount >= 0 && litLightCount < 4) {
			// The lamp image shown at 0 and 3 differs from the one shown at 1 and 2, giving the
			// start sequence.
			if (litLightCount == 0 || litLightCount == 3) {
				for (int i = 0; i < play_lampRect.Length; i++) {
					GUI.DrawTexture(play_lampRect[i], play_lamp_1);
				}
			} else {
				for (int i = 0; i < play_lampRect.Length; i++) {
					GUI.DrawTexture(play_lampRect[i], play_lamp_2);
				}
			}
		}

		GUI.Label(rectPlayerPosition, string.Format("{0}/{1}", MotoAI.PlayerPosition, MotoAI.MotoCount), playInformationTextStyle);
		// Minutes, seconds and hundredths from the elapsed seconds: 75.346 gives 01:15.34.
		string timeStr = string.Format("{0:00}:{1:00}.{2:00}", (int)MotoAI.SpendTime / 60, (int)MotoAI.SpendTime % 60, (int)(MotoAI.SpendTime * 100) % 100);
		GUI.Label(rectTimeText, timeStr, playInformationTextStyle);
		GUI.Label(rectCircleNum, cycleCountText, playInformationTextStyle);
		#endregion

		#region 当前速度（时速表、档位、速度值、速度单位、渐变动画）
		DrawSpeed();
		#endregion

		#region 按钮
		// The pause and item buttons stay clickable only while the pause screen is closed; the
		// guards inside make clicks do nothing during pause.
		if (GUI.Button(rectPauseBtn, string.Empty, playBtnPauseStyle)) {
			if (!showPause) {
				GUIPause();
			}
		}
		// The translucent tint covers the item buttons, cooldown frames and count labels drawn
		// after it, until it is reset to white below.
		if (!showPause && isPropFlashing) {
			GUI.color = new Color(1f, 1f, 1f, propFlashingAlpha);
		}
		if (GUI.Button(rectMissile, string.Empty, playBtnMissileStyle)) {
			if (!showPause) {
				LaunchMissile();
			}
		}
		if (GUI.Button(rectNitrogen, string.Empty, playBtnNitrogenStyle)) {
			if (!showPause) {
				LaunchNitrogen();
			}
		}
		#endregion

		#region CD图片
		// Index values at or above cd.Length are the blank blink frames and are not drawn.
		if (missileCDIndex >= 0 && missileCDIndex < cd.Length) {
			GUI.DrawTexture(rectMissileCD, cd[missileCDIndex]);
		}
		if (nitrogenCDIndex >= 0 && nitrogenCDIndex < cd.Length) {
			GUI.DrawTexture(rectNitrogenCD, cd[nitrogenCDIndex]);
		}
		#endregion

		#region 拾取到的道具效果和数量
		// A pending pickup shows as "+1" after the stored count, because it is used before any
		// stored item.
		if (pickedUpMissile > 0) {
			GUI.Label(rectMissileCount, Config.missileCount.ToString() + "+1", daojuTextStyle);
		} else {
			GUI.Label(rectMissileCount, Config.missileCount.ToString(), daojuTextStyle);
		}
		if (pickedUpNitrogen > 0) {
			GUI.Label(rectNitrogenCount, Config.nitrogenCount.ToString() + "+1", daojuTextStyle);
		} else {
			GUI.Label(rectNitrogenCount, Config.nitrogenCount.ToString(), daojuTextStyle);
		}
		if (isPropFlashing) {
			GUI.color = Color.white;
		}
		#endregion

		#region 货币购买提示面板
		// The purchase panel takes priority over the pause screen, and the no-network message is
		// handled only when neither is open. GUI.ModalWindow blocks input to controls outside it.
		if (showBuyProps) {
			GUI.ModalWindow(0, buy_bgRect, WindowFunction, string.Empty, GUIStyle.none);
		}
		#endregion

		#region 暂停界面
		else if (showPause) {
			GUI.DrawTexture(pause_bgRect, pause_bg);
			GUI.DrawTexture(pause_logoRect, pause_logo);
			if (GUI.Button(pause_btn_jixu_normalRect, string.Empty, pause_btn_jixu_normal)) {
				GameContinue();
			}
			if (GUI.Button(pause_btn_chongxin_normalRect, string.Empty, gameover_btn_chongxin_normal)) {
				GUIRestart();
			}
			if (GUI.Button(pause_btn_moto_normalRect, string.Empty, pause_btn_moto_normal)) {
				GUIMoto();
			}
			if (GUI.Button(pause_btn_home_normalRect, string.Empty, gameover_btn_home_normal)) {
				GUIHome();
			}
		}
		#endregion

		#region 网络无连接信息
		else if (showNetworkWindow) {
			// Cleared at once so the message is raised only once.
			showNetworkWindow = false;
			GUIShowInfo.Show(Language.notNetwork, true);
		}
		#endregion
	}
	
	#region 钟表显示出现颜色值
	/// <summary>
	/// Sets isHint false, sets it true after 3.5 s of scaled game time, then waits one more second
	/// before finishing.
	/// </summary>
	private IEnumerator waitTimeshowHint()
	{
		isHint = false;
		yield return new WaitForSeconds(3.5f);
		isHint = true;
		yield return new WaitForSeconds(1f);
	}
	#endregion

	private bool isHint = false;			// 动态指示，false表示提示加载；true表示计时滚动
	/// <summary>
	/// The 1.8 s delay runs on Time.time, so it stops while Time.timeScale is 0.
	/// </summary>
	private float gameoverTime;				// 结束时间，当玩家赛车到达终点时开始计时，1.8秒后游戏结束
	private float showCycleTime;			// 计数至最后一圈时显示的提示文本的时间
	private bool showCycleCount;			// 显示计数至最后一圈时显示的提示文本
	private bool engineStarted;				// 发动机启动开始状态
	private bool backMusicStarted;			// 开始音乐开始状态
	private float motoReadyTime;			// 比赛开始信号灯每闪一次时的时间点

	#region 道具购买
	/// <summary>
	/// One rect per purchasable entry; WindowFunction pairs index i with StaticConfig.Prop[i], so
	/// the prop table needs at least six entries.
	/// </summary>
	private Rect[] buy_btn_priceRect = new Rect[6];		// 价格按钮
	private Rect[] priceTextRect = new Rect[6];			// 价格文本位置
	private string[] priceText = new string[]{"$1", "$3", "$18", "$1", "$3", "$100"};
	#endregion

	#region 购买界面
	/// <summary>
	/// Draws inside the modal window. The close button resumes play through GameContinue, and a
	/// price button starts payment for the entry with the same index.
	/// </summary>
	private void WindowFunction(int id)
	{
		GUI.DrawTexture(buy_bgRect, buy_bg);
		if (GUI.Button(buy_btn_closeRect, string.Empty, buy_btn_close)) {
			GameContinue();
		}
		for (int i = 0; i < buy_btn_priceRect.Length; i++) {
			if (GUI.Button(buy_btn_priceRect[i], string.Empty, buy_btn_price)) {
				BuyItem(i);
			}
			GUI.Label(priceTextRect[i], StaticConfig.Prop[i].FormattedPrice, priceTextStyle);
		}
	}
	#endregion

	#region 按钮事件处理方法
	/// <summary>
	/// Pausing freezes scaled time and mutes all audio; GameContinue or one of the navigation
	/// buttons undoes both.
	/// </summary>
	private void GUIPause()
	{
		GameSounds.GamePause();
		showPause = true;
		Time.timeScale = 0;
		AudioListener.pause = true;
	}
	// 游戏结束
	private void GameOver()
	{
		// A failure while working out the top three is logged and does not stop the switch to the
		// game-over screen.
		try {
			MotoAI.CalcTopThree();
		} catch (System.Exception e) {
			Debug.LogError(e.ToString());
		}
		GameSounds.ResetGame();
		// Deactivating stops this component's Update and OnGUI; the next activation resets its
		// state through OnEnable.
		gameObject.SetActive(false);
		GameObject.Find("Screen").transform.FindChild("GUIGameOver").gameObject.SetActive(true);

		// The finished race is added to the saved play count and written straight away.
		int playedCount = GameDataSys.GetInt(GameDataKey.playCount.ToString(), 0) + 1;
		GameDataSys.SetInt(GameDataKey.playCount.ToString(), playedCount);
		GameDataSys.Flush();

		GUIShowInfo.determineShowRateUs = true;
	}
	// 发射导弹
	private void LaunchMissile()
	{
		// A running cooldown (index 0 or more) or a finished race blocks the launch.
		if (MotoAI.IsGameOver || missileCDIndex >= 0) return;
		
		// A picked-up missile is used before a stored one, and only after the race has started.
		if (pickedUpMissile > 0) {
			if (!MotoAI.GameStarted) return;
			pickedUpMissile = 0;
		} else {
			// The stored count is read from saved data, not from Config. With none left the
			// purchase panel opens and the game pauses, even before the race has started.
			int missileCount = GameDataSys.GetInt(GameDataKey.missileCount.ToString(), 0);
			if (missileCount <= 0) {
				showBuyProps = true;
				Time.timeScale = 0;
				AudioListener.pause = true;
				return;
			}
			// Checked only after the empty-stock case, so before the start a player with stock
			// keeps it and no purchase panel opens.
			if (!MotoAI.GameStarted) return;
			missileCount--;
			GUIGameOver.useMissileCount++;
			GameDataSys.SetInt(GameDataKey.missileCount.ToString(), missileCount);
			GameDataSys.Flush();
			Config.missileCount = missileCount;
		}
		
		// Starting the cooldown at frame 0 with a cleared explosion time gives Update's missile
		// timeline a clean start.
		missileCDIndex = 0;
		missileCDStartTime = Time.time;
		missileExplodeTime = 0f;
		
		// The missile is spawned at the player's motorcycle origin, turned only by its yaw so it
		// stays level.
		Transform trans = GameObject.FindWithTag("PlayerMoto").transform;
		GameObject go = (GameObject)Object.Instantiate(Missile.resMissile, trans.TransformPoint(0f, 0f, 0f), Quaternion.Euler(0f, trans.eulerAngles.y, 0f));
		go.name = "missile_Player";
		Missile missile = go.GetComponent<Missile>();
		missile.LaunchFromMoto();
	}
	// 发射过盾
	private void LaunchOvershield()
	{
		// Same flow as LaunchMissile, but it starts the overshield on the motorcycle for the
		// cooldown length instead of spawning an object.
		if (MotoAI.IsGameOver || overshieldCDIndex >= 0) return;
		
		if (pickedUpOvershield > 0) {
			if (!MotoAI.GameStarted) return;
			pickedUpOvershield = 0;
		} else {
			int overshieldCount = GameDataSys.GetInt(GameDataKey.overshieldCount.ToString(), 0);
			if (overshieldCount <= 0) {
				showBuyProps = true;
				Time.timeScale = 0;
				AudioListener.pause = true;
				return;
			}
			if (!MotoAI.GameStarted) return;
			overshieldCount--;
			GUIGameOver.useOvershieldCount++;
			GameDataSys.SetInt(GameDataKey.overshieldCount.ToString(), overshieldCount);
			GameDataSys.Flush();
			Config.overshieldCount = overshieldCount;
		}
		
		// Both the cooldown and the effect last overshieldCDTime, so the button is ready again
		// when the shield ends.
		overshieldCDIndex = 0;
		overshieldCDStartTime = Time.time;
		MotoControl.LaunchOvershield(overshieldCDTime);
	}
	// 进入加速状态
	private void LaunchNitrogen()
	{
		// Same flow as LaunchMissile: a picked-up item is used first, an empty stock opens the
		// purchase panel, and stored use is saved and mirrored in Config.
		if (MotoAI.IsGameOver || nitrogenCDIndex >= 0) return;

		if (pickedUpNitrogen > 0) {
			if (!MotoAI.GameStarted) return;
			pickedUpNitrogen = 0;
		} else {
			int nitrogenCount = GameDataSys.GetInt(GameDataKey.nitrogenCount.ToString(), 0);
			if (nitrogenCount <= 0) {
				showBuyProps = true;
				Time.timeScale = 0;
				AudioListener.pause = true;
				return;
			}
			if (!MotoAI.GameStarted) return;
			nitrogenCount--;
			GUIGameOver.useNitrogenCount++;
			GameDataSys.SetInt(GameDataKey.nitrogenCount.ToString(), nitrogenCount);
			GameDataSys.Flush();
			Config.nitrogenCount = nitrogenCount;
		}

		nitrogenCDIndex = 0;
		nitrogenCDStartTime = Time.time;
		// The boost lasts the same time as the nitrogen cooldown.
		MotoControl.LaunchNitrogen(nitrogenCDTime);
		GameSounds.PlayNitrogen();
	}
	// 游戏重新开始
	private void GUIRestart()
	{
		// Restarting keeps this object active, so OnEnable is called directly to reset the HUD
		// state that Unity would reset on activation.
		GameSounds.ResetGame();
		GameDeployment.Start();
		OnEnable();
		Time.timeScale = 1;
		AudioListener.pause = false;

		// A restart also counts as a played race, as in GameOver.
		int playedCount = GameDataSys.GetInt(GameDataKey.playCount.ToString(), 0) + 1;
		GameDataSys.SetInt(GameDataKey.playCount.ToString(), playedCount);
		GameDataSys.Flush();
	}
	// 返回主界面
	private void GUIHome()
	{
		// Both navigation methods clear the race, activate a sibling screen under "Screen" and
		// restore normal time and audio, since they are used from the paused state.
		GameSounds.ResetGame();
		gameObject.SetActive(false);
		GameDeployment.Clear();
		GameObject.Find("Screen").transform.FindChild("GUIHomePage").gameObject.SetActive(true);
		Time.timeScale = 1;	// 恢复游戏
		AudioListener.pause = false;
	}
	// 选摩托界面
	private void GUIMoto()
	{
		GameSounds.ResetGame();
		gameObject.SetActive(false);
		GameDeployment.Clear();
		GameObject.Find("Screen").transform.FindChild("GUISelectMoto").gameObject.SetActive(true);
		Time.timeScale = 1;	// 恢复游戏
		AudioListener.pause = false;
	}

	private void OnApplicationPause(bool status)
	{
		// When the app goes to the background it pauses the race, unless the purchase panel is
		// open, which has already frozen time and only needs audio muted.
		if (status) {
			if (showBuyProps) {
				AudioListener.pause = true;
			} else {
				GUIPause();
			}

		} else {
			// On return, audio is muted again if an overlay is still open, so sound stays off
			// until the player resumes.
			if (showBuyProps || showPause) {
				AudioListener.pause = true;
			}
		}
	}

	/// <summary>
	/// Public and static so other code can close the overlays and resume play; it clears both flags
	/// and restores time scale and audio.
	/// </summary>
	public static void GameContinue()
	{
		showPause = false;
		showBuyProps = false;
		Time.timeScale = 1;
		AudioListener.pause = false;
	}
	
	// 支付
	private void BuyItem(int index)
	{
		// The panel closes before the network check, so a failed check shows the message through
		// OnGUI on the next frame.
		showBuyProps = false;
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			showNetworkWindow = true;
			return;
		}
		GUIShowInfo.Show(Language.buyWating, false);
		string flurryEvent = FlurryParamName.Buy_Props.ToString();
		string productName = StaticConfig.Prop[index].Name;
		string payCode = StaticConfig.Prop[index].PayCode;
		string amount = StaticConfig.Prop[index].Price;
		
		// Payment is handed to the current Android activity's "doPay" method through
		// AndroidJavaClass, so this path works only in an Android player.
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		string transactionID = Language.buyAppName;
		string transactionText = Language.buyItemProp + productName;
		// Debug builds replace the configured price with a fixed test amount.
		if (Debug.isDebugBuild) amount = "0.01";
		// The pay code is parsed as an int, so a value that is not numeric makes int.Parse throw
		// before the call.
		currentActivity.Call("doPay", new object[]{flurryEvent, transactionID, transactionText, amount, int.Parse(payCode)});
	}
	#endregion
}
