/*
 * Shows the moto selection page as a carousel of five slots centred on the moto being viewed, with
 * back, choose and buy buttons. OnGUI reads presses, taps and drags and sets animatStatus. Update
 * then moves offsetX each frame, steps selectedMoto when a slide ends, and rebuilds the slot
 * rectangles that OnGUI draws next. Confirming an unlocked moto saves it to Config and GameDataSys
 * and opens the road page. A locked moto starts a purchase through the Android activity instead.
 */
using UnityEngine;

public class GUISelectMoto : MonoBehaviour
{
	//Texture资源
	public Texture car_bg;
	public Texture car_kuang;
	public Texture car_lock;
	/// <summary>
	/// Indexed by moto index, so it needs one entry per moto in StaticConfig.motoCount.
	/// </summary>
	public Texture[] smallMotos;
	/// <summary>
	/// Set in Awake to the same array as smallMotos, so other code can reach the pictures without
	/// this component.
	/// </summary>
	public static Texture[] staticSmallMotos;
	/// <summary>
	/// Private, so their backgrounds come from Resources.Load in Awake rather than from public art
	/// fields.
	/// </summary>
	private GUIStyle car_btn_back_normal = new GUIStyle();
	private GUIStyle car_btn_choose_normal = new GUIStyle();
	private GUIStyle car_btn_buy_normal = new GUIStyle();

	//Rect
	private Rect car_bgRect;
	private Rect car_kuangRect;
	private Rect car_btn_back_normalRect;
	private Rect car_btn_choose_normalRect;
	private Rect car_lockRect;
	private Rect name_textRect;
	private Rect performanceRect;
	private Rect priceRect;

	//文本区域
	public Font font;
	private GUIStyle nameStyle = new GUIStyle();
	private GUIStyle descStyle = new GUIStyle();

	/// <summary>
	/// The moto being viewed on this page; Config.selectedMoto changes only when GUISelect confirms
	/// it.
	/// </summary>
	private int selectedMoto;
	private string currMotoName = string.Empty;
	private string currMotoPerformance = string.Empty;

	/// <summary>
	/// Slot 2 is the centre and shows moto selectedMoto; slot i shows moto selectedMoto + i - 2.
	/// </summary>
	private Rect[] motosRect = new Rect[5];
	private Rect[] lockRect = new Rect[5];

	//GUICACUL
	private Vector2 midMap;
	private Rect mapRect;

	private Vector2 firstPos;
	private Vector2 secondPos;

	private float[] scales = new float[5];

	/// <summary>
	/// Set whenever offsetX may have changed; Update rebuilds the rectangles once and clears it.
	/// </summary>
	private bool shouldUpdate = true;

	/// <summary>
	/// 0 idle, -1 sliding to the next moto, 1 sliding to the previous one, -2 and 2 a short bounce
	/// when dragging past the last or first moto.
	/// </summary>
	private int animatStatus;
	private float offsetX;
	/// <summary>
	/// Distance between slot centres, 444 at 1280 wide; a slide ends once offsetX passes it.
	/// </summary>
	private float maxOffset;

	/// <summary>
	/// True when the press starts inside the vertical band of mapRect; only such presses can drag.
	/// </summary>
	private bool isDragArea;
	/// <summary>
	/// In a bounce, false while moving outward and true while moving back.
	/// </summary>
	private bool returnDirection;
	/// <summary>
	/// A press not yet used by a drag; a tap only counts while it is still set.
	/// </summary>
	private bool buttonDown;
	/// <summary>
	/// A bounce waits at its far point until the mouse is released.
	/// </summary>
	private bool canReturn;

