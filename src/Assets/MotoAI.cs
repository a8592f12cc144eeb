/*
 * Runs the race logic for cars and missiles in a Unity racing scene. Register ties each instance
 * to one player car, computer car or missile and builds that object's own waypoint list from the
 * name-sorted children of the "waypoints" object. Static fields hold the race state they all
 * share: lap length, start and finish distance, each computer car's driven distance, and which
 * cars finished and when. StaticInit must run before Register, because it sizes the
 * per-computer-car arrays that Register, the handlers and CalcTopThree index by car number. On
 * each call, PlayerHandle, ComputerMotoHandle and MissileHandle turn the distance to the next
 * waypoint into a fractional driven distance, move the waypoint indices forward and recover cars
 * that have turned round, fallen or stopped. PlayerPosition, TriggerStartingLine and CalcTopThree
 * then read those distances and finish times to give the rank, the lap and the podium.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One instance per registered car or missile. Its instance fields hold that object's own waypoint
/// list and indices, while the static fields are shared by every instance in the race.
/// </summary>
public class MotoAI
{
    /// <summary>是否赛道相关处理都已准备好，让小车开始跑了</summary>
	public bool IsReady;

	/// <summary>
	/// Set both by finish-line checks and by PlayerHandle. Once true, computer cars stop updating
	/// their driven distance and the finish count no longer grows.
	/// </summary>
	public static volatile bool IsGameOver = false; // 比赛是否结束

	/// <summary>
	/// Set by Ready once the ready count goes past computerMotoCount, that is, after every computer
	/// car plus one more have called Ready.
	/// </summary>
	public static bool AllMotoReady = false; // 是否所有赛车都已准备好

	private static bool _GameStarted = false; // 游戏是否开始

	/// <summary>玩家完成比赛用时</summary>
	public static float SpendTime;

	/// <summary>获得奖牌的玩家小车的静态索引</summary>
	public static int[] topThreeMotoIndex = new int[3];

	/// <summary>获得奖牌的玩家小车所用的时间</summary>
	public static float[] topThreeMotoTime = new float[3];

	/// <summary>打开限速器使用的最大速度</summary>
	public float RealMaxSpeed;

	#region 自身属性

	/// <summary>
	/// Indexed by computer car number (motoIndex), not by static index. Each array is allocated
	/// with computerMotoCount entries in StaticInit.
	/// </summary>
	public static bool[] hasMotoReached; // 小车是否已冲过终点
	/// <summary>
	/// Seconds from gameStartTime to the moment the car was marked as finished, so the value does
	/// not depend on the scene's load time.
	/// </summary>
	private static float[] motoReachedTime; // 小车冲过终点使用的时间
	/// <summary>
	/// Maps a computer car number to the static index passed to Register. CalcTopThree reports this
	/// value in topThreeMotoIndex.
	/// </summary>
	private static int[] motoStaticIndex; // 赛车的静态索引

	/// <summary>玩家小车的静态索引</summary>
	private static int playerMotoStaticIndex;

	/// <summary>当前赛车使用的轨迹航路点列表</summary>
	private List<WayPointStruct> waypoints = new List<WayPointStruct>();

	/// <summary>用做复制的静态航路点列表</summary>
	private static List<WayPointStruct> originalWaypoints = new List<WayPointStruct>();

	/// <summary>按赛车索引保存的所有赛车的Transform</summary>
	private static Dictionary<int, Transform> allMotos = new Dictionary<int, Transform>();

	/// <summary>
	/// Counts Ready calls since StaticInit. Nothing here decrements it, so two Ready calls on one
	/// instance count twice.
	/// </summary>
	private static int readyMotoCount = 0; // 已标记准备就绪的赛车数

	private static int computerMotoCount = 0; // 电脑赛车数

	/// <summary>
	/// Incremented at most once per computer car, under reachedMutex, and only while IsGameOver is
	/// false. PlayerPosition uses it as the player's best possible rank once cars have finished.
	/// </summary>
	private static int reachedMotoCount = 0; // 已冲过终点的赛车数
	/// <summary>
	/// Driven distance in waypoint units: the integer part is the index of the last waypoint passed
	/// and the fraction is how far the car has gone toward the next one. A value of -1 means the
	/// car has not been measured yet.
	/// </summary>
	private static float[] motoDrivedPosition = null; // 赛车行驶的路程

	/// <summary>
	/// Same units as motoDrivedPosition; -1 until PlayerHandle first measures it.
	/// </summary>
	public static float playerDrivedPosition = -1; // 玩家赛车行驶的路程

	/// <summary>
	/// Set by the first GetWaypoints call to the number of child waypoints, which is the transform
	/// count minus the parent. A value of 0 means it has not been set yet.
	/// </summary>
	public static int pointCountPerCycle = 0; // 每圈包含的轨迹航路点数量

	/// <summary>
	/// Set through the GameStarted setter. SpendTime and motoReachedTime are measured from this
	/// moment.
	/// </summary>
	private static float gameStartTime = 0; // 游戏开始（倒计时结束）的时刻

	/// <summary>
	/// Only the player instance uses this, as the time of the next missile fired at a computer car.
	/// Register sets it 8 to 16 seconds ahead.
	/// </summary>
	private float nextComputerMissileTime; // 计算机下一次发射导弹的时间

	/// <summary>
	/// Cheer sounds from PlayerPosition are spaced at least 2 seconds apart by this timestamp.
	/// </summary>
	private static float nextCheerTime = 0; // 下一次加油的时间

	private static object reachedMutex = new object(); // 保证计算赛车到达终点次数时的唯一性

	/// <summary>
	/// Index into the static per-car arrays and key in allMotos. Missiles use -2, and GetWaypoints
	/// also uses its parity to pick the lateral sway phase.
	/// </summary>
	private int currentMotoIndex; // 赛车静态索引
	/// <summary>
	/// Waypoint the car has most recently passed. It moves forward once the waypoint lies more than
	/// 20 units behind the car.
	/// </summary>
	private int currentWaypointIndex; // 上一次检查的航路点索引
	/// <summary>
	/// Waypoint the car is heading for. It moves forward once the car is within
	/// distanceForChangePoint of it, and it is also the base of the driven-distance value.
	/// </summary>
	private int nextWaypointIndex; // 下一个航路点索引
	/// <summary>
	/// Reused as scratch by the handlers: either the current or the next waypoint in the car's
	/// local space.
	/// </summary>
	private Vector3 relativeWaypointPosition; // 下一个点相对于赛车的坐标
	private Transform currentMoto; // 当前赛车的Transform组件的引用

	/// <summary>导弹航路点的横向偏移</summary>
	private float missilePointOffset;

	/// <summary>起点X坐标</summary>
	public static float startPosition = 0;

	/// <summary>终点X坐标</summary>
	public static float endPosition = 0;

	/// <summary>
	/// The player's rank at the previous PlayerPosition read, used to detect a rise in rank. It
	/// starts at 8 and StaticInit does not reset it.
	/// </summary>
	private static int lastPosition = 8;

	/// <summary>前轮引用，判断小车是否能驱动</summary>
	private WheelCollider WheelF;
	/// <summary>后轮引用，判断小车是否能驱动</summary>
	private WheelCollider WheelR;
	/// <summary>每一个航路都前防止判定为下一个航路点的距离</summary>
	private static readonly int maxMagnitudeBetweenTwoPoints = 100;

	/// <summary>赛道原本允许出现的最远航路点相对位置</summary>
	private static readonly int originalDistanceForChangePoint = 20;
	/// <summary>目前使用的防止判定为下一个航路点的距离</summary>
	private static int distanceForChangePoint = 20;

	/// <summary>赛车类型</summary>
	private MotoType motoType;

	/// <summary>
	/// Chosen in Register from the object's tag. It decides how GetWaypoints offsets each waypoint
	/// and which post-processing runs afterward.
	/// </summary>
	private enum MotoType
	{
		Player,
		Computer,
		Missile
	}

	/// <summary>
	/// A copy of a waypoint's pose, so each car can keep its own shifted version of the track.
	/// </summary>
	private struct WayPointStruct
	{
		public Vector3 position;
		public Quaternion rotation;
		public WayPointStruct(Vector3 v, Quaternion q)
		{
			this.position = v;
			this.rotation = q;
		}
	}
	#endregion
	#region 比赛相关

	/// <summary>总圈数</summary>
	private static int totalCircleCount = 1;
	/// <summary>是否开始比赛（倒计时结束了）</summary>
	public static bool GameStarted
	{
		get
		{
			// Reads the backing field, so the value persists across scenes until StaticInit clears
			// it.
			return _GameStarted;
		}
		set
		{
			// Only a change to true records the start time. Setting false leaves gameStartTime as
			// it is until the next start.
			_GameStarted = value;
			if (value == true)
			    gameStartTime = Time.time; 
		}
	}
	#endregion

	#region 赛车方法
	/// <summary>当前赛车是否处于归位状态</summary>
	public bool IsMotoReversed;

	/// <summary>用于在电脑赛车倒车时计时，以便在时间达到一定再归位车子</summary>
	private float fStopedTime;

    /// <summary>是否在导弹爆炸后停顿</summary>
    private bool isBombing;

    /// <summary>在导弹爆炸后停顿</summary>
    public bool IsBombing
    {
        get
        {
            return this.isBombing;
        }
        set
        {
            this.isBombing = value;
            this.fStopedTime = 0;
        }
    }
    #endregion

    #region 静态方法
    /// <summary>获取玩家当前位置</summary>
    public static int PlayerPosition
	{
		get
		{
			// After the race ends, the rank is the number of computer cars that finished plus one,
			// because the player is placed right behind them.
			if (IsGameOver)
			{
				return reachedMotoCount + 1;
			}
			// Before the start or before StaticInit, the player is reported last:
			// computerMotoCount + 1.
			if (GameStarted == false || motoDrivedPosition == null)
			{
				return computerMotoCount + 1;
			}

			// Rank is 1 plus the number of computer cars at or ahead of the player's driven
			// distance. For example, 5 cars with two at or ahead give 3. A car still at -1 counts
			// as ahead.
			int position = 1;
			for (int i = 0; i < computerMotoCount; i++)
			{
				// 小于0时表明赛车尚未开始计算路程，视为在玩家前面
				if (motoDrivedPosition[i] >= playerDrivedPosition || motoDrivedPosition[i] < 0)
				{
					position++;
				}
			}
			// The rank cannot be better than the number of finished cars plus one. In the example
			// above, with 3 cars already finished, 3 becomes 4.
			int currentPosition = (position > reachedMotoCount + 1 ? position : reachedMotoCount + 1);
			// This getter has side effects. A move up into the top three plays a cheer
			// (rate-limited), and lastPosition is updated, so any caller, CalcTopThree included,
			// can trigger them.
			if ((lastPosition != currentPosition))
			{
				// 发生了排名变化
				if ((currentPosition <= 3) && (currentPosition < lastPosition) && (Time.time > nextCheerTime))
				{
					// 前三名且排名上升了
					nextCheerTime = Time.time + 2f;
					GameSounds.PlayCheer();
				}
				lastPosition = currentPosition;
			}
			return currentPosition;
		}
	}

	/// <summary>获取赛车数量</summary>
	public static int MotoCount
	{
		get
		{
			// Computer cars plus the single player car.
			return computerMotoCount + 1;
		}
	}

	/// <summary>获取玩家当前圈数</summary>
	public static int PlayerCycleIndex
	{
		get
		{
			// Returns 1 until the lap length is known, which also avoids dividing by zero below.
			int playerCycleByMoveDistance = 1;
			if (pointCountPerCycle <= 0) return playerCycleByMoveDistance;
			// The cast applies before the integer division. With a 50-point lap, startPosition 0.6
			// and a driven distance of 60.2: (int)58.6 = 58, 58 / 50 = 1, plus 1 = lap 2.
			playerCycleByMoveDistance = (int)(playerDrivedPosition - startPosition - 1) / pointCountPerCycle + 1;
			// 应该返回两种计算方式中的较大者
			if (currCycleIndex > playerCycleByMoveDistance) playerCycleByMoveDistance = currCycleIndex;
			return playerCycleByMoveDistance;
		}
	}

	/// <summary>重置静态成员，场景加载完成之后自动开始比赛</summary>
	public static void StaticInit()
	{
		// Clears every shared race value before a race. It must run before any Register call,
		// since Register writes into motoStaticIndex and GetWaypoints reads totalCircleCount.
		IsGameOver = false;
		AllMotoReady = false;
		// Goes through the property, so gameStartTime is left unchanged here.
		GameStarted = false;
		SpendTime = 0;

		reachedMotoCount = 0;
		allMotos.Clear(); // 可以不在场景Road加载时重启
		readyMotoCount = 0; // 可以不在场景Road加载时重启
		pointCountPerCycle = 0;
		playerDrivedPosition = -1;
		// Extreme starting values, so the first player waypoint replaces both the lowest and the
		// highest Y.
		lowestPointY = 10000;
		HighestPointY = -10000;
		currCycleIndex = 1;
		startPosition = 0;
		endPosition = 0;
		// Set to null and then reallocated a few lines below; PlayerPosition checks for null.
		motoDrivedPosition = null;
		playerMotoStaticIndex = -1;

		// Lap count and computer car count come from the selected road's static configuration.
		// They size the arrays below and set the finish distance in GetWaypoints.
		totalCircleCount = StaticConfig.Road[Config.selectedRoad].Laps;
		computerMotoCount = StaticConfig.Road[Config.selectedRoad].ComputerMotoCount;

		// Fresh arrays each race, with -1 marking cars that have no driven distance or static
		// index yet.
		hasMotoReached = new bool[computerMotoCount];
		motoReachedTime = new float[computerMotoCount];
		motoDrivedPosition = new float[computerMotoCount];
		motoStaticIndex = new int[computerMotoCount];
		for (int i = 0; i < computerMotoCount; i++)
		{
			hasMotoReached[i] = false;
			motoReachedTime[i] = 0;
			motoDrivedPosition[i] = -1;
			motoStaticIndex[i] = -1;
		}

		// -1 marks an empty podium slot until CalcTopThree fills it.
		for (int i = 0; i < topThreeMotoIndex.Length; i++)
		{
			topThreeMotoIndex[i] = -1;
			topThreeMotoTime[i] = 0;
		}
	}

	/// <summary>最高点</summary>
    public static float HighestPointY = 0f;


	/// <summary>赛车静态Id，使用哪一个静态属性注册道路航路点</summary>
	public int Register(Transform trans, int motoIndex)
	{
		// Short form for callers with no static index or wheel colliders. Those handlers read
		// WheelF and WheelR, so a car registered this way must not reach them.
		return Register(trans, motoIndex, -1, null, null);
	}

    /// <summary>赛车静态Id，使用哪一个静态属性注册道路航路点</summary>
	public int Register(Transform trans, int motoIndex, int staticIndex, WheelCollider wf, WheelCollider wb)
	{
        // Returns 0, or ±1 for a missile that found another object within 3.5 units beside it. The
        // tag of the transform decides the role, and GetWaypoints always runs last, because it
        // depends on motoType, currentMotoIndex and the missile offset set here.
        int missileTag = 0;
        this.currentWaypointIndex = 0;
        this.nextWaypointIndex = 0;
		// A static value, so each Register call restores the 20-unit switch distance for every
		// car.
		distanceForChangePoint = originalDistanceForChangePoint;
		this.IsReady = false;
		this.WheelF = wf;
		this.WheelR = wb;
		this.currentMoto = trans;
		if (this.currentMoto.tag == "PlayerMoto")
		{
			this.currentMotoIndex = motoIndex;
			playerMotoStaticIndex = staticIndex;
			this.motoType = MotoType.Player;
			// allMotos.Add throws if the same motoIndex is registered twice before StaticInit
			// clears the dictionary.
			allMotos.Add(motoIndex, trans);

            // Turns the remaining prop time into a start time and then clears it, so
            // PlayerHandle's countdown carries on from where it was.
            PropBox.lastPropTime = Time.time - PropBox.propRemanentSeconds;
            PropBox.propRemanentSeconds = 0;
            this.nextComputerMissileTime = Time.time + Random.Range(8f, 16f);
		}
		else if (this.currentMoto.tag == "ComputerMoto")
		{
            this.currentMotoIndex = motoIndex;
            // The motoIndex of a computer car must be below computerMotoCount, because it indexes
            // the arrays StaticInit allocated.
            motoStaticIndex[currentMotoIndex] = staticIndex;
			this.motoType = MotoType.Computer;
			allMotos.Add(motoIndex, trans);
		}
		else if (this.currentMoto.tag == "Missile")
		{// 导弹没有AI，只有timerHandle和MissileHandle
			// Missiles are never stored in allMotos and never index the per-car arrays by their
			// own number.
			this.currentMotoIndex = -2;
			this.motoType = MotoType.Missile;
			if (motoIndex >= 0)
			{
				// 计算机发出导弹
				this.currentWaypointIndex = (int)motoDrivedPosition[motoIndex];
			}
			else
			{
				// 玩家发出导弹
				this.currentWaypointIndex = (int)playerDrivedPosition;
			}
			this.nextWaypointIndex = this.currentWaypointIndex + 1;
			missilePointOffset = 0;
			// 用物理引擎依次判断该导弹右方或左方是否已经有别的导弹，以便调整导弹航路点，两枚导弹不会在航路点相聚而引起方向不确定导致相撞
			RaycastHit hit;
			// Casts 12 units to the right from 2 units above the missile. The left cast only runs
			// when something was hit on the right at 3.5 units or more. An object closer than 3.5
			// on one side moves this missile's waypoints 1.2 units to the other side, away from
			// it.
			if (Physics.Raycast(trans.position + Vector3.up * 2, trans.TransformDirection(Vector3.right), out hit, 12))
			{
				if (hit.distance < 3.5f)
				{
					missilePointOffset = 1.2f;
					missileTag = 1;
				}
				else if (Physics.Raycast(trans.position + Vector3.up * 2, trans.TransformDirection(Vector3.left), out hit, 12))
				{
					if (hit.distance < 3.5f)
					{
						missilePointOffset = -1.2f;
						missileTag = -1;
					}
				}
			}
		}
        this.GetWaypoints();
        return missileTag;
	}

    /// <summary>标记赛车准备就绪</summary>
	public void Ready()
	{
		// Each call adds one to the shared count, and the race is ready once the count passes
		// computerMotoCount.
		this.IsReady = true;
		readyMotoCount++;
		if (readyMotoCount > computerMotoCount)
		{
			AllMotoReady = true;
		}
	}

	private static void LogWarning(string format, params object[] args)
	{
		// Formats first, so the args must match the placeholders in format or string.Format
		// throws.
		UnityEngine.Debug.LogWarning(string.Format(format, args));
	}

    #endregion

    #region 航路方法

    /// <summary>按名字排序航路点</summary>
    private Transform[] ArraySort(Transform[] transAray)
	{//数组排序
		// Exchange sort in place by string comparison, so names order by their characters: "wp10"
		// comes before "wp2". The same array is returned.
		Transform temp;
		for (int i = 0; i < transAray.Length - 1; i++)
		{
			for (int j = i + 1; j < transAray.Length; j++)
			{
				if (transAray[i].name.CompareTo(transAray[j].name) > 0)
				{
					temp = transAray[i];
					transAray[i] = transAray[j];
					transAray[j] = temp;
				}
			}
		}
		return transAray;
	}

	/// <summary>根据车辆的trans组件设置动态航路点</summary>
	private void GetWaypoints()
    {
        // The scene must contain an object named "waypoints". Without it the list stays as it was
        // and the lap length is never set.
        GameObject goWaypoints = GameObject.Find("waypoints");
        if (goWaypoints == null)
        {
            LogWarning("GetWaypoints: cannot find GameObject waypoints");
            return; //未找到子对象
        }

        int nodeIndex = 0;
        // Each instance refills its own list, so calling Register again rebuilds the path.
        this.waypoints.Clear(); // 因为原本waypoints是静态的

        // GetComponentsInChildren includes the parent's own transform. That is why the lap length
        // is Length - 1 and why the loop skips goWaypoints.transform.
        Transform[] trans = goWaypoints.GetComponentsInChildren<Transform>();
        // 将航路点按名字排序
        trans = this.ArraySort(trans);
        // Only the first instance to get here sets the lap length and the finish distance. A
        // computer car with index 0 later moves the finish distance by startPosition.
        if (pointCountPerCycle == 0)
        {
            // 应在这里初始化赛道轨迹相关属性
            pointCountPerCycle = trans.Length - 1;
            if (pointCountPerCycle <= 0)
            {
                LogWarning("Cannot find GameObject waypoints");
            }
            endPosition = pointCountPerCycle * totalCircleCount;
        }
        // Amplitude of the computer car's lateral sway, 1 to 3 units.
        float radiusX = Random.Range(1f, 3f); // 最大偏移距离二倍
        // Sway divisor between about 0.79 and 2.09. sin(n / r) repeats every 2πr waypoints, so
        // roughly every 5 to 13 waypoints.
        float refinedAngle = Mathf.PI / Random.Range(1.5f, 4f);

        float rotationAngle = (Random.Range(-100, 100) > 0 ? 0 : Mathf.PI);
						
        // Even-numbered computer cars start the sway wave in its first half period and
        // odd-numbered ones in the second, so neighbouring cars tend to be offset toward opposite
        // sides.
        if (currentMotoIndex % 2 == 0)
        {
            rotationAngle = Random.Range(0f, 1f) * Mathf.PI;
        }
        else
        {
            rotationAngle = Random.Range(0f, 1f) * Mathf.PI + Mathf.PI;
        }

        // Stores totalCircleCount + 1 laps of points, so indices a little past endPosition stay
        // valid. For example, 40 points and 2 laps give 120 entries.
        for (int j = 0; j < totalCircleCount + 1; j++) // 多生成一圈航路点
        {
            foreach (Transform node in trans)
            {
                if (node != goWaypoints.transform)
                {
                    switch (motoType)
                    {
                        case MotoType.Player:
                            // Only the player's pass records the track's height range.
                            // lowestPointY is used for fall detection by both handlers.
                            if (node.position.y < lowestPointY)
                            {
                                lowestPointY = node.position.y;
							}

                            if(node.position.y > HighestPointY)
                            {
                                HighestPointY = node.position.y;
                            }
                            
                            this.waypoints.Add(new WayPointStruct(node.position, node.rotation));
                            break;

                        case MotoType.Computer:
                            // nodeIndex keeps counting across laps, so the sway carries on
                            // smoothly from one lap into the next.
                            float xOffset = Mathf.Sin(nodeIndex / refinedAngle + rotationAngle) * radiusX;
                            // Moves the point along the waypoint's horizontal side axis: (-cos
                            // yaw, 0, sin yaw) times xOffset, so a positive offset moves it to the
                            // waypoint's left.
                            Vector3 newPosition = new Vector3(node.position.x - xOffset * Mathf.Cos(Mathf.Deg2Rad * node.rotation.eulerAngles.y),
                                node.position.y,
                                node.position.z + xOffset * Mathf.Sin(Mathf.Deg2Rad * node.rotation.eulerAngles.y));
                            this.waypoints.Add(new WayPointStruct(newPosition, node.rotation));
                            break;

                        case MotoType.Missile:
                            // 不采用沿航路点轨迹
                            Vector3 ptNode = node.TransformPoint(missilePointOffset, 0, 0);
                            this.waypoints.Add(new WayPointStruct(ptNode, node.rotation));
                            break;
                    }
                    nodeIndex++;
                }
            }
		}

		// Points the car at the waypoint nearest its spawn position instead of index 0.
		GetNearestPointIndex();
        if (this.motoType == MotoType.Player)
        {
            // Assigns the same list object, not a copy. BringMotoBack, CreateSpeedRibbon and
            // PlayerHandle's prop placement read the player's path through it.
            originalWaypoints = waypoints;
            // 在玩家前面的航路点设置2处小加速带
            CreateSpeedRibbon();
        }
        else if (motoType == MotoType.Computer && currentMotoIndex == 0)
        {
            // Computer car 0 defines where the race starts: its driven distance at spawn becomes
            // startPosition. For example, next index 3 and 40 units away give 2 + 0.6 = 2.6, and
            // the finish moves by the same amount.
            Vector3 localTargetPosition = currentMoto.InverseTransformPoint(waypoints[nextWaypointIndex].position);
            startPosition = (nextWaypointIndex - 1) + (1 - (localTargetPosition.magnitude / maxMagnitudeBetweenTwoPoints));
            endPosition = pointCountPerCycle * totalCircleCount + startPosition;
		}
		else if (motoType == MotoType.Missile)
		{
			Vector3 lt = currentMoto.InverseTransformPoint(waypoints[currentWaypointIndex].position);
			// If the first waypoint is more than 20 units ahead, the missile turns to face it. If
			// it is nearer, the missile only takes that waypoint's yaw, so it does not turn
			// sideways toward its shifted point.
			if (lt.z > originalDistanceForChangePoint)
			{
				currentMoto.LookAt(waypoints[currentWaypointIndex].position);
			}
			else
			{
				// 导弹生成时直接朝向横向位移点，所以不会再自动转向第一个航路点，导弹会直接顶着左右两侧移动
				currentMoto.rotation = Quaternion.Euler(0, waypoints[currentWaypointIndex].rotation.eulerAngles.y, 0);
			}
		}
	}

    /// <summary>在玩家前面的航路点设置2处小加速带</summary>
    private void CreateSpeedRibbon()
    {
        // 从起点偏后的位置开始，随机位置设置加速带
        int speedRibbonWaypointIndex = Random.Range((int)startPosition + 2, (int)startPosition + pointCountPerCycle / 2 - 2);
        // 查找与赛车车头朝向方向正对的航路点
        if(speedRibbonWaypointIndex < (int)startPosition + pointCountPerCycle / 4)
        {
            // Places two speed ribbons half a lap apart on the player's path, starting from a
            // random index in [start+2, start+lap/2-2). When the pick falls in the first quarter
            // lap, this loop searches forward up to 5 points, and fewer than lap/6, for the point
            // whose neighbours differ least in yaw. For example, with lap 40 and start 0, a pick
            // of 7 checks 7 to 11.
            int newTag = speedRibbonWaypointIndex;
            float diffAngleMin = 360;
            for (int i = speedRibbonWaypointIndex; i < speedRibbonWaypointIndex + 5 && i < speedRibbonWaypointIndex + pointCountPerCycle / 6; i++)
            {
                float diffAngle = Mathf.DeltaAngle(originalWaypoints[i - 1].rotation.eulerAngles.y,
                    originalWaypoints[i + 1].rotation.eulerAngles.y);
                if (Mathf.Abs(diffAngle) < diffAngleMin)
                {
                    diffAngleMin = Mathf.Abs(diffAngle);
                    newTag = i;
                }
            }
            speedRibbonWaypointIndex = newTag;
        }
        else
        {
            // Later picks search backward instead, which keeps the chosen point within the first
            // half lap. The point at i + 1 must exist in the list.
            int newTag = speedRibbonWaypointIndex;
            float diffAngleMin = 360;
            for (int i = speedRibbonWaypointIndex; i > speedRibbonWaypointIndex - 5 && i > speedRibbonWaypointIndex - pointCountPerCycle / 6; i--)
            {
                float diffAngle = Mathf.DeltaAngle(originalWaypoints[i - 1].rotation.eulerAngles.y,
                    originalWaypoints[i + 1].rotation.eulerAngles.y);
                if (Mathf.Abs(diffAngle) < diffAngleMin)
                {
                    diffAngleMin = Mathf.Abs(diffAngle);
                    newTag = i;
                }
            }
            speedRibbonWaypointIndex = newTag;
        }

        // 取出航路点并添加相应位移设置Transform
        Vector3 ptSpeedRibbon = originalWaypoints[speedRibbonWaypointIndex].position + Vector3.up * 0.6f;
        // Only the yaw is kept, so the ribbon lies flat. tag is -1, 0 or 1 and places it 1.7 units
        // left, in the centre, or right.
        Quaternion rotationSpeedRibbon = Quaternion.Euler(0, originalWaypoints[speedRibbonWaypointIndex].rotation.eulerAngles.y, 0);
        Vector3 offset = rotationSpeedRibbon * Vector3.right * 1.7f;
        int tag = Random.Range(-1, 2);
        GameObject objSpeedRibbon = (GameObject)GameObject.Instantiate(SpeedRibbon.resSpeedRibbon, ptSpeedRibbon + offset * tag, rotationSpeedRibbon);
        objSpeedRibbon.name = "SpeedRibbon";
        objSpeedRibbon.transform.parent = GameDeployment.objRoad.transform;

		// The second ribbon sits exactly half a lap further on, at the same relative place on the
		// track.
		speedRibbonWaypointIndex += pointCountPerCycle / 2;

        ptSpeedRibbon = originalWaypoints[speedRibbonWaypointIndex].position + Vector3.up * 0.6f;
        rotationSpeedRibbon = Quaternion.Euler(0, originalWaypoints[speedRibbonWaypointIndex].rotation.eulerAngles.y, 0);
        offset = rotationSpeedRibbon * Vector3.right * 1.7f;
        tag = Random.Range(-1, 2);
        objSpeedRibbon = (GameObject)GameObject.Instantiate(SpeedRibbon.resSpeedRibbon, ptSpeedRibbon + offset * tag, rotationSpeedRibbon);
        objSpeedRibbon.name = "SpeedRibbon";
        objSpeedRibbon.transform.parent = GameDeployment.objRoad.transform;

	}

	/// <summary>变换下一个和当前轨迹航路点</summary>
	public int GetNearestPointIndex()
	{
		// Only points closer than 1000 units can win. If none is that close, index 0 is chosen.
		int nearestPointIndex = 0;
		float minPointDistance = 1000;

		// Searches half a lap each way around the last known point, clamped to the list. This
		// keeps a spot that appears again on a later lap from matching the wrong lap.
		int loopStart = currentWaypointIndex - pointCountPerCycle / 2;
		if (loopStart < 0) loopStart = 0;
		int loopEnd = currentWaypointIndex + pointCountPerCycle / 2;
		if (loopEnd >= waypoints.Count) loopEnd = waypoints.Count - 1;
		for (int index = loopStart; index <= loopEnd; index++)
		{
			float distance = Vector3.Distance(waypoints[index].position, currentMoto.position);
			if (distance < minPointDistance)
			{
				minPointDistance = distance;
				nearestPointIndex = index;
			}
		}
        this.currentWaypointIndex = nearestPointIndex;
        // The next target is always the point right after the nearest one, even when the car has
        // already passed it.
        nextWaypointIndex = currentWaypointIndex + 1;
		return currentWaypointIndex;
	}

	/// <summary>让小车自动归位到前一个航路点</summary>
	public void BringMotoBack()
	{
		// Requires the player's path to exist and a previous point to step back to. The chained
		// assignment sets current and next to the same, lower index.
		if (originalWaypoints.Count > 0 && currentWaypointIndex > 0)
		{
			nextWaypointIndex = currentWaypointIndex -= 1;
			Vector3 position = waypoints[currentWaypointIndex].position;
			// Places the car 1 unit above the point with only the point's yaw, which also rights a
			// car that has rolled over.
			currentMoto.position = new Vector3(position.x, position.y + 1, position.z);
			currentMoto.rotation = Quaternion.Euler(0, waypoints[currentWaypointIndex].rotation.eulerAngles.y, 0);
			LogWarning("BringMotoBack: {0} {1}", currentMoto.name, currentWaypointIndex);
		}
		else
		{
			LogWarning("Cannot BringMotoBack: {0} {1}", currentMoto.name, currentWaypointIndex);
		}
	}
	#endregion

	#region 比赛相关
	/// <summary>玩家当前圈数</summary>
	private static int currCycleIndex = 1;

    /// <summary>(玩家)/(未符合比赛结束条件但已冲出终点的)赛车经过起点</summary>
	public void TriggerStartingLine(bool isPlayer)
	{
		// For the player, a crossing within 3 units of the finish distance ends the race. Any
		// other crossing recomputes the lap number.
		if (isPlayer)
		{
			if (playerDrivedPosition >= endPosition - 3)
			{
				IsGameOver = true;
			}
			else
			{
				// The +3 lets the lap count go up even when the car reaches the line slightly
				// before the lap's exact point. With lap 50, start 0.6 and a distance of 49.8:
				// (int)52.2 / 50 + 1 = 2.
				currCycleIndex = (int)(playerDrivedPosition - startPosition + 3) / pointCountPerCycle + 1;
			}
		}
		else
		{
			if (IsGameOver == false)
			{
				// A computer car counts as finished within 3 units of the end. The lock and the
				// flag check keep repeated crossings from counting the same car twice.
				if (motoDrivedPosition[currentMotoIndex] >= endPosition - 3)
				{
					lock (reachedMutex)
					{
						if (hasMotoReached[currentMotoIndex] == false)
						{
							reachedMotoCount++;
						}
						hasMotoReached[currentMotoIndex] = true; // 这句不放在if (hasMotoReached[currentMotoIndex] == false)中，排除取得bug
						motoReachedTime[currentMotoIndex] = Time.time - gameStartTime;
					}
					if (reachedMotoCount > computerMotoCount)
					{
						LogWarning("reachedMotoCount > computerMotoCount");
					}
				}
			}
			else
			{
				// After game over, a car is still marked as finished with its time, but
				// reachedMotoCount does not change, so it keeps the rank it had when the game
				// ended.
				hasMotoReached[currentMotoIndex] = true;
				motoReachedTime[currentMotoIndex] = Time.time - gameStartTime;
			}
		}
    }
    #endregion

    #region 比赛相关
    /// <summary>计算前三名赛车静态索引和到达终点用时</summary>
    public static void CalcTopThree()
	{
		// Collects finished computer cars as (static index, time) pairs and sorts them by time.
		// The slots filled then depend on PlayerPosition, which after game over is the number of
		// finished cars plus one.
		List<KeyValuePair<int , float>> reachedMoto = new List<KeyValuePair<int, float>>();
		for (int i = 0; i < computerMotoCount; i++)
		{
			if (hasMotoReached[i])
			{
				// 先缓存已到达终点计算机赛车键值对
				reachedMoto.Add(new KeyValuePair<int, float>(motoStaticIndex[i], motoReachedTime[i]));
			}
		}
		// 排序已到达终点的计算机赛车键值对
		for (int i = 0; i < reachedMoto.Count - 1; i++)
		{
			for (int j = i + 1; j < reachedMoto.Count; j++)
			{
				if (reachedMoto[j].Value < reachedMoto[i].Value)
				{
					KeyValuePair<int, float> tmpKV = reachedMoto[i];
					reachedMoto[i] = reachedMoto[j];
					reachedMoto[j] = tmpKV;
				}
			}
		}

		// The player is off the podium, so the three fastest finishers fill it. The times are then
		// clamped so each is at least 0.01 below the next, with the third below SpendTime.
		if (PlayerPosition > 3)
		{
			if (reachedMoto.Count < 3)
			{
				Debug.LogError("Error reachedMotoCount < 3");
			}
			for (int i = 0; i < 3; i++)
			{
				if (i > reachedMoto.Count - 1)
				{
					break;
				}
				topThreeMotoIndex[i] = reachedMoto[i].Key;
				topThreeMotoTime[i] = reachedMoto[i].Value;
			}
			if (topThreeMotoTime[2] > SpendTime) topThreeMotoTime[2] = SpendTime - 0.01f;
			if (topThreeMotoTime[1] > topThreeMotoTime[2]) topThreeMotoTime[1] = topThreeMotoTime[2] - 0.01f;
			if (topThreeMotoTime[0] > topThreeMotoTime[1]) topThreeMotoTime[0] = topThreeMotoTime[1] - 0.01f;
		}
		else if (PlayerPosition == 3)
		{
			if (reachedMoto.Count < 2)
			{
				Debug.LogError("Error reachedMotoCount < 2");
			}
			for (int i = 0; i < 2; i++)
			{
				if (i > reachedMoto.Count - 1)
				{
					break;
				}
				topThreeMotoIndex[i] = reachedMoto[i].Key;
				topThreeMotoTime[i] = reachedMoto[i].Value;
			}
			// The player takes third with SpendTime, and the two times before it are clamped to
			// stay below it.
			topThreeMotoIndex[2] = playerMotoStaticIndex;
			topThreeMotoTime[2] = SpendTime;
			if (topThreeMotoTime[1] > SpendTime) topThreeMotoTime[1] = SpendTime - 0.01f;
			if (topThreeMotoTime[0] > topThreeMotoTime[1]) topThreeMotoTime[0] = topThreeMotoTime[1] - 0.01f;
		}
		else if (PlayerPosition == 2)
		{
			if (reachedMoto.Count < 1)
			{
				Debug.LogError("Error reachedMotoCount < 1");
            }
            else
            {
                topThreeMotoIndex[0] = reachedMoto[0].Key;
                topThreeMotoTime[0] = reachedMoto[0].Value;
            }
			// The player takes second. If fewer than two computer cars finished, third goes to the
			// furthest-driven unfinished car.
			topThreeMotoIndex[1] = playerMotoStaticIndex;
			topThreeMotoTime[1] = SpendTime;
			if (reachedMoto.Count > 1)
			{
                topThreeMotoIndex[2] = reachedMoto[1].Key;
                topThreeMotoTime[2] = reachedMoto[1].Value;
			}
			else
			{
				// 最后一名计算机赛车驶过的路程，可以通过赛车最终完成比赛的时间推测
				// 玩家驶过的路程 / 玩家最终完成比赛的时间  =  计算机赛车驶过的路程 / 计算机赛车完成比赛的时间

				// 排除到达终点的赛车，排序剩余的赛车
				reachedMoto.Clear();
				for (int i = 0; i < computerMotoCount; i++)
				{
					if (!hasMotoReached[i])
					{
						reachedMoto.Add(new KeyValuePair<int, float>(motoStaticIndex[i], motoDrivedPosition[i]));
					}
				}
				for (int i = 0; i < reachedMoto.Count - 1; i++)
				{
					for (int j = i + 1; j < reachedMoto.Count; j++)
					{
						if (reachedMoto[j].Value > reachedMoto[i].Value)
						{
							KeyValuePair<int, float> tmpKV = reachedMoto[i];
							reachedMoto[i] = reachedMoto[j];
							reachedMoto[j] = tmpKV;
						}
					}
				}

                topThreeMotoIndex[2] = reachedMoto[0].Key;
                // Estimates a finish time by scaling the player's time by the share of the race
                // this car has driven. For example, SpendTime 120, laps of 50 × 2 = 100, and a car
                // at 80.6 with start 0.6: 120 / 80 × 100 = 150.
                topThreeMotoTime[2] = topThreeMotoTime[1] / Mathf.Abs(reachedMoto[0].Value - startPosition) * pointCountPerCycle * totalCircleCount;
			}
			if (topThreeMotoTime[0] > SpendTime) topThreeMotoTime[0] = SpendTime - 0.01f;
			if (topThreeMotoTime[2] < SpendTime) topThreeMotoTime[2] = SpendTime + 0.01f;
		}
		else
		{
			// The player wins. The next two slots take finished cars first and then, by the same
			// time estimate, the furthest unfinished ones.
			topThreeMotoIndex[0] = playerMotoStaticIndex;
			topThreeMotoTime[0] = SpendTime;
			if (reachedMoto.Count > 1)
			{
                topThreeMotoIndex[1] = reachedMoto[0].Key;
                topThreeMotoTime[1] = reachedMoto[0].Value;
				topThreeMotoIndex[2] = reachedMoto[1].Key;
				topThreeMotoTime[2] = reachedMoto[1].Value;
			}
			else if(reachedMoto.Count > 0)
			{
				topThreeMotoIndex[1] = reachedMoto[0].Key;
				topThreeMotoTime[1] = reachedMoto[0].Value;

                // 排除到达终点的赛车，排序剩余的赛车
                reachedMoto.Clear();
                for (int i = 0; i < computerMotoCount; i++)
                {
                    if (!hasMotoReached[i])
                    {
                        reachedMoto.Add(new KeyValuePair<int, float>(motoStaticIndex[i], motoDrivedPosition[i]));
                    }
                }
                for (int i = 0; i < reachedMoto.Count - 1; i++)
                {
                    for (int j = i + 1; j < reachedMoto.Count; j++)
                    {
                        if (reachedMoto[j].Value > reachedMoto[i].Value)
                        {
                            KeyValuePair<int, float> tmpKV = reachedMoto[i];
                            reachedMoto[i] = reachedMoto[j];
                            reachedMoto[j] = tmpKV;
                        }
                    }
                }

                topThreeMotoIndex[2] = reachedMoto[0].Key;
				topThreeMotoTime[2] = topThreeMotoTime[1] / Mathf.Abs(reachedMoto[0].Value - startPosition) * pointCountPerCycle * totalCircleCount;
			}
			else
			{
                // 排除到达终点的赛车，排序剩余的赛车
                reachedMoto.Clear();
                for (int i = 0; i < computerMotoCount; i++)
                {
                    if (!hasMotoReached[i])
                    {
                        reachedMoto.Add(new KeyValuePair<int, float>(motoStaticIndex[i], motoDrivedPosition[i]));
                    }
                }
                for (int i = 0; i < reachedMoto.Count - 1; i++)
                {
                    for (int j = i + 1; j < reachedMoto.Count; j++)
                    {
                        if (reachedMoto[j].Value > reachedMoto[i].Value)
                        {
                            KeyValuePair<int, float> tmpKV = reachedMoto[i];
                            reachedMoto[i] = reachedMoto[j];
                            reachedMoto[j] = tmpKV;
                        }
                    }
                }
				// Reads the two furthest unfinished entries, so it relies on at least two computer
				// cars not having finished.
				topThreeMotoIndex[1] = reachedMoto[0].Key;
				topThreeMotoTime[1] = SpendTime / Mathf.Abs(reachedMoto[0].Value - startPosition) * pointCountPerCycle * totalCircleCount;
                topThreeMotoIndex[2] = reachedMoto[1].Key;
                topThreeMotoTime[2] = SpendTime / Mathf.Abs(reachedMoto[1].Value - startPosition) * pointCountPerCycle * totalCircleCount;
            }
			// 先判定时间中的位次
			if (topThreeMotoTime[1] < SpendTime) topThreeMotoTime[1] = SpendTime + 0.01f;
			if (topThreeMotoTime[2] < topThreeMotoTime[1]) topThreeMotoTime[2] = topThreeMotoTime[1] + 0.01f;
        }
	}
	#endregion

	#region 赛车AI方法
	/// <summary>玩家小车进行相关处理</summary>
	public void PlayerHandle()
	{
		// The player's per-call update: the prop timer, the race clock, missiles fired at computer
		// cars, driven-distance tracking and recovery. The prop timer below runs even before the
		// start.
		if (IsGameOver) return;
        // 生成道具
        if (PropBox.propStatus == 2)
        {
            /* 道具已被使用
             * 显示剩余时间
             * lastPropTime      为上一次的取得道具时刻
             * propRemanentSeconds      为道具剩余时间
             */
            PropBox.propRemanentSeconds = 0;
            // Status 2 means the prop was used. This restarts the 30-second timer and sets status
            // to -1, so the next call counts time again.
            PropBox.lastPropTime = Time.time;
            PropBox.propStatus = -1;
        }
        else if (PropBox.propStatus == 1)
        {
            // Status 1 means a prop is available. Moving lastPropTime forward holds the elapsed
            // time where it is.
            PropBox.lastPropTime = Time.time - PropBox.propRemanentSeconds; // 保持倒计时停顿
        }
        else
        {
            PropBox.propRemanentSeconds = Time.time - PropBox.lastPropTime;
            if (PropBox.propRemanentSeconds > 30 && playerDrivedPosition < endPosition - 5) // 若玩家尚未冲过终点，30秒后道具仍未被使用则重置道具相关属性
            {
                PropBox.propRemanentSeconds = 0;
                PropBox.lastPropTime = Time.time;
                PropBox.propStatus = 1;

                // 这个判断完全是为了防止出现位置大于终点的情况而决定随机值的上限，逻辑上不需要判断
                int rangeMax = endPosition - 2 < playerDrivedPosition + pointCountPerCycle / 2 ? (int)endPosition - 2 : (int)playerDrivedPosition + pointCountPerCycle / 2;
                // Picks a waypoint at least 2 ahead of the player and at most half a lap ahead,
                // capped near the end. With the player at 20.4, lap 40 and end 80, the range is
                // [22, 40), upper bound not included.
                int randomNum = Random.Range((int)playerDrivedPosition + 2, rangeMax);
                // 取出航路点并添加相应位移设置Transform
                Vector3 pos = originalWaypoints[randomNum].position + Vector3.up * 0.2f;
                Quaternion rot = Quaternion.Euler(0, originalWaypoints[randomNum].rotation.eulerAngles.y, 0);

                // 生成实例
                GameObject obj1 = (GameObject)GameObject.Instantiate(PropBox.resPropBox, pos + (originalWaypoints[randomNum].rotation * Vector3.right) * -3f, rot);
                obj1.transform.parent = GameDeployment.objRoad.transform;

                GameObject obj2 = (GameObject)GameObject.Instantiate(PropBox.resPropBox, pos + (originalWaypoints[randomNum].rotation * Vector3.right) * -1f, rot);
                obj2.transform.parent = GameDeployment.objRoad.transform;

                GameObject obj3 = (GameObject)GameObject.Instantiate(PropBox.resPropBox, pos + (originalWaypoints[randomNum].rotation * Vector3.right) * 1f, rot);
                obj3.transform.parent = GameDeployment.objRoad.transform;

                GameObject obj4 = (GameObject)GameObject.Instantiate(PropBox.resPropBox, pos + (originalWaypoints[randomNum].rotation * Vector3.right) * 3f, rot);
                obj4.transform.parent = GameDeployment.objRoad.transform;
			}
		}
		if ((waypoints.Count == 0) || (GameStarted == false))
		{
			return;
		}

		// Once running, the race clock is time since the start, so CalcTopThree sees the player's
		// time as it was at the finish.
		SpendTime = Time.time - gameStartTime;

		// 在计算玩家行驶路程的地方判断是否冲过终点，而不是行驶到终点判断，因为1秒内会计算数次
		// 玩家冲过终点后立即显示比赛名次窗口
		if (playerDrivedPosition >= endPosition + 1)
		{
			IsGameOver = true;
				return;
		}
		// Fires at most one computer missile at a time, and not in the last 2 units of the race.
		if ((playerDrivedPosition < endPosition - 2) && (Time.time > nextComputerMissileTime) && Missile.isComputerMissileAlive == false)
		{
			// 选择行驶路程最远和行驶路程第二远的两辆计算机赛车
			float drivedPositionFirst = 0;
			float drivedPositionSecond = 0;
			int firstIndex = -1;
			int secondIndex = -1;
			List<int> drivedMotoIndex = new List<int>();
			// Finds the two furthest computer cars. Both start at 0, so cars that have not moved
			// past distance 0 are never chosen. If only one qualifies, secondIndex stays -1.
			for (int i = 0; i < motoDrivedPosition.Length; i++)
			{
				if(motoDrivedPosition[i] > drivedPositionFirst)
				{
					drivedPositionSecond = drivedPositionFirst;
					secondIndex = firstIndex;
					drivedPositionFirst = motoDrivedPosition[i];
					firstIndex = i;
				}
				else if(motoDrivedPosition[i] > drivedPositionSecond)
				{
					drivedPositionSecond = motoDrivedPosition[i];
					secondIndex = i;
				}

				// 选择在玩家附近（前方5个、后方10个航路点范围内），还未冲过终点的计算机赛车
				if (!hasMotoReached[i] && motoDrivedPosition[i] < playerDrivedPosition + 5 && motoDrivedPosition[i] > playerDrivedPosition - 10)
				{
					drivedMotoIndex.Add(i);
				}
			}

			int targetAI = -1;

			// 若玩家位于第一，则随机攻击第一或第二名，若玩家位于第二，则攻击领先的第一名，若为第三以后，则随机攻击一个玩家附近的对手
			if (playerDrivedPosition > drivedPositionFirst)
			{
				targetAI = Random.Range(0, 2) == 0 ? firstIndex : secondIndex;
			}
			else if (playerDrivedPosition > drivedPositionSecond)
			{
				targetAI = secondIndex;
			}
			else
			{
				// 也是不打处于第一位置的对手
				drivedMotoIndex.Remove(firstIndex);

				// 若这个列表仍然有"东西"就随机赋值
				if (drivedMotoIndex.Count == 0)
				{
					targetAI = -1;
				}
				else
				{
					targetAI = drivedMotoIndex[Random.Range(0, drivedMotoIndex.Count)];
				}
				
			}

			if (targetAI >= 0)
			{
				nextComputerMissileTime = Time.time + Random.Range(3.6000001f, 20.400002f);
				Transform trans = allMotos[targetAI];
				GameObject obj = (GameObject)GameObject.Instantiate(Missile.resMissile,
					trans.TransformPoint(0, 0, 0),
					Quaternion.Euler(0, trans.eulerAngles.y, 0));
				obj.name = "missile_" + trans.name;
				// The missile appears at the target car itself. The second argument is true when
				// the target is behind the player.
				obj.GetComponent<Missile>().LaunchFromMoto(targetAI, motoDrivedPosition[targetAI] < playerDrivedPosition);
			}
			else
			{
				nextComputerMissileTime = Time.time + 3f;
            }
		}

		Vector3 toWaypoint = currentMoto.InverseTransformPoint(waypoints[nextWaypointIndex].position);
		// At 100 units or more from the next point the player has lost the path, so the indices
		// are found again and the car is treated as reversed until its heading matches.
		if (toWaypoint.magnitude >= maxMagnitudeBetweenTwoPoints)
		{
            GetNearestPointIndex();
			IsMotoReversed = true;
			playerDrivedPosition = nextWaypointIndex - 1;
		}
		else
		{
			// Driven distance = (next - 1) + (1 - distance / 100). For example, next 12 and 40
			// units away give 11.6.
			playerDrivedPosition = (nextWaypointIndex - 1) + (1 - (toWaypoint.magnitude / maxMagnitudeBetweenTwoPoints));
            // The target only moves forward while a wheel is on the ground, so a jump does not
            // skip waypoints.
            if (WheelF.isGrounded || WheelR.isGrounded)
            {
                if (toWaypoint.magnitude < distanceForChangePoint)
                {
                    nextWaypointIndex++;
                    // 当离下一个航路点足够近时，换航路点
                    if (nextWaypointIndex >= waypoints.Count)
                    {
                        nextWaypointIndex = 0;
                    }
                }
            }
        }

        // 判断车子是否歪到180°左右，如果歪了180°则以车子行驶方向加 90° (即大约正上方) 逐渐归位到正常位置
        float relativeDirection = Mathf.DeltaAngle(currentMoto.rotation.eulerAngles.y, waypoints[currentWaypointIndex].rotation.eulerAngles.y);
        if (!IsMotoReversed)
        {
            // The player gets a wider limit, 115°, than computer cars at 75° before being treated
            // as reversed.
            if (relativeDirection > 115 || relativeDirection < -115)
            {   // 防止车子歪倒
                GetNearestPointIndex();
                IsMotoReversed = true;
                LogWarning("{0} RelativeDirection > 115, {1}", currentMoto.name, relativeDirection);
			}
			else
			{
				relativeWaypointPosition = currentMoto.InverseTransformPoint(waypoints[currentWaypointIndex].position);
                if (WheelF.isGrounded || WheelR.isGrounded)
                {
                    // 与玩家的行驶路程判断方式不同，玩家的行驶路程是用线长判断，而玩家的当前点判断用相对有效距离判断，原因是用轨迹点不处理转圈下一圈的开始部分可能出现错误
                    // 原因是在轨迹转弯的时候，不同时间的同一个点在转弯不转弯的情况下，位置可能相同，所以不能用z值判断
                    // 当通过该航路点足够远时，且车子后轮触地时，换航路点。
                    // 这个判断确保了车子后轮触地
                    if (relativeWaypointPosition.z < -originalDistanceForChangePoint)
                    {
                        currentWaypointIndex++;
                        // 当离下一个航路点足够近时，换航路点
                        if (currentWaypointIndex >= waypoints.Count)
                        {
                            currentWaypointIndex = 0;
                        }
                    }
                }
            }
        }
		else if(Mathf.Abs(relativeDirection) > 20)
		{// 计算车身水平向后倒转和车身垂直归位同时入口，以及车身垂直归位入口放在玩家端处理部分
			// While reversed, the car is turned toward the waypoint's yaw a little on each call.
			// The reversed state clears once it is within 20°.
			currentMoto.rotation = Quaternion.Lerp(
                currentMoto.rotation,
				Quaternion.Euler(currentMoto.rotation.x, waypoints[currentWaypointIndex].rotation.eulerAngles.y, 
				currentMoto.rotation.z), 
                Time.deltaTime);
		}
		else
		{
            IsMotoReversed = false;
		}

        // 在玩家小车掉下无穷远后归位，归位的条件为低于航路点下10米
        if (currentMoto.position.y < lowestPointY - 10)
        {
            LogWarning("Player Moto dropped down at ({0})", currentWaypointIndex);

            GetNearestPointIndex();
			BringMotoBack();
        }
    }

	/// <summary>获取导弹要追踪的计算机赛车索引</summary>
	public int GetMissileTarget()
	{
		// Picks the computer car with the smallest driven distance at or beyond the missile's next
		// waypoint, which is the nearest car ahead. Returns -2 when there is none.
		float minDistance = 100000f;
		int targetStaticIndex = -2;
		for (int i = 0; i < computerMotoCount; i++)
		{
			if (motoDrivedPosition[i] >= nextWaypointIndex && motoDrivedPosition[i] < minDistance)
			{
				minDistance = motoDrivedPosition[i];
				targetStaticIndex = i;
			}
		}
		if (targetStaticIndex >= 0) return targetStaticIndex;
		return -2;
	}

	/// <summary>处理导弹</summary>
	public void MissileHandle(ref Quaternion rotation, int targetIndex)
	{
		Vector3 targetPosition;
		// Aims straight at the target car only while it is between the missile's next waypoint and
		// the one after. Otherwise the missile follows its waypoints.
		if (targetIndex >= 0
            && motoDrivedPosition[targetIndex] >= nextWaypointIndex 
            && motoDrivedPosition[targetIndex] < nextWaypointIndex + 1)
		{
			targetPosition = allMotos[targetIndex].position;
		}
		else if (targetIndex == -1 
            && playerDrivedPosition >= nextWaypointIndex 
            && playerDrivedPosition < nextWaypointIndex + 1)
		{
			targetPosition = allMotos[targetIndex].position;
		}
		else
		{
			targetPosition = waypoints[nextWaypointIndex].position;
		}
		// The result goes back through the ref parameter. This method does not rotate the missile
		// itself.
		rotation = Quaternion.LookRotation(targetPosition - currentMoto.position);
		relativeWaypointPosition = currentMoto.InverseTransformPoint(waypoints[nextWaypointIndex].position);
		// Unlike the cars, the missile moves to its next point without a ground check.
		if(relativeWaypointPosition.magnitude < distanceForChangePoint)
		{
			nextWaypointIndex++;
			if (nextWaypointIndex >= waypoints.Count)
			{
				nextWaypointIndex = 0;
			}
		}
		if (relativeWaypointPosition.z < -originalDistanceForChangePoint)
		{
			currentWaypointIndex++;
			if (currentWaypointIndex >= waypoints.Count)
			{
				currentWaypointIndex = 0;
			}
		}
	}

	/// <summary>航路点的最低高度，低于它10米判定为赛车掉落</summary>
	private static float lowestPointY = 0;

	/// <summary>计算机赛车处理</summary>
	public void ComputerMotoHandle(ref float steerValue, ref float torqueValue, ref float brakeValue)
	{
		// Writes steering, torque and brake through ref parameters and leaves them unchanged
		// before the start or when the path is empty.
		if ((waypoints.Count == 0) || (GameStarted == false))
		{
			return;
		}

		// 如果已经到达终点，刹车
		if (hasMotoReached[currentMotoIndex])
		{
			// A finished car only brakes at 25 and skips all tracking.
			brakeValue = 25f;
			return;
		}
		else
		{
			// The car has driven one point past the finish. It is counted once, and only before
			// game over, then marked finished with its time and braked.
			if (motoDrivedPosition[currentMotoIndex] >= endPosition + 1)
			{
				if (IsGameOver == false)
				{
					lock (reachedMutex)
					{
						if (hasMotoReached[currentMotoIndex] == false)
						{
							reachedMotoCount++;
						}
					}
				}
				hasMotoReached[currentMotoIndex] = true;						 // 这句不放在if (hasMotoReached[currentMotoIndex] == false)中，排除取得bug
				motoReachedTime[currentMotoIndex] = Time.time - gameStartTime; // 允许总时间溢出，不会影响结果的计算，此变量仅用于比赛名次结果计算
				brakeValue = 25f;
				return;
			}
		}

		// 计算下一个waypoint的相对坐标
		Vector3 toWaypoint = currentMoto.InverseTransformPoint(waypoints[nextWaypointIndex].position);
		// nextWaypointIndex是下一个航路点的的索引，nextWaypointIndex恒大于1，重复起点航路点道起点后车的距离
		if (IsGameOver == false)
		{
			// After game over the distance is frozen, so the rankings read later stay the same.
			motoDrivedPosition[currentMotoIndex] = (nextWaypointIndex - 1) + (1 - (toWaypoint.magnitude / maxMagnitudeBetweenTwoPoints));
		}

		relativeWaypointPosition = currentMoto.InverseTransformPoint(waypoints[currentWaypointIndex].position);
		if (WheelF.isGrounded || WheelR.isGrounded)
		{
			// The same switching rules as the player: the next point moves forward within 20
			// units, and the current point once it is more than 20 units behind, both only while a
			// wheel is on the ground.
			if (toWaypoint.magnitude < distanceForChangePoint)
			{
				//换航路点
				nextWaypointIndex++;
				if (nextWaypointIndex >= waypoints.Count)
				{
					nextWaypointIndex = 0;
				}
			}
			if (relativeWaypointPosition.z < -originalDistanceForChangePoint)
			{
                //换航路点
                currentWaypointIndex++;
				if (currentWaypointIndex >= waypoints.Count)
				{
					currentWaypointIndex = 0;
				}
			}
		}

        // 修改车辆的方向盘方向
        steerValue = toWaypoint.x / toWaypoint.magnitude;

		// 判断车子是否歪到180°左右，如果歪了180°则以车子行驶方向加90° (即大约正上方) 逐渐归位到正常位置
		float relativeDirection = Mathf.DeltaAngle(currentMoto.rotation.eulerAngles.y, waypoints[currentWaypointIndex].rotation.eulerAngles.y);
		if (!IsMotoReversed)
		{
			if (relativeDirection > 75 || relativeDirection < -75)
			{
                // 防止车子歪倒
				Debug.Log(string.Format("{0} RelativeDirection {1} > 75, currentWaypointIndex = {2}", currentMoto.name, relativeDirection, currentWaypointIndex));
                GetNearestPointIndex();
				IsMotoReversed = true;
			}
		}
		else
		{
			// While reversed, the car brakes hard with a little torque and is slowly turned toward
			// the waypoint's yaw, until it is within 20° and drives normally again.
			brakeValue = 0;
            if (Mathf.Abs(relativeDirection) > 20)
            {
                torqueValue = 0.1f;
                brakeValue = 100f;

				currentMoto.rotation = Quaternion.Lerp(
                    currentMoto.rotation,
					Quaternion.Euler(currentMoto.rotation.x, waypoints[currentWaypointIndex].rotation.eulerAngles.y, currentMoto.rotation.z),
                    0.9f * Time.deltaTime);
			}
			else
			{
				IsMotoReversed = false;
			}
		}

		// A computer car only counts as fallen when it is more than 10 units below the track and
		// both wheels are off the ground.
		if (currentMoto.position.y < lowestPointY - 10 && !WheelF.isGrounded && !WheelR.isGrounded)
        {
			LogWarning("Moto dropped down ({0})", currentMoto.name);
			GetNearestPointIndex();
            // 小车自动归位到航路点
            BringMotoBack();

			fStopedTime = 0;
		}

		// Speed in m/s on the car's horizontal axes, times 3.6 for km/h. For example, 25 m/s is 90
		// km/h, which cuts the torque when RealMaxSpeed is lower.
		float motoLongitudinalVelocity = new Vector2(Vector3.Dot(currentMoto.rigidbody.velocity, currentMoto.forward), Vector3.Dot(currentMoto.rigidbody.velocity, currentMoto.right)).magnitude;
		if (motoLongitudinalVelocity * 3.6f > RealMaxSpeed)
		{
			torqueValue = 0;
			fStopedTime = 0;
		}
		else if(motoLongitudinalVelocity < 1)
		{
			// fStopedTime of 0 means the stop timer is not running. The pause after a missile
			// blast keeps it at 0, and any other stop under 1 m/s that lasts more than 10 seconds
			// moves the car back one waypoint.
			if (this.IsBombing)
			{
				fStopedTime = 0;
			}
            else if (fStopedTime < 0.001f)
            {
                fStopedTime = Time.time;
            }
            else if (Time.time > fStopedTime + 10)
			{
				fStopedTime = 0;
				// 小车自动归位到航路点
				BringMotoBack();
			}
		}
		else
		{
			fStopedTime = 0;
		}
	}
	#endregion
}
