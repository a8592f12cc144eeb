/*
 * Runs the road-selection screen as a horizontal carousel that shows the selected road in the
 * centre with its neighbours shrunk and faded at either side. Update moves the carousel: it steps
 * offsetX according to animatStatus, then rebuilds the five slot rectangles from offsetX. OnGUI
 * draws those slots and turns taps and drags into new animatStatus values. ChangeRoad refreshes
 * the name and description text whenever selectedRoad changes. Locked roads lead to an unlock
 * prompt or to Buy, which hands payment to the Android activity. Unlocked roads are saved as the
 * choice and the main page is shown.
 */
using UnityEngine;
using System;

public class GUISelectRoad : MonoBehaviour
{
	//Texture资源
	public Texture road_bg;
	public Texture road_bg_kuang;
	public Texture car_bg_jiesuo;
	public Texture road_kuang;
	public Texture car_lock;
	private Texture car_btn_choose_gray;
    public Texture[] roads;
    public Texture[] roadsBG;
	public Texture[] roadBGFlash;
	private Texture car_bg_jinbi;
	public Texture[] gameover_cups;
	/// <summary>
	/// Holds the same array reference as roadsBG, so the replacement of its last element in Awake
	/// is also seen through this static field.
	/// </summary>
	public static Texture[] staticRoadsBG;
    private GUIStyle car_btn_back_normal = new GUIStyle();
    private GUIStyle car_btn_choose_normal = new GUIStyle();
    public GUIStyle car_btn_close_normal;
    private GUIStyle road_btn_unlock_all = new GUIStyle();
    private GUIStyle car_btn_restore = new GUIStyle();
    private GUIStyle car_btn_buy_normal = new GUIStyle();
    
	//文本区域1Rect
	private Rect road_bgRect;
	private Rect road_kuangRect;
	private Rect car_btn_back_normalRect;
	private Rect car_btn_choose_normalRect;
	private Rect car_lockRect;
	
	//文本区域2Rect
	private Rect name_textRect;
	private Rect desc_textRect;
	private Rect class_textRect;
	private Rect road_bg_kuangRect;
	private Rect prestigesRect;

    private Rect road_btn_unlock_allRect;
    private Rect car_bg_jiesuoRect;
    private Rect car_btn_close_normalRect;
    private Rect car_btn_buy_normalRect;
	private Rect unlock_titleRect;
	private Rect unlock_conditionRect;
	private Rect gameover_cupsRect;
	private Rect car_bg_jinbiRect;
	private Rect empiricalValueRect;
	private Rect car_btn_restoreRect;

    //文本区域++
    public Font font;
    private GUIStyle empiricalValueStyle = new GUIStyle();
    private GUIStyle nameStyle = new GUIStyle();
    private GUIStyle unlockTitle = new GUIStyle();
    private GUIStyle unlockStyle = new GUIStyle();
    private GUIStyle descStyle = new GUIStyle();
    private GUIStyle awardStyle = new GUIStyle();
    private GUIStyle classStyle = new GUIStyle();

    //GUIbool
    private static int selectedRoad;
    /// <summary>
    /// When true, the modal unlock or buy-all panel covers the screen and the carousel ignores
    /// mouse input.
    /// </summary>
    private bool showPopWindow = false;
    private bool isBuyAll = false;
    /// <summary>
    /// Chooses the panel body: true shows the "unlock the previous road first" text, otherwise
    /// isBuyAll shows the buy-all offer.
    /// </summary>
    private bool unlockPrompt = false;

    //GUIstring
    private string currRoadName;
    private string sUnlockCondition = string.Empty;
    private string sUnlockAllCondition = string.Empty;
    /// <summary>
    /// Static so UnlockedRoad can rewrite the description without an instance.
    /// </summary>
    private static string currRoadDesc = string.Empty;

    /// <summary>
    /// Screen rectangles for the five carousel slots, where index 2 is the centre road and indices
    /// 0 and 4 are only drawn during a slide.
    /// </summary>
    private Rect[] roadsRect = new Rect[5];
    private Rect[] lockRect = new Rect[5];

    //GUICACUL
    private Vector2 midMap;
    private Rect mapRect;


    private Vector2 firstPos;
    private Vector2 secondPos;

    /// <summary>
    /// Per-slot size factor, which OnGUI also squares to get the slot's alpha.
    /// </summary>
    private float[] scales = new float[5];

    /// <summary>
    /// Dirty flag so slot rectangles are rebuilt only on frames where the carousel moved; it starts
    /// true so the first Update builds them.
    /// </summary>
    private bool shouldUpdate = true;

    /// <summary>
    /// Carousel state: 0 is idle, -1 slides left to the next road, 1 slides right to the previous
    /// road, and -2 and 2 are short bounces when dragging past the last or first slot.
    /// </summary>
    private int animatStatus;
    /// <summary>
    /// Current horizontal shift of every slot, in scaled pixels; a slide ends once its magnitude
    /// passes maxOffset.
    /// </summary>
    private float offsetX;
    private float maxOffset;