	void Awake()
	{
		staticSmallMotos = smallMotos;
		//读取资源
		car_btn_back_normal.normal.background = Resources.Load(Config.texturesPath + "/SelectMoto/car_btn_back_normal") as Texture2D;
		car_btn_back_normal.active.background = Resources.Load(Config.texturesPath + "/SelectMoto/car_btn_back_selected") as Texture2D;

		car_btn_choose_normal.normal.background = Resources.Load(Config.texturesPath + "/SelectMoto/car_btn_choose_normal") as Texture2D;
		car_btn_choose_normal.active.background = Resources.Load(Config.texturesPath + "/SelectMoto/car_btn_choose_selected") as Texture2D;

		car_btn_buy_normal.normal.background = Resources.Load(Config.texturesPath + "/Unlock/car_btn_buy_normal") as Texture2D;
		car_btn_buy_normal.active.background = Resources.Load(Config.texturesPath + "/Unlock/car_btn_buy_selected") as Texture2D;

		nameStyle.font = font;
		// With scalingX 1.5 the name size is 66 for Chinese and 57 otherwise.
		nameStyle.fontSize = (int)((Config.isChineseLanguage ? 44 : 38) * GUIConfig.scalingX);
		nameStyle.normal.textColor = Color.white;
		nameStyle.alignment = TextAnchor.MiddleCenter;

		descStyle.font = font;
		descStyle.fontSize = (int)(32 * GUIConfig.scalingX);
		descStyle.normal.textColor = Color.white;
		descStyle.fontStyle = FontStyle.Bold;
		descStyle.alignment = TextAnchor.MiddleCenter;
	}

	private void OnEnable()
	{
		// Runs each time the page is shown, so the view restarts at the saved moto with no
		// animation.
		GameSounds.PlayBackgroundMusic();
		selectedMoto = Config.selectedMoto;
		animatStatus = 0;
		offsetX = 0;
		shouldUpdate = true;
		ChangeMoto();
	}

	void Start()
	{
		// Sets bit 0, so moto 0 is always unlocked on this page.
		Config.motoLockStatus |= 1;

		// Runs once, so all rectangles use the scaling at that time. With scalingX 1.5, maxOffset
		// is 666.
		maxOffset = 444 * GUIConfig.scalingX;
		midMap = new Vector2(640 * GUIConfig.scalingX, 266 * GUIConfig.scalingY);
		mapRect = new Rect(420 * GUIConfig.scalingX, 126 * GUIConfig.scalingY, 440 * GUIConfig.scalingX, 280 * GUIConfig.scalingY);

		car_bgRect = new Rect(0, 0, Screen.width, Screen.height);
		car_kuangRect = new Rect(400 * GUIConfig.scalingX, 106 * GUIConfig.scalingY, 480 * GUIConfig.scalingX, 320 * GUIConfig.scalingY);
		name_textRect = new Rect(400 * GUIConfig.scalingX, 430 * GUIConfig.scalingY, 480 * GUIConfig.scalingX, 70 * GUIConfig.scalingY);
		performanceRect = new Rect(140 * GUIConfig.scalingX, 620 * GUIConfig.scalingY, 1000 * GUIConfig.scalingX, 60 * GUIConfig.scalingY);
		// Button sizes come from their textures, which Awake has already loaded, since Awake runs
		// before Start.
		car_btn_back_normalRect = new Rect(1074 * GUIConfig.scalingX, 10 * GUIConfig.scalingY, car_btn_back_normal.normal.background.width * GUIConfig.scalingX, car_btn_back_normal.normal.background.height * GUIConfig.scalingY);
		car_btn_choose_normalRect = new Rect(950 * GUIConfig.scalingX, 494 * GUIConfig.scalingY, car_btn_choose_normal.normal.background.width * GUIConfig.scalingX, car_btn_choose_normal.normal.background.height * GUIConfig.scalingY);
		priceRect = new Rect(car_btn_choose_normalRect.x, car_btn_choose_normalRect.y - 60 * GUIConfig.scalingY, car_btn_choose_normalRect.width, 60 * GUIConfig.scalingY);
		// Only the size is kept here; Update places one lock rectangle in each slot.
		car_lockRect = new Rect(0, 0, car_lock.width * GUIConfig.scalingX * 0.85f, car_lock.height * GUIConfig.scalingY * 0.85f);
	}

