/*
 * Builds a race from static code. Start clears anything left from a previous race, reads the
 * selected road's configuration and resets other classes' static state. It then creates the road,
 * the computer motorbikes, the player's motorbike, the camera target and the small-map camera, in
 * that order. The order matters: the grid positions need the road's head position and computer
 * count, and the camera needs playerMoto. Every motorbike created is kept in objMotos so Clear can
 * destroy it on the next Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameDeployment {
	// 摩托车间的横规离
	private static float hDistance = 3.2f;
	// 摩托车间的重直距离
	private static float vDistance = 3f;
	
	public static GameObject playerMoto;
	private static ArrayList objMotos = new ArrayList();
	
	
	// 赛道实例化对象
	public static GameObject objRoad = null;
	// 小地图实例化对象
	public static GameObject objSmallMap = null;
	
	// 所有电脑摩托车的类型
	private static List<int> computerMotoType = new List<int>();
	// 电脑摩托车的总数量
	private static int computerMotoCount;
	// 排头摩托车的位置
	private static Vector3 headmostMotoPosition;
	// 排头摩托车的方向
	private static Quaternion headmostMotoRotation;

	
	public static void Start() {
		// 释放可能残留的对象
		Clear();
		
		// 获取电脑摩托车总数
		// 获取排头摩托车位置(由于玩家一直在排头位置启动，并且电脑的车跟在玩家后面，起点位置与玩家一致，故可用堆牌数作为电脑总数，避免出现数据不一致的情况)
		computerMotoCount = StaticConfig.Road[Config.selectedRoad].ComputerMotoCount;
		headmostMotoPosition = StaticConfig.Road[Config.selectedRoad].HeadmostMotoPosition;
		headmostMotoRotation = StaticConfig.Road[Config.selectedRoad].HeadmostMotoRotation;
		
		// 重置摩托前进的距离(将玩家车辆放到赛道时，可能距离上一个增量会增长很快)
		MotoControl.SpeedMS = 0;
		// 手动重置预设道具(不自动使用预设的道具)
		GUIMainPage.pickedUpProp = false;
		
		// 重置资源引用
		SpeedRibbon.StaticInit();
		Nitrogen.StaticInit();
		PropBox.StaticInit();
		Missile.StaticInit();
		MotoAI.StaticInit();
		GUIGameOver.StaticInit();
		
		// 建立赛道
		CreateRoad();
		// 建立电脑车辆
		CreateComputerMotos();
		// 建立玩家摩托车
		CreatePlayerMoto();
		// 切换相机(在sceneGameplay的物体MotoCamera上绑定SmoothFollow类，准备赋值target给它)
		ChangeCamera();
		
		// 建立小地图
		CreatSmallMap();
	}
	
	
	// 释放对象
	public static void Clear() {
		// 消除所有导弹
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Missile"); 
		foreach(GameObject objMissile in objs) {
			GameObject.Destroy(objMissile);
		}

		// 消除所有定位点
		objs = GameObject.FindGameObjectsWithTag("PositionPoint"); 
		foreach(GameObject objPoint in objs) {
			GameObject.Destroy(objPoint);
		}

		// 消除小地图
		if (objSmallMap != null) {
			objSmallMap.SetActive(false);
			GameObject.Destroy(objSmallMap);
		}

		// foreach擦除所有摩托
		foreach(GameObject objMoto in objMotos) {
			// Deactivating first hides each object at once, because Destroy only takes effect at
			// the end of the frame.
			objMoto.SetActive(false);
			GameObject.Destroy(objMoto);
		}
		objMotos.Clear();

		// 消除赛道
		if (objRoad != null) {
			objRoad.SetActive(false);
			GameObject.Destroy(objRoad);
		}
	}

	private static void CreateRoad() {
		objRoad = GameObject.Instantiate(Resources.Load(string.Format("Roads/saidao_{0:00}", Config.selectedRoad + 1))) as GameObject;
		// A missing or inactive StartingLine is only logged; the road is still used.
		if (objRoad.transform.FindChild("StartingLine") == null || !objRoad.transform.FindChild("StartingLine").gameObject.activeSelf) {
			Debug.LogError("Cannot find GameObject StartingLine on road");
		}
		
		Transform tfParent = objRoad.transform.FindChild("waypoints");
		Transform[] tfs = tfParent.GetComponentsInChildren<Transform>();
		// GetComponentsInChildren includes the waypoints transform itself, which the loop skips;
		// with no waypoint children the height stays -1000.
		float highestY = -1000f;
		foreach (Transform tfo in tfs) {
			if (tfParent == tfo) {
				continue;
			}
			if (tfo.position.y > highestY) {
				highestY = tfo.position.y;
			}
		}
		SmallMapPosition.highestPointY = highestY;
	}
	
	private static void CreateComputerMotos() {
		// 横向偏移(math库，数学库)
		float mu = vDistance * Mathf.Sin(Mathf.Deg2Rad * headmostMotoRotation.eulerAngles.y);
		// 正向偏移
		float mv = vDistance * Mathf.Cos(Mathf.Deg2Rad * headmostMotoRotation.eulerAngles.y);
		// 排头摩托坐标(计算在摩托前面)
		Vector3 unitPosition;
		
		computerMotoType.Clear();
		GetComputerMotoType();
		
		// 建立电脑间的摩托车
		for (int n = 0; n < computerMotoType.Count; n++) {
			int indexMoto = computerMotoType[n];
			// The road class narrows the generated type. Class 0 turns types 3 and up into 1 to 3,
			// since Random.Range excludes its int maximum. Class 1 turns 0 into 1 to 3, and the
			// top two types into 1 to motoCount - 3. Class 2 turns 0 into 2 to motoCount - 3, and
			// 1 into 2 to motoCount - 1. Any other class keeps the type.
			if (StaticConfig.Road[Config.selectedRoad].ClassIndex == 0) {
				if (indexMoto >= 3) {
					indexMoto = Random.Range(1, 4);
				}
			}else if (StaticConfig.Road[Config.selectedRoad].ClassIndex == 1) {
				if (indexMoto == 0) {
					indexMoto = Random.Range(1, 4);
				}else if (indexMoto >= StaticConfig.motoCount - 2) {
					indexMoto = Random.Range(1, StaticConfig.motoCount - 2);
				}
			}else if (StaticConfig.Road[Config.selectedRoad].ClassIndex == 2) {
				if (indexMoto == 0) {
					indexMoto = Random.Range(2, StaticConfig.motoCount - 2);
				}
				if (indexMoto == 1) {
					indexMoto = Random.Range(2, StaticConfig.motoCount);
				}
			}
			
			// 克隆(GameObject 仅描述属性， Object克隆所有)
			Object objectMoto = Resources.Load(string.Format("Moto/motuo_{0:00}", indexMoto + 1));
			// With heading angle θ the forward vector is (sin θ, 0, cos θ), so slot n sits 3n
			// units behind the head position. Odd slots also shift 3.2 units sideways along (cos
			// θ, 0, -sin θ). For θ = 0, slot 1 is at head + (3.2, 0, -3) and slot 2 at head + (0,
			// 0, -6).
			unitPosition = headmostMotoPosition - new Vector3(mu, 0, mv) * n;
			// 偶数位置错开一点
			if (n % 2 == 1) {
				unitPosition += new Vector3(hDistance * Mathf.Cos(Mathf.Deg2Rad * headmostMotoRotation.eulerAngles.y), 0, -hDistance * Mathf.Sin(Mathf.Deg2Rad * headmostMotoRotation.eulerAngles.y));
			}
			GameObject objNewMoto = GameObject.Instantiate(objectMoto, unitPosition, headmostMotoRotation) as GameObject;
			objMotos.Add(objNewMoto);
			
			// The player controller and the shadow are stripped from the clone. A ComputerMoto
			// component is attached below with the wheel colliders, the type and the grid slot.
			GameObject.Destroy(objNewMoto.GetComponent<MotoControl>());
			GameObject.Destroy(objNewMoto.transform.FindChild("MotoShadow").gameObject);
			objNewMoto.name = string.Format("ComputerMoto_{0:00}", n + 1);
			objNewMoto.tag = "ComputerMoto";
			
			// 设置属性
			Transform tfMotoCollider = objNewMoto.transform.FindChild("Collider");
			tfMotoCollider.FindChild("MainBody").gameObject.tag = "ComputerMotoCollider";
			tfMotoCollider.FindChild("Avoid").gameObject.tag = "ComputerAvoidCollider";
			
			objNewMoto.AddComponent<ComputerMoto>();
			objNewMoto.GetComponent<ComputerMoto>().WheelF = tfMotoCollider.FindChild("WheelF").GetComponent<WheelCollider>();
			objNewMoto.GetComponent<ComputerMoto>().WheelR = tfMotoCollider.FindChild("WheelR").GetComponent<WheelCollider>();
			objNewMoto.GetComponent<ComputerMoto>().motoStaticIndex = indexMoto;	// 记录位置(类型)
			objNewMoto.GetComponent<ComputerMoto>().motoAlignmentIndex = n;
			
			// 设置摩托骑手的皮肤
			SetMotoDriverSkin(objNewMoto, indexMoto, true);
		}
	}
	
	private static void CreatePlayerMoto() {
		float mu = vDistance * Mathf.Sin(Mathf.Deg2Rad * headmostMotoRotation.eulerAngles.y);
		float mv = vDistance * Mathf.Cos(Mathf.Deg2Rad * headmostMotoRotation.eulerAngles.y);
		// The player takes the slot after the last computer motorbike, index computerMotoCount,
		// with the same spacing and odd-slot shift.
		Vector3 unitPosition = headmostMotoPosition - new Vector3(mu, 0, mv) * computerMotoCount;
		// 偶数位置错开一点
		if (computerMotoCount % 2 == 1) {
			unitPosition += new Vector3(hDistance * Mathf.Cos(Mathf.Deg2Rad * headmostMotoRotation.eulerAngles.y), 0, -hDistance * Mathf.Sin(Mathf.Deg2Rad * headmostMotoRotation.eulerAngles.y));
		}
		// 克隆(需将摩托包含的类型与动画Animation中的脚本文件名称一致)
		Object objectMoto = Resources.Load(string.Format("Moto/motuo_{0:00}", Config.selectedMoto + 1));	// 摩托游戏对象
		playerMoto = GameObject.Instantiate(objectMoto, unitPosition, headmostMotoRotation) as GameObject;
		objMotos.Add(playerMoto);
		playerMoto.name = "PlayerMoto";
		playerMoto.tag = "PlayerMoto";
		
		// 设置属性
		Transform tfMotoCollider = playerMoto.transform.FindChild("Collider");
		tfMotoCollider.FindChild("MainBody").gameObject.tag = "PlayerMotoCollider";
		tfMotoCollider.FindChild("Avoid").gameObject.tag = "PlayerAvoidCollider";
		
		// 设置摩托骑手的皮肤
		SetMotoDriverSkin(playerMoto, Config.selectedMoto, false);
		
		// 启用摩托功能脚本
		playerMoto.GetComponent<MotoControl>().enabled = true;
	}
	
	// 设置需要跟随的目标物体(相机镜头的位置，是合适地显示相机在摩托车的后面，由SmoothFollow实现跟随)
	private static void ChangeCamera() {
		// Needs playerMoto, so it runs after CreatePlayerMoto.
		Camera.main.GetComponent<SmoothFollow>().UpdateTarget(playerMoto.transform);
	}
	
	private static void CreatSmallMap() {
		Object objectSmallMap = Resources.Load("GamePlay/CameraSmallMap");
		objSmallMap = GameObject.Instantiate(objectSmallMap) as GameObject;
		
		// 摄像机位置，在当前赛道的中心点向上
		objSmallMap.transform.position = StaticConfig.Road[Config.selectedRoad].SmallMapPosition;
		Vector2 sizeSmallMap = StaticConfig.Road[Config.selectedRoad].SmallMapSize;
		// Adds a 30-unit margin; orthographicSize is half the vertical view, so the camera shows
		// the map height plus 30.
		float viewSize = sizeSmallMap.y + 30;
		Rect rect;
		// The viewport width makes the map's on-screen pixel shape match (x + 30) : (y + 30). For
		// a 170 x 70 map on 1280 x 720, width = 200 / 100 x 720 / 1280 x 0.2 = 0.225 and height is
		// 0.2, giving 288 x 144 pixels. Wide maps use 20% of the screen height and others 30%;
		// both reach up to 93%.
		if (sizeSmallMap.x > sizeSmallMap.y) {
			// 确保小地图长条矩形能在现实屏幕中完整展现出来(摄像机在旋转前的矫正, 长边为1)
			rect = new Rect(0, 0.73f, (sizeSmallMap.x + 30) / (sizeSmallMap.y + 30) * Screen.height / Screen.width * 0.2F, 0.2F);
		} else {
			rect = new Rect(0, 0.63f, (sizeSmallMap.x + 30) / (sizeSmallMap.y + 30) * Screen.height / Screen.width * 0.3F, 0.3F);
		}
		objSmallMap.GetComponent<Camera>().orthographicSize = viewSize / 2;
		objSmallMap.GetComponent<Camera>().rect = rect;
	}
	
	// 设置摩托骑手的皮肤
	private static void SetMotoDriverSkin(GameObject motoObject, int motoIndex, bool isComputer) {
		// 随机摩托骑手皮肤数
		int randomPicCount = 6;
		
		// 玩家
		Transform tfPlayerDriver = motoObject.transform.FindChild("PlayerDriver");
		// A computer motorbike hides the player rider and gets one of six random skins, numbered 1
		// to 6. The player's motorbike keeps its rider and hides the computer rider if it is
		// active.
		if (tfPlayerDriver != null && isComputer) {
			tfPlayerDriver.gameObject.SetActive(false);
		}
		// 电脑
		Transform tfComputerDriver = motoObject.transform.FindChild("ComputerDriver");
		if (tfComputerDriver != null) {
			if (isComputer) {
				int randomX = Random.Range(0, randomPicCount) + 1;
				tfComputerDriver.renderer.material.mainTexture = Resources.Load("ComputerDriverSkin/cheshou_01_" + randomX.ToString()) as Texture2D;
				tfComputerDriver.gameObject.SetActive(true);
			}else if (tfComputerDriver.gameObject.activeSelf) {
				tfComputerDriver.gameObject.SetActive(false);
			}
		}
	}
	
	// 电脑匹配( 等级 )
	private static void GetComputerMotoType() {
		// Visits difficulty levels 0, 1 and 2 once each in random order, removing each after use,
		// so the grid slots fill in contiguous groups per level. With Difficulty {2, 3, 1} and the
		// order 2, 0, 1, slot 0 is hard, slots 1-2 easy and slots 3-5 medium.
		List<int> listLevel = new List<int>() {0, 1, 2};
		for (int n = 0; n < 3; n++) {
			int getLevel = Random.Range(0, listLevel.Count);
			GenerateMotoType(listLevel[getLevel], StaticConfig.Road[Config.selectedRoad].Difficulty[listLevel[getLevel]]);
			listLevel.Remove(listLevel[getLevel]);
		}
		// A mismatch with the road's computer count is only logged; the grid uses the generated
		// list as it is.
		if (computerMotoType.Count != computerMotoCount) {
			Debug.LogError(string.Format("computerMotoType.Count:{0} != computerMotoCount:{1}", computerMotoType.Count, computerMotoCount));
		}
	}

	// 赛道难易情况
	private static void GenerateMotoType(int diffLevel, int count) {
		// 简单
		if (diffLevel == 0) {
			for (int n = 0; n < count; n++) {
				// Easy picks types below the player's; with selectedMoto 0 the empty range makes
				// Random.Range return 0.
				computerMotoType.Add(Random.Range(0, Config.selectedMoto));
			}
		}else if (diffLevel == 1) {
			// 适中
			for (int n = 0; n < count; n++) {
				computerMotoType.Add(Config.selectedMoto);
			}
		}else if (diffLevel == 2) {
			// 困难
			for (int n = 0; n < count; n++) {
				// Hard picks faster types above the player's, or the player's own type when it
				// already has the last one.
				if (Config.selectedMoto + 1 >= StaticConfig.motoCount) {	// 如果当前选择的摩托车是游戏中最快的车辆
					computerMotoType.Add(Config.selectedMoto);
				}else {
					computerMotoType.Add(Random.Range(Config.selectedMoto + 1, StaticConfig.motoCount));
				}
			}
		}
	}

}