    private bool isDragArea;
    /// <summary>
    /// During a bounce, false while moving outward and true while coming back to 0.
    /// </summary>
    private bool returnDirection;
    private bool buttonDown;
    /// <summary>
    /// Blocks the return leg of a bounce until the mouse is released, so the carousel stays pulled
    /// out while the finger is still down.
    /// </summary>
    private bool canReturn;
    private int bgFlashIndex;
    private float bgFlashStartTime;
    /// <summary>
    /// Best placement per road, parsed from saved data; values 1 to 3 select a cup texture, and 0
    /// means none recorded.
    /// </summary>
    private int[] bestMingcis;

    /// <summary>
    /// Loads the button and background textures and builds the text styles. Font sizes are
    /// multiplied by GUIConfig.scalingX so text scales with the layout; for example 35 * 1.5 gives
    /// 52.
    /// </summary>
    void Awake()
    {
        staticRoadsBG = roadsBG;
        //读取资源
        car_bg_jinbi = Resources.Load(Config.texturesPath + "/SelectMoto/car_bg_jinbi") as Texture2D;
        // Overwrites the last background slot with a separately loaded texture, which is the one
        // drawn when selectedRoad equals the highest index.
        roadsBG[roadsBG.Length - 1] = Resources.Load(Config.texturesPath + "/SelectRoad/road_saidao_bg_new") as Texture2D;
        car_btn_back_normal.normal.background = Resources.Load(Config.texturesPath + "/SelectMoto/car_btn_back_normal") as Texture2D;
        car_btn_back_normal.active.background = Resources.Load(Config.texturesPath + "/SelectMoto/car_btn_back_selected") as Texture2D;

        car_btn_choose_normal.normal.background = Resources.Load(Config.texturesPath + "/SelectMoto/car_btn_choose_normal") as Texture2D;
        car_btn_choose_normal.active.background = Resources.Load(Config.texturesPath + "/SelectMoto/car_btn_choose_selected") as Texture2D;

        road_btn_unlock_all.normal.background = Resources.Load(Config.texturesPath + "/SelectRoad/road_btn_unlock") as Texture2D;
        road_btn_unlock_all.active.background = Resources.Load(Config.texturesPath + "/SelectRoad/road_btn_unlock_on") as Texture2D;
        car_btn_restore.normal.background = Resources.Load(Config.texturesPath + "/SelectMoto/car_btn_restore") as Texture2D;
        car_btn_restore.active.background = Resources.Load(Config.texturesPath + "/SelectMoto/car_btn_restore_on") as Texture2D;

        car_btn_choose_gray = Resources.Load(Config.texturesPath + "/Unlock/car_btn_choose_gray") as Texture2D;
        car_btn_buy_normal.normal.background = Resources.Load(Config.texturesPath + "/Unlock/car_btn_buy_normal") as Texture2D;
        car_btn_buy_normal.active.background = Resources.Load(Config.texturesPath + "/Unlock/car_btn_buy_selected") as Texture2D;

        empiricalValueStyle.font = font;
        empiricalValueStyle.fontSize = (int)(35 * GUIConfig.scalingX);
        empiricalValueStyle.normal.textColor = Color.white;
        empiricalValueStyle.fontStyle = FontStyle.Bold;
        empiricalValueStyle.alignment = TextAnchor.MiddleCenter;
        
        nameStyle.font = font;
        nameStyle.fontSize = (int)((Config.isChineseLanguage ? 44 : 38) * GUIConfig.scalingX);
        nameStyle.normal.textColor = Color.white;
        nameStyle.alignment = TextAnchor.MiddleCenter;
        nameStyle.wordWrap = true;

        unlockTitle.font = font;
        unlockTitle.fontSize = (int)(44 * GUIConfig.scalingX);
        unlockTitle.normal.textColor = Color.white;
        unlockTitle.fontStyle = FontStyle.Bold;
        unlockTitle.alignment = TextAnchor.MiddleCenter;

        unlockStyle.font = font;
        unlockStyle.fontSize = (int)(36 * GUIConfig.scalingX);
        unlockStyle.normal.textColor = Color.white;
        unlockStyle.fontStyle = FontStyle.Bold;
        if (!Config.isChineseLanguage) { unlockStyle.wordWrap = true; }

        descStyle.font = font;
        descStyle.fontSize = (int)((Config.isChineseLanguage ? 36 : 32) * GUIConfig.scalingX);
        descStyle.normal.textColor = Color.white;
        descStyle.fontStyle = FontStyle.Bold;
        descStyle.wordWrap = true;
        descStyle.alignment = TextAnchor.MiddleLeft;

        awardStyle.font = font;
        awardStyle.fontSize = (int)(32 * GUIConfig.scalingX);
        awardStyle.normal.textColor = Color.white;
        awardStyle.fontStyle = FontStyle.Bold;

        classStyle.font = font;
        classStyle.fontSize = (int)(28 * GUIConfig.scalingX);
        classStyle.normal.textColor = Color.white;
        classStyle.alignment = TextAnchor.MiddleCenter;

        
    }
    /// <summary>
    /// Unity calls this on every activation, so placements are re-read each time the screen is
    /// shown, not only once.
    /// </summary>
    private void OnEnable()
    {
        GameSounds.PlayBackgroundMusic();
        if (bestMingcis == null)
        {
            bestMingcis = new int[StaticConfig.roadCount];
        }
        // The saved value is a comma-separated list of placements by road index. For example
        // "1,,3" gives 1, 0, 3, and any remaining roads get 0. A missing key leaves every entry at
        // 0, and int.Parse throws on a non-numeric entry.
        string temp = GameDataSys.GetString(GameDataKey.bestMingci.ToString());
        string[] MingciStrings = temp == null ? null:temp.Split(',');
        for (int i = 0; i < bestMingcis.Length; i++)
        {
            bestMingcis[i] = 0;
            if (MingciStrings != null && i < MingciStrings.Length && MingciStrings[i] != string.Empty)
            {
                bestMingcis[i] = int.Parse(MingciStrings[i]);
            }
        }
    }
    