	void Update()
	{
		// The return skips the animation step for this frame.
		if (Config.allowPageReturn && Input.GetKeyDown(KeyCode.Escape) && !GUIUtility.hasModalWindow)
		{
			GUIBack();
			return;
		}

		// Speed is three slot spacings a second, so one slide takes about a third of a second. At
		// maxOffset 444 and a 0.02 s frame, offsetX moves 26.64 per frame.
		float time = maxOffset * 3 * Time.deltaTime;
		// Bounce at the last moto: it moves left to -maxOffset / 5 (-88.8 at 444) and waits for
		// the release before coming back to 0.
		if (animatStatus == -2)
		{
			shouldUpdate = true;
			if (!returnDirection)
			{
				offsetX -= time;
				if (offsetX <= -maxOffset / 5)
				{
					returnDirection = true;
				}
			}
			else if (canReturn)
			{
				offsetX += time;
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
			offsetX -= time;
			// Once the next moto passes the centre, selectedMoto steps and offsetX resets, so the
			// slots re-centre without a jump.
			if (offsetX < -maxOffset)
			{
				selectedMoto++;
				animatStatus = 0;
				offsetX = 0;
				ChangeMoto();
				GameSounds.PlaySelectMoto();
			}
		}
		else if (animatStatus == 1)
		{
			shouldUpdate = true;
			offsetX += time;
			// Mirror of the case above: it steps back to the previous moto.
			if (offsetX > maxOffset)
			{
				selectedMoto--;
				animatStatus = 0;
				offsetX = 0;
				ChangeMoto();
				GameSounds.PlaySelectMoto();
			}
		}
		else if (animatStatus == 2)
		{
			// Mirror of the -2 bounce, at the first moto.
			shouldUpdate = true;
			if (!returnDirection)
			{
				offsetX += time;
				if (offsetX > maxOffset / 5)
				{
					returnDirection = true;
				}
			}
			else if (canReturn)
			{
				offsetX -= time;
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
			for (int i = 0; i < 5; i++)
			{
				// Scale falls off with the slot's distance from the centre. At rest, slot 2 gets
				// 1, slots 1 and 3 get 1 - 444/1332*0.9 = 0.7, and slots 0 and 4 get 0.4.
				scales[i] = 1 - Mathf.Abs(maxOffset * (i - 2) + offsetX) / (maxOffset * 3) * 0.9f;
				// Each rectangle is mapRect scaled and centred on midMap shifted by the slot's
				// offset.
				motosRect[i] = new Rect(midMap.x + maxOffset * (i - 2) + offsetX - (mapRect.width / 2) * scales[i],
					midMap.y - (mapRect.height / 2) * scales[i], mapRect.width * scales[i], mapRect.height * scales[i]);

				// The lock sits in the slot's lower right corner, inset to 97% of its size and
				// scaled like the slot.
				lockRect[i] = new Rect(motosRect[i].x + motosRect[i].width * 0.97f - car_lockRect.width * scales[i],
					motosRect[i].y + motosRect[i].height * 0.97f - car_lockRect.height * scales[i], car_lockRect.width * scales[i], car_lockRect.height * scales[i]);
			}
		}
	}

	void OnGUI()
	{
		GUI.DrawTexture(car_bgRect, car_bg);//背景
		GUI.DrawTexture(car_kuangRect, car_kuang);

		// Input is handled before drawing, and a new press is ignored while an animation runs.
		if (Event.current.type == EventType.MouseDown)
		{
			if (animatStatus == 0)
			{
				firstPos = Event.current.mousePosition;
				isDragArea = firstPos.y > mapRect.y && firstPos.y < mapRect.y + mapRect.height;
				buttonDown = true;
			}
		}
		else if (Event.current.type == EventType.MouseUp)
		{
			if (buttonDown && animatStatus == 0)
			{
				// A tap counts only if the press and the release are both inside the same side
				// slot: slot 1 goes back and slot 3 goes forward.
				if (motosRect[1].Contains(firstPos) && motosRect[1].Contains(Event.current.mousePosition))
				{
					if (selectedMoto > 0)
					{
						animatStatus = 1;
					}
				}
				else if (motosRect[3].Contains(firstPos) && motosRect[3].Contains(Event.current.mousePosition))
				{
					if (selectedMoto < StaticConfig.motoCount - 1)
					{
						animatStatus = -1;
					}
				}
			}
			// Any release clears the press and lets a waiting bounce return.
			buttonDown = false;
			isDragArea = false;
			firstPos = new Vector2(0, 0);
			secondPos = new Vector2(0, 0);
			canReturn = true;
		}
		else if (Event.current.type == EventType.MouseDrag)
		{
			if (animatStatus == 0 && isDragArea)
			{
				secondPos = Event.current.mousePosition;
				// A horizontal move of more than 20 pixels starts a slide, or a bounce at the end
				// of the list. Clearing buttonDown lets one press start only one animation and
				// keeps the release from also counting as a tap.
				if (secondPos.x < firstPos.x && firstPos.x - secondPos.x > 20)
				{
					if (selectedMoto < StaticConfig.motoCount - 1)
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
					if (selectedMoto > 0)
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

		// 两侧的摩托只在滑动时画出最外一辆
		for (int i = 0; i < 5; i++)
		{
			// Motos past either end are skipped. The outer slots are drawn only while sliding
			// toward them, since at rest they lie off the shown area.
			int index = selectedMoto + i - 2;
			if (index < 0 || index >= StaticConfig.motoCount || (i == 0 && animatStatus != 1) || (i == 4 && animatStatus != -1))
			{
				continue;
			}
			// Alpha is scale squared, so a side moto at 0.7 is drawn at 0.49.
			GUI.color = new Color(1, 1, 1, scales[i] * scales[i]);
			GUI.DrawTexture(motosRect[i], smallMotos[index]);
			if ((Config.motoLockStatus & (1 << index)) == 0)
			{
				GUI.DrawTexture(lockRect[i], car_lock);
			}
		}
		// Restores the colour so the labels and buttons below are not faded.
		GUI.color = Color.white;

		GUI.Label(name_textRect, currMotoName, nameStyle);
		GUI.Label(performanceRect, currMotoPerformance, descStyle);

		if (GUI.Button(car_btn_back_normalRect, string.Empty, car_btn_back_normal))
		{
			GUIBack();
		}
		// A locked moto shows its price and the buy style; both buttons call GUISelect, which
		// decides between buying and choosing. Presses during an animation are ignored.
		if ((Config.motoLockStatus & (1 << selectedMoto)) == 0)
		{
			GUI.Label(priceRect, StaticConfig.Moto[selectedMoto].FormattedPrice, nameStyle);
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

	private void ChangeMoto()
	{
		// The performance text uses the first three values of the moto's Performance.
		float[] performance = StaticConfig.Moto[selectedMoto].Performance;
		currMotoName = StaticConfig.Moto[selectedMoto].Name;
		currMotoPerformance = string.Format(Language.motoPerformance, performance[0], performance[1], performance[2]);
	}

	private void GUIChangeMoto(int select)
	{
		selectedMoto = select;
		ChangeMoto();
		GameSounds.PlaySelectMoto();
	}

	/// <summary>
	/// Hides this page and shows the home page, found by name under Screen.
	/// </summary>
	private void GUIBack()
	{
		GameSounds.PlayBackBtn();

		gameObject.SetActive(false);
		GameObject.Find("Screen").transform.FindChild("GUIHomePage").gameObject.SetActive(true);
	}

	private void GUISelect()
	{
		if ((Config.motoLockStatus & (1 << selectedMoto)) == 0)
		{
			Buy();
			return;
		}

		GameSounds.PlaySelectBtn();
		// The choice is stored in Config and flushed to saved data before the road page opens.
		Config.selectedMoto = selectedMoto;
		GameDataSys.SetInt(GameDataKey.selectedMoto.ToString(), Config.selectedMoto);
		GameDataSys.Flush();
		gameObject.SetActive(false);
		GameObject.Find("Screen").transform.FindChild("GUISelectRoad").gameObject.SetActive(true);
	}

	private void Buy()
	{
		// Offline, it only shows the network message and starts no payment.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GUIShowInfo.Show(Language.notNetwork, true);
			return;
		}
		// The waiting message is shown before the payment call.
		GUIShowInfo.Show(Language.buyWating, false);

		string price = StaticConfig.Moto[selectedMoto].Price;
		// Debug builds send a price of 0.01 instead of the listed one.
		if (Debug.isDebugBuild)
		{
			price = "0.01";
		}

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// int.Parse throws if PayCode is not a whole number.
		jo.Call("doPay", FlurryParamName.Buy_Moto.ToString(), Language.buyAppName, Language.buyItemMoto + StaticConfig.Moto[selectedMoto].Name, price, int.Parse(StaticConfig.Moto[selectedMoto].PayCode));
	}
}