	void Start() 
	{
        // Sets bit 0 of the unlock mask, so road 0 always counts as unlocked; each set bit i marks
        // road i as unlocked.
        Config.roadLockStatus |= 1;
		// Restores the last chosen road, defaulting to 0, before ChangeRoad builds its texts.
		Config.selectedRoad = GameDataSys.GetInt(GameDataKey.selectedRoad.ToString(), 0);
		selectedRoad = Config.selectedRoad;
        ChangeRoad();
		sUnlockAllCondition = string.Format(Language.unlockAllRoadCondition,StaticConfig.RoadAll.FormattedPrice);
		
		// A slot spacing of 444 reference pixels; a full slide must move offsetX past this
		// distance.
		maxOffset = 444 * GUIConfig.scalingX;
        midMap = new Vector2(640 * GUIConfig.scalingX, 266 * GUIConfig.scalingY);
        mapRect = new Rect(396 * GUIConfig.scalingX, 88 * GUIConfig.scalingY, roads[0].width * GUIConfig.scalingX, roads[0].height * GUIConfig.scalingY);

        // Resting sizes: the outer slots are 1 - (2/3) * 0.9 = 0.4, the inner neighbours are 1 -
        // (1/3) * 0.9 = 0.7, and the centre is 1.
        scales[0] = 1 - (maxOffset * 2) / (maxOffset * 3) * 0.9f;
        scales[1] = 1 - (maxOffset * 1) / (maxOffset * 3) * 0.9f;
        scales[2] = 1;
        scales[3] = 1 - (maxOffset * 1) / (maxOffset * 3) * 0.9f;
        scales[4] = 1 - (maxOffset * 2) / (maxOffset * 3) * 0.9f;

        // Every Rect below is laid out in reference pixels multiplied by GUIConfig.scalingX or
        // scalingY, and most sizes come from the texture's own width and height.
        road_bgRect = new Rect(0, 0,Screen.width, Screen.height);
        road_kuangRect = new Rect(377 * GUIConfig.scalingX, 71 * GUIConfig.scalingY, road_kuang.width * GUIConfig.scalingX, road_kuang.height * GUIConfig.scalingY);
        // The cup is 60 reference pixels wide, and its height keeps the texture's aspect ratio.
        gameover_cupsRect = new Rect(823 * GUIConfig.scalingX, 360 * GUIConfig.scalingY, 60 * GUIConfig.scalingX, 60f / gameover_cups[0].width * gameover_cups[0].height * GUIConfig.scalingY);
        
        name_textRect = new Rect(400 * GUIConfig.scalingX, 360 * GUIConfig.scalingY, 435 * GUIConfig.scalingX, 78 * GUIConfig.scalingY);
        class_textRect = new Rect(400 * GUIConfig.scalingX, 96 * GUIConfig.scalingY, 140 * GUIConfig.scalingX, 38 * GUIConfig.scalingY);
        desc_textRect = new Rect(40 * GUIConfig.scalingX, 620 * GUIConfig.scalingY, 1200 * GUIConfig.scalingX, 150 * GUIConfig.scalingY);
		car_bg_jinbiRect = new Rect(0,0,car_bg_jinbi.width * GUIConfig.scalingX,car_bg_jinbi.height * GUIConfig.scalingY);
		// The value label sits inside the coin panel, starting 125 pixels in and ending 8 pixels
		// before its right edge.
		empiricalValueRect = new Rect(125 * GUIConfig.scalingX,0,car_bg_jinbiRect.width - 133 * GUIConfig.scalingX,car_bg_jinbiRect.height);
		car_btn_restoreRect = new Rect(540 * GUIConfig.scalingX,0,car_btn_restore.normal.background.width * GUIConfig.scalingX, car_btn_restore.normal.background.height * GUIConfig.scalingY);
        road_bg_kuangRect = new Rect(0,Screen.height - (20 + road_bg_kuang.height) * GUIConfig.scalingY, road_bg_kuang.width * GUIConfig.scalingX, road_bg_kuang.height * GUIConfig.scalingY);
        car_btn_back_normalRect = new Rect(1074 * GUIConfig.scalingX, 10 * GUIConfig.scalingY, car_btn_back_normal.normal.background.width * GUIConfig.scalingX, car_btn_back_normal.normal.background.height * GUIConfig.scalingY);
        car_btn_choose_normalRect = new Rect(950 * GUIConfig.scalingX, 494 * GUIConfig.scalingY, car_btn_choose_normal.normal.background.width * GUIConfig.scalingX, car_btn_choose_normal.normal.background.height * GUIConfig.scalingY);
        road_btn_unlock_allRect = new Rect(600 * GUIConfig.scalingX, 494 * GUIConfig.scalingY, road_btn_unlock_all.normal.background.width * GUIConfig.scalingX, road_btn_unlock_all.normal.background.height * GUIConfig.scalingY);
        // The lock icon is drawn at 85% of its texture size; only this rect's width and height are
        // used, since its position is set per slot in Update.
        car_lockRect = new Rect(0 * GUIConfig.scalingX, 0 * GUIConfig.scalingY, car_lock.width * GUIConfig.scalingX * 0.85f, car_lock.height * GUIConfig.scalingY * 0.85f);
        prestigesRect = new Rect(40 * GUIConfig.scalingX, 430 * GUIConfig.scalingY, 370 * GUIConfig.scalingX, 42 * GUIConfig.scalingY);
        car_bg_jiesuoRect = new Rect(0,0,Screen.width,Screen.height);
		unlock_titleRect = new Rect(520 * GUIConfig.scalingX,129 * GUIConfig.scalingY,250 * GUIConfig.scalingX, 60 * GUIConfig.scalingY);
        unlock_conditionRect = new Rect(370 * GUIConfig.scalingX, 243 * GUIConfig.scalingY, 534 * GUIConfig.scalingX, 164 * GUIConfig.scalingY);
        car_btn_close_normalRect = new Rect(870 * GUIConfig.scalingX,116 * GUIConfig.scalingY,car_btn_close_normal.normal.background.width * GUIConfig.scalingX,car_btn_close_normal.normal.background.height * GUIConfig.scalingY);
        car_btn_buy_normalRect = new Rect(531 * GUIConfig.scalingX,455 * GUIConfig.scalingY,car_btn_buy_normal.normal.background.width * GUIConfig.scalingX,car_btn_buy_normal.normal.background.height * GUIConfig.scalingY);
        

    }
	
	/// <summary>
	/// Handles the back key, advances the carousel animation, rebuilds the slot rectangles when
	/// something moved and cycles the flashing background frame.
	/// </summary>
	void Update () 
	{
		if (Config.allowPageReturn && Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes an open panel first; only when no panel or modal window is open does
			// it leave the screen.
			if (showPopWindow)
			{
				showPopWindow = false;
			}
			else if (!GUIUtility.hasModalWindow)
			{
				GUIBack();
				return;
			}
		}

        // The speed is three slot widths per second, so a full slide takes about a third of a
        // second and a bounce to maxOffset / 5 takes about a fifteenth.
        float offsetStep = maxOffset * 3 * Time.deltaTime;
        // Bounce past the last road: the carousel moves left to -maxOffset / 5, then waits for
        // canReturn (set on mouse up) before sliding back to 0.
        if (animatStatus == -2)
        {
            shouldUpdate = true;
            if (!returnDirection)
            {
                offsetX -= offsetStep;
                if (offsetX <= -maxOffset / 5)
                {
                    returnDirection = true;
                }
            }
            else if (canReturn)
            {
                offsetX += offsetStep;
                if (offsetX >= 0)
                {
                    returnDirection = false;
                    animatStatus = 0;
                    offsetX = 0;
                }
            }
        }
        else if (animatStatus == -1)
        {
            shouldUpdate = true;
            
            offsetX -= offsetStep;
            // Once the shift passes one slot width, the next road becomes the centre and offsetX
            // snaps back to 0. The slots are then redrawn around the new index, so the jump is not
            // visible.
            if (offsetX < -maxOffset)
            {
                selectedRoad++;
                animatStatus = 0;
                offsetX = 0;
                ChangeRoad();
                GameSounds.PlaySelectRoad();
            }
        }
        else if (animatStatus == 1)
        {
            shouldUpdate = true;
            
            offsetX += offsetStep;
            if (offsetX > maxOffset)
            {
                selectedRoad--;
                animatStatus = 0;
                offsetX = 0;
                ChangeRoad();
                GameSounds.PlaySelectRoad();
            }
        }
        else if (animatStatus == 2)
        {
            shouldUpdate = true;
            if (!returnDirection)
            {
                offsetX += offsetStep;
                if (offsetX > maxOffset / 5)
                {
                    returnDirection = true;
                }
            }
            else if (canReturn)
            {
                offsetX -= offsetStep;
                if (offsetX <= 0)
                {
                    returnDirection = false;
                    animatStatus = 0;
                    offsetX = 0;
                }
            }
        }
        if (shouldUpdate)
        {
            shouldUpdate = false;
            scales[0] = 1 - (maxOffset * 2) / (maxOffset * 3) * 0.9f;
            scales[1] = 1 - (maxOffset * 1) / (maxOffset * 3) * 0.9f;
            scales[2] = 1;
            scales[3] = 1 - (maxOffset * 1) / (maxOffset * 3) * 0.9f;
            scales[4] = 1 - (maxOffset * 2) / (maxOffset * 3) * 0.9f;
            // Each slot's size falls with its distance from the centre. For example, with offsetX
            // = maxOffset / 2 during a right slide, slot 1 gets 1 - (0.5 / 3) * 0.9 = 0.85 and
            // slot 2 also gets 0.85, so they cross over evenly.
            scales[0] = 1 - (maxOffset * 2 - offsetX) / (maxOffset * 3) * 0.9f;
            scales[1] = 1 - (maxOffset * 1 - offsetX) / (maxOffset * 3) * 0.9f;
            scales[2] = 1 - (maxOffset * 0 + Mathf.Abs(offsetX)) / (maxOffset * 3) * 0.9f;
            scales[3] = 1 - (maxOffset * 1 + offsetX) / (maxOffset * 3) * 0.9f;
            scales[4] = 1 - (maxOffset * 2 + offsetX) / (maxOffset * 3) * 0.9f;

            for (int i = 0; i < 5; i++)
            {
                // Centres slot i horizontally at midMap.x + maxOffset * (i - 2) + offsetX and
                // vertically at midMap.y, with the map's size scaled by scales[i].
                roadsRect[i] = new Rect(midMap.x + maxOffset * (i - 2) + offsetX - (mapRect.width / 2) * scales[i],
                    midMap.y - (mapRect.height / 2) * scales[i], mapRect.width * scales[i], mapRect.height * scales[i]);

                // Places the lock icon so its bottom-right corner sits at 97% of the slot's width
                // and height, scaled with the slot.
                lockRect[i] = new Rect(roadsRect[i].x + roadsRect[i].width * 0.97f - car_lockRect.width * scales[i],
                    roadsRect[i].y + roadsRect[i].height * 0.97f - car_lockRect.height * scales[i], car_lockRect.width * scales[i], car_lockRect.height * scales[i]);
            }
        }

        // Advances the background flash frame every 0.3 seconds and wraps to 0 at the end of
        // roadBGFlash.
        if (Time.time - bgFlashStartTime > 0.3f)
        {
            bgFlashStartTime = Time.time;
            bgFlashIndex++;
            if (bgFlashIndex >= roadBGFlash.Length)
            {
                bgFlashIndex = 0;
            }
        }
	}	

	/// <summary>
	/// Draws the background and the road info, then reads mouse events, then draws the frame,
	/// labels and carousel. Last, it draws either the modal panel or the normal buttons. Later
	/// draws appear on top, so the road thumbnails cover the frame.
	/// </summary>
	void OnGUI()
	{
		//GUI对象布局
		GUI.DrawTexture(road_bgRect, road_bg);//背景
        GUI.DrawTexture(road_bgRect, roadBGFlash[bgFlashIndex]);
		GUI.DrawTexture(road_bg_kuangRect, road_bg_kuang);
		// This is indexed by selectedRoad even at the highest value, which uses the texture
		// replaced in Awake.
		GUI.DrawTexture(road_kuangRect, roadsBG[selectedRoad]);
		GUI.DrawTexture(car_bg_jinbiRect, car_bg_jinbi);//金币数
		GUI.Label(empiricalValueRect, Config.empiricalValue.ToString(), empiricalValueStyle);//金币数量

        if (selectedRoad < StaticConfig.roadCount)
        {
            GUI.Label(desc_textRect, currRoadDesc, descStyle);
            GUI.Label(prestigesRect, Language.gotPrestiges, awardStyle);
            // One line is drawn per reward value, up to three, each one row height below the "got
            // prestiges" heading.
            GUI.Label(new Rect(prestigesRect.x, prestigesRect.y + prestigesRect.height, prestigesRect.width, prestigesRect.height),
                string.Format(Language.prizePrestiges[0],StaticConfig.Road[selectedRoad].RewardPrestiges[0]), awardStyle);
            if (StaticConfig.Road[selectedRoad].RewardPrestiges.Length > 1)
            {
                GUI.Label(new Rect(prestigesRect.x, prestigesRect.y + prestigesRect.height * 2, prestigesRect.width, prestigesRect.height),
                    string.Format(Language.prizePrestiges[1], StaticConfig.Road[selectedRoad].RewardPrestiges[1]), awardStyle);
            }
            if (StaticConfig.Road[selectedRoad].RewardPrestiges.Length > 2)
            {
                GUI.Label(new Rect(prestigesRect.x, prestigesRect.y + prestigesRect.height * 3, prestigesRect.width, prestigesRect.height),
                    string.Format(Language.prizePrestiges[2], StaticConfig.Road[selectedRoad].RewardPrestiges[2]), awardStyle);
            }
       }

        if (!showPopWindow)
        {
            if (Event.current.type == EventType.MouseDown)
            {
                // A press starts a gesture only when the carousel is idle. It counts as a drag
                // only if it falls within the vertical band of the map.
                if (animatStatus == 0)
                {
                    firstPos = Event.current.mousePosition;
                    if (firstPos.y > mapRect.y && firstPos.y < mapRect.y + mapRect.height)
                    {
                        isDragArea = true;
                    }
                    else
                    {
                        isDragArea = false;
                    }
                    buttonDown = true;
                }
            }
            else if (Event.current.type == EventType.MouseUp)
            {
                if (buttonDown && animatStatus == 0)
                {
                    buttonDown = false;
                    // A tap counts only if both press and release fall inside the same neighbour
                    // slot: slot 1 moves to the previous road, and slot 3 moves to the next road.
                    if (roadsRect[1].Contains(firstPos) && roadsRect[1].Contains(Event.current.mousePosition))
                    {
                        if (selectedRoad > 0)
                        {
                            animatStatus = 1;
                        }
                    }
                    else if (roadsRect[3].Contains(firstPos) && roadsRect[3].Contains(Event.current.mousePosition))
                    {
                        if (selectedRoad < StaticConfig.roadCount)
                        {
                            animatStatus = -1;
                        }
                    }
                }
                buttonDown = false;
                isDragArea = false;
                firstPos = new Vector2(0, 0);
                secondPos = new Vector2(0, 0);
                // Release always clears the gesture and sets canReturn, which lets a held bounce
                // slide back.
                canReturn = true;
            }
            else if (Event.current.type == EventType.MouseDrag)
            {
                if (animatStatus == 0 && isDragArea)
                {
                    secondPos = Event.current.mousePosition;
                    // A horizontal move of more than 20 pixels from the press point triggers the
                    // slide. At the end of the list it triggers a bounce instead, but only once
                    // per press, because buttonDown is cleared.
                    if (secondPos.x < firstPos.x && firstPos.x - secondPos.x > 20)
                    {
                        if (selectedRoad < StaticConfig.roadCount)
                        {
                            animatStatus = -1;
                        }
                        else if (buttonDown)
                        {
                            animatStatus = -2;
                            canReturn = false;
                        }
                        buttonDown = false;
                    }
                    else if (secondPos.x > firstPos.x && secondPos.x - firstPos.x > 20)
                    {
                        if (selectedRoad > 0)
                        {
                            animatStatus = 1;
                        }
                        else if (buttonDown)
                        {
                            animatStatus = 2;
                            canReturn = false;
                        }
                        buttonDown = false;
                    }
                }
            }
        }

        GUI.DrawTexture(road_kuangRect, road_kuang);

        if (selectedRoad < StaticConfig.roadCount)
        {
            GUI.Label(class_textRect, Language.roadClasses[StaticConfig.Road[selectedRoad].ClassIndex], classStyle);
            GUI.Label(name_textRect, currRoadName, nameStyle);
            // A cup is drawn only for placements 1 to 3, using cup index placement - 1.
            if (bestMingcis[selectedRoad] > 0 && bestMingcis[selectedRoad] <= 3)
            {
                GUI.DrawTexture(gameover_cupsRect, gameover_cups[bestMingcis[selectedRoad] - 1]);//奖杯
            }
        }



        // Slot 0 only appears while sliding right, because only then does it move into view. Its
        // alpha is scales[0] squared, which is 0.16 at rest.
        if (animatStatus == 1)
        {
            GUI.color = new Color(1, 1, 1, scales[0] * scales[0]);
            if (selectedRoad >= 2)
            {
                GUI.DrawTexture(roadsRect[0], roads[selectedRoad - 2]);

                // A clear bit means the road is locked, so the lock icon is drawn; GUIStyle.none
                // makes it a plain image.
                if ((Config.roadLockStatus & (1 << (selectedRoad - 2))) == 0)
                {
                    GUI.Button(lockRect[0], car_lock, GUIStyle.none);
                }
            }
        }

        GUI.color = new Color(1, 1, 1, scales[1] * scales[1]);
        if (selectedRoad >= 1)
        {
            GUI.DrawTexture(roadsRect[1], roads[selectedRoad - 1]);

            if ((Config.roadLockStatus & (1 << (selectedRoad - 1))) == 0)
            {
                GUI.Button(lockRect[1], car_lock, GUIStyle.none);
            }
        }

        GUI.color = new Color(1, 1, 1, scales[2] * scales[2]);
        if (selectedRoad < StaticConfig.roadCount)
        {
            GUI.DrawTexture(roadsRect[2], roads[selectedRoad]);
            if ((Config.roadLockStatus & (1 << selectedRoad)) == 0)
            {
                // Only the centre lock reacts to a click; it opens the same flow as the choose or
                // buy button, and only while the carousel is idle and no panel is open.
                if (GUI.Button(lockRect[2], car_lock, GUIStyle.none) && !showPopWindow && animatStatus == 0)
                {
                    GUISelect();
                }
            }
        }

        GUI.color = new Color(1, 1, 1, scales[3] * scales[3]);
        if (selectedRoad < StaticConfig.roadCount)
        {
            GUI.DrawTexture(roadsRect[3], roads[selectedRoad + 1]);

            // The lock is drawn only when selectedRoad + 1 is below roads.Length - 1, so the final
            // entry of roads never gets a lock icon.
            if (selectedRoad < roads.Length - 2 && (Config.roadLockStatus & (1 << (selectedRoad + 1))) == 0)
            {
                GUI.Button(lockRect[3], car_lock, GUIStyle.none);
            }
        }

        // Slot 4 only appears while sliding left.
        if (animatStatus == -1)
        {
            GUI.color = new Color(1, 1, 1, scales[4] * scales[4]);
            if (selectedRoad < roads.Length - 2)
            {
                GUI.DrawTexture(roadsRect[4], roads[selectedRoad + 2]);

                if (selectedRoad < roads.Length - 3 && (Config.roadLockStatus & (1 << (selectedRoad + 2))) == 0)
                {
                    GUI.Button(lockRect[4], car_lock, GUIStyle.none);
                }
            }
        }
        // Resets the tint so the panel and buttons below are drawn fully opaque.
        GUI.color = Color.white;

        if (showPopWindow)
        {
            // While the panel is open, the back and choose buttons are drawn as plain textures, so
            // they look the same but cannot be clicked beneath the full-screen panel background.
            GUI.DrawTexture(car_btn_back_normalRect, car_btn_back_normal.normal.background);
            if ((Config.roadLockStatus & (1 << selectedRoad)) == 0)
            {
                GUI.DrawTexture(car_btn_choose_normalRect, car_btn_buy_normal.normal.background);
            }
            else
            {
                GUI.DrawTexture(car_btn_choose_normalRect, car_btn_choose_normal.normal.background);
            }
            GUI.DrawTexture(car_bg_jiesuoRect, car_bg_jiesuo);
            if (unlockPrompt)
            {
                GUI.Label(unlock_titleRect, Language.unlockTitlePrompt, unlockTitle);
                // The prompt names the previous road and the current one, because GUISelect shows
                // it only when the road before the selected one is still locked.
                string temp = string.Format(Language.unlockRoadPrompt, StaticConfig.Road[selectedRoad - 1].Name, currRoadName);
                GUI.Label(unlock_conditionRect, temp, unlockStyle);
            }
            else if (isBuyAll)
            {
                if (GUI.Button(car_btn_buy_normalRect, string.Empty, car_btn_buy_normal))
                {
                    Buy(true);
                }
                GUI.Label(unlock_conditionRect, sUnlockAllCondition, unlockStyle);
            }
            if (GUI.Button(car_btn_close_normalRect, string.Empty, car_btn_close_normal))
            {
                showPopWindow = false;
            }
        }
        else
        {
            if (GUI.Button(car_btn_back_normalRect, string.Empty, car_btn_back_normal))
            {
                GUIBack();
            }
            if (selectedRoad < StaticConfig.roadCount)
            {
                if ((Config.roadLockStatus & (1 << selectedRoad)) == 0)
                {
                    if (GUI.Button(car_btn_choose_normalRect, string.Empty, car_btn_buy_normal) && animatStatus == 0)
                    {
                        GUISelect();
                    }
                }
                else
                {
                    if (GUI.Button(car_btn_choose_normalRect, string.Empty, car_btn_choose_normal) && animatStatus == 0)
                    {
                        GUISelect();
                    }
                }
            }
            // Counts locked roads; the unlock-all button stays visible while at least one road is
            // locked.
            int count = 0;
            for (int i = 0; i < StaticConfig.roadCount; i++)
            {
                if ((Config.roadLockStatus & (1 << i)) == 0)
                {
					count++;
				}
			}
            if (count >= 1)
            {
                if (GUI.Button(road_btn_unlock_allRect, string.Empty, road_btn_unlock_all))
                {
                    unlockPrompt = false;
                    isBuyAll = true;
                    showPopWindow = true;
                }
            }
        }
    }

	/// <summary>
	/// Once the selected road's bit is set, trims its description to the text before the first
	/// newline, the same form ChangeRoad uses for unlocked roads. If the bit is still clear,
	/// nothing changes.
	/// </summary>
	public static void UnlockedRoad()
	{
		if((Config.roadLockStatus & (1 << selectedRoad)) != 0)
		{	
			int position =StaticConfig.Road[selectedRoad].Description.IndexOf('\n');
			if(position > 0)
				currRoadDesc = StaticConfig.Road[selectedRoad].Description.Substring(0,position);
			else
				currRoadDesc = StaticConfig.Road[selectedRoad].Description;
		}
	}

	/// <summary>
	/// Rebuilds the name, description and unlock-condition strings for selectedRoad; the slot past
	/// the last road gets empty strings.
	/// </summary>
	private void ChangeRoad()
	{
        if (selectedRoad < StaticConfig.roadCount)
		{
			bool isLocked = (Config.roadLockStatus & (1 << selectedRoad)) == 0;
			if(isLocked)
			{
                string sUnlockPlace =string.Empty;

                // Maps the road's unlock condition to placement text: 2 and 3 get their own
                // wording, and any other value uses first place.
                switch (StaticConfig.Road[selectedRoad].UnlockCondition)
                {
                    case 2:
                        sUnlockPlace = Config.isChineseLanguage ? "前两名" : "2nd";
                        break;
                    case 3:
                        sUnlockPlace = Config.isChineseLanguage ? "前三甲" : "3rd";
                        break;
                    default:
                        sUnlockPlace = Config.isChineseLanguage ? "冠军" : "1st";
                        break;
                }
                // For a locked road the description is a format string: {0} takes the placement
                // text and {1} the formatted price.
                currRoadDesc = string.Format(StaticConfig.Road[selectedRoad].Description, sUnlockPlace, StaticConfig.Road[selectedRoad].FormattedPrice);
				
			}
			else
			{
				// For an unlocked road only the part before the first newline is kept. For
				// example, "A\nB" becomes "A"; when there is no newline, or it is at index 0, the
				// whole description is kept.
				int position = StaticConfig.Road[selectedRoad].Description.IndexOf('\n');
				if(position > 0)
					currRoadDesc = StaticConfig.Road[selectedRoad].Description.Substring(0,position);
				else
					currRoadDesc = StaticConfig.Road[selectedRoad].Description;
	 		}
            currRoadName = StaticConfig.Road[selectedRoad].Name;
            sUnlockCondition = string.Format(Language.unlockRoadCondition, currRoadName, StaticConfig.Road[selectedRoad].FormattedPrice);
        }
        else
        {
            currRoadDesc = string.Empty;
            currRoadName = string.Empty;
			sUnlockCondition = string.Empty;
        }
	}

    /// <summary>
    /// Jumps straight to the given road index, refreshes its texts and plays the selection sound.
    /// </summary>
    private void GUIChangeRoad(int select)
    {
        selectedRoad = select;
		ChangeRoad();
        GameSounds.PlaySelectRoad();
    }
	
	/// <summary>
	/// Leaves this screen by deactivating it and activating the GUISelectMoto object under the
	/// "Screen" object.
	/// </summary>
	private void GUIBack()
	{
		GameSounds.PlayBackBtn();
		
		gameObject.SetActive(false);
        GameObject.Find("Screen").transform.FindChild("GUISelectMoto").gameObject.SetActive(true);
    }
	
	/// <summary>
	/// For a locked road, shows the "unlock the previous road first" panel if the road before it is
	/// also locked, and otherwise starts a single-road purchase. For an unlocked road, it stores
	/// and saves the choice, then switches to the main page.
	/// </summary>
	private void GUISelect()
	{
        if ((Config.roadLockStatus & (1 << selectedRoad)) == 0)
		{
            isBuyAll = false;
            if ((Config.roadLockStatus & (1 << (selectedRoad - 1))) == 0)
            {
                unlockPrompt = true;
                showPopWindow = true;
            }
            else
            {
                Buy(false);
            }
            return;
		}

		GameSounds.PlaySelectBtn();
		Config.selectedRoad = selectedRoad;
        gameObject.SetActive(false);
        GameDeployment.Start();
        GameSounds.SlowStopBackMusic();
        GameObject.Find("Screen").transform.FindChild("GUIMainPage").gameObject.SetActive(true);
        // Saves the chosen road so Start restores it the next time the screen loads.
        GameDataSys.SetInt(GameDataKey.selectedRoad.ToString(), Config.selectedRoad);
        GameDataSys.Flush();
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// Closes the panel, then either reports that there is no network or shows a waiting message
    /// and asks the Android activity to take payment for one road or for all roads.
    /// </summary>
    private void Buy(bool isBuyAllRoad)
    {
        showPopWindow = false;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GUIShowInfo.Show(Language.notNetwork, true);      
            return;
        }
        GUIShowInfo.Show(Language.buyWating, false);      

        string buyType;
        string price;
        string payCode;
        string productName;
        if (isBuyAllRoad)
        {
            buyType = FlurryParamName.Buy_AllRoad.ToString();
            payCode = StaticConfig.RoadAll.PayCode;
            productName = StaticConfig.RoadAll.Name;
            price = StaticConfig.RoadAll.Price;
        }
        else
        {
            buyType = FlurryParamName.Buy_Road.ToString();
            payCode = StaticConfig.Road[selectedRoad].PayCode;
            productName = StaticConfig.Road[selectedRoad].Name;
            price = StaticConfig.Road[selectedRoad].Price;
            // Records which road is being bought; the all-roads purchase leaves this unchanged.
            Config.currentRoadProductId = selectedRoad;
        }

        // Gets the current Unity Android activity and calls its Java method "doPay" directly.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        string transactionID = Language.buyAppName;
        string transactionText;
        if (isBuyAllRoad)
        {
            transactionText = Language.buyItemAllRoad;
        }
        else
        {
            transactionText = Language.buyItemRoad + StaticConfig.Road[selectedRoad].Name;
        }
        // Debug builds replace the price with 0.01.
        if (Debug.isDebugBuild)
        {
            price = "0.01";
        }

        // int.Parse throws if the pay code is not numeric, so the payment call is skipped but the
        // waiting message stays visible.
        jo.Call("doPay",buyType, transactionID,transactionText,price,int.Parse(payCode));
    }

    private void RestorePurchases()
    {

    }
}
