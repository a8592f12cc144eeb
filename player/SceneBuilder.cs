// Does the Unity player's part of loading the game: builds the scene and the prefabs the scripts expect,
// with blank placeholder art named after each art field. Shared by the player and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the scene that the player and the tests run: the camera, the pages under Screen, the
/// single-object components and the prefabs that Resources.Load returns.
/// </summary>
public static class SceneBuilder
{
	/// <summary>Waypoints of a road's loop, apart.</summary>
	public const float waypointSpacing = 26f;

	/// <summary>A fresh start: an empty engine, the saved data read again, the scene built and loaded.</summary>
	public static void Build()
	{
		// The order matters: the engine and saved data are reset first, and ReadConfig must run
		// before the build, because ArtCount and RegisterPrefabs use its road and moto counts.
		Engine.Reset();
		PlayerPrefs.Reload();
		AndroidJavaObject.versionName = Config.appVersion;
		StaticConfig.ReadConfig();

		// Every scene object and every prefab is created between BeginLoad and EndLoad.
		Engine.BeginLoad();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		cam.AddComponent<SmoothFollow>();

		GameObject screen = new GameObject("Screen");
		// Only the home page starts active. Each page is named after its type, which is how
		// GUISelectMoto and ActivePages find it under Screen.
		Child<GUIHomePage>(screen, true);
		Child<GUISelectMoto>(screen, false);
		Child<GUISelectRoad>(screen, false);
		Child<GUIMainPage>(screen, false);
		Child<GUIGameOver>(screen, false);
		// Each of these gets its own root object named after its type, with its art fields filled.
		foreach (Type t in new[] { typeof(GUIShowInfo), typeof(GameSounds), typeof(AdMob), typeof(EventListener), typeof(CheckForUpdates) })
			Art(new GameObject(t.Name).AddComponent(t));

		RegisterPrefabs();
		Engine.EndLoad();
	}

	static void Child<T>(GameObject parent, bool active) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent.transform;
		Art(go.AddComponent<T>());
		// The component's art is filled before the object's active state is set.
		go.SetActive(active);
	}

	// Every public art field gets a blank placeholder named after the field.
	static void Art(Component c)
	{
		// Only public instance fields are filled, so static fields such as staticSmallMotos and
		// private styles loaded in Awake are left alone. Field types not matched below are left
		// unset too.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// The recommendation pictures come from the plug-in only.
			if (f.Name.StartsWith("recommend")) continue;
			Type t = f.FieldType;
			if (t == typeof(Texture) || t == typeof(Texture2D)) f.SetValue(c, Blank(f.Name));
			else if (t == typeof(Texture[]))
			{
				// The array length comes from ArtCount, and entries are named field_0, field_1 and
				// so on, e.g. smallMotos_0.
				Texture[] a = new Texture[ArtCount(c, f.Name)];
				for (int i = 0; i < a.Length; i++) a[i] = Blank(f.Name + "_" + i);
				f.SetValue(c, a);
			}
			else if (t == typeof(GUIStyle))
			{
				GUIStyle s = new GUIStyle();
				// The normal background is named after the field, and the pressed one adds "_on".
				s.normal.background = Blank(f.Name);
				s.active.background = Blank(f.Name + "_on");
				f.SetValue(c, s);
			}
			else if (t == typeof(Font)) f.SetValue(c, new Font { name = f.Name });
			else if (t == typeof(AudioClip)) f.SetValue(c, new AudioClip { name = f.Name });
			else if (t == typeof(AudioClip[]))
			{
				// Sound arrays always get two clips.
				AudioClip[] a = new AudioClip[2];
				for (int i = 0; i < a.Length; i++) a[i] = new AudioClip { name = f.Name + "_" + i };
				f.SetValue(c, a);
			}
		}
	}

	static int ArtCount(Component c, string field)
	{
		// For roads and roadsBG, a roadCount of 3 gives 4 pictures.
		if (c is GUISelectRoad && (field == "roads" || field == "roadsBG")) return StaticConfig.roadCount + 1;
		// Every Texture[] on GUISelectMoto gets one entry per moto, matching its use of
		// smallMotos[index].
		if (c is GUISelectMoto) return StaticConfig.motoCount;
		if (field == "gameover_cups") return 3;
		// Arrays not matched above get six entries.
		return 6;
	}

	static Texture2D Blank(string name)
	{
		// Each placeholder is a square of Resources.placeholderSize pixels, named so it can be
		// told apart in output.
		return new Texture2D(Resources.placeholderSize, Resources.placeholderSize) { name = name };
	}

	static GameObject Node(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		// Set after parenting, so the position is relative to the parent when one is given.
		go.transform.localPosition = localPosition;
		return go;
	}

	static T Sphere<T>(GameObject go, float radius, bool trigger) where T : Collider
	{
		T c = go.AddComponent<T>();
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	static void RegisterPrefabs()
	{
		// Numbers start at 01, so road 0 is registered as "Roads/saidao_01" and road 11 as
		// "Roads/saidao_12".
		for (int i = 0; i < StaticConfig.roadCount; i++)
			Resources.Register(string.Format("Roads/saidao_{0:00}", i + 1), Road(i));
		for (int i = 0; i < StaticConfig.motoCount; i++)
			Resources.Register(string.Format("Moto/motuo_{0:00}", i + 1), Moto(i));

		// The explosion is registered first so the missile's explosion field can point to it. Art
		// skips that field, since it only fills art types.
		GameObject explosion = Node("explosion", null, Vector3.zero);
		Resources.Register("Props/explosion", explosion);
		GameObject missile = Node("missile", null, Vector3.zero);
		missile.tag = "Missile";
		Node("body", missile, Vector3.zero);
		// The missile ignores gravity, and its collider is a 0.5 trigger.
		missile.AddComponent<Rigidbody>().useGravity = false;
		Sphere<SphereCollider>(missile, 0.5f, true);
		Missile m = missile.AddComponent<Missile>();
		m.explosion = explosion;
		Art(m);
		Resources.Register("Props/missile", missile);

		GameObject box = Node("PropBox", null, Vector3.zero);
		box.tag = "PropBox";
		PropBox p = box.AddComponent<PropBox>();
		p.chest = Node("chest", box, Vector3.zero).transform;
		p.aperture = Node("aperture", box, Vector3.zero).transform;
		Sphere<SphereCollider>(box, 0.6f, true);
		Resources.Register("Props/PropBox", box);

		GameObject ribbon = Node("SpeedRibbon", null, Vector3.zero);
		ribbon.AddComponent<SpeedRibbon>();
		ribbon.AddComponent<Rigidbody>();
		// Unlike the other props, the ribbon's collider is solid rather than a trigger, and it has
		// a Rigidbody.
		Sphere<SphereCollider>(ribbon, 1.5f, false);
		Resources.Register("Props/SpeedRibbon", ribbon);

		GameObject nitrogen = Node("nitrogen", null, new Vector3(0f, 0.5f, -1f));
		nitrogen.AddComponent<Nitrogen>();
		Resources.Register("Props/nitrogen", nitrogen);

		GameObject shield = Node("overshield", null, new Vector3(0f, 0.6f, 0f));
		shield.AddComponent<Overshield>();
		Node("Plane", shield, Vector3.zero).transform.localScale = Vector3.one * 0.1f;
		Resources.Register("Props/overshield", shield);

		GameObject fire = Node("RoadFire", null, Vector3.zero);
		fire.tag = "RoadFire";
		Resources.Register("Misc/RoadFire", fire);

		GameObject map = Node("CameraSmallMap", null, Vector3.zero);
		// Turned 90 degrees about x, so the small-map camera looks straight down.
		map.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		map.AddComponent<Camera>().orthographic = true;
		Resources.Register("GamePlay/CameraSmallMap", map);
	}

	/// <summary>The road's loop: a circle through the headmost moto's place, driven counter-clockwise from above.</summary>
	public static Vector3[] Loop(int road, out Quaternion[] rotations)
	{
		Vector3 start = StaticConfig.Road[road].HeadmostMotoPosition;
		Vector3 centre = StaticConfig.Road[road].SmallMapPosition;
		centre.y = start.y;
		float radius = Vector3.Distance(start, centre);
		// The number of points is the circumference over the spacing, at least 12. A radius of 100
		// gives 628.3 / 26 = 24 points; a radius of 30 gives 7, which is raised to 12.
		int count = Math.Max(12, (int)(2f * Mathf.PI * radius / waypointSpacing));
		// Angles are measured from the start, so point 0 lands on the head moto's position.
		float a0 = Mathf.Atan2(start.z - centre.z, start.x - centre.x);
		Vector3[] points = new Vector3[count];
		rotations = new Quaternion[count];
		for (int i = 0; i < count; i++)
		{
			float a = a0 + 2f * Mathf.PI * i / count;
			points[i] = centre + new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a)) * radius;
			// Each point faces along the tangent (-sin a, 0, cos a); at a = 0 that points along
			// +z.
			rotations[i] = Quaternion.LookRotation(new Vector3(-Mathf.Sin(a), 0f, Mathf.Cos(a)));
		}
		return points;
	}

	static GameObject Road(int index)
	{
		GameObject road = Node(string.Format("saidao_{0:00}", index + 1), null, Vector3.zero);
		Quaternion[] rotations;
		Vector3[] points = Loop(index, out rotations);
		// The starting line sits on point 0 with its rotation, as an 8-unit trigger.
		GameObject line = Node("StartingLine", road, points[0]);
		line.transform.rotation = rotations[0];
		Sphere<SphereCollider>(line, 8f, true);
		GameObject waypoints = Node("waypoints", road, Vector3.zero);
		for (int i = 0; i < points.Length; i++)
			Node(string.Format("waypoint_{0:000}", i), waypoints, points[i]).transform.rotation = rotations[i];

		Vector3 centre = StaticConfig.Road[index].SmallMapPosition;
		// Unlike Loop, the props are placed from height 0: the windmill at 20 and the balloon at
		// 40 above the map centre.
		centre.y = 0f;
		Node("fengche", road, centre + new Vector3(0f, 20f, 0f)).AddComponent<Zawu>().zawuType = Zawu.ZawuType.Fengche;
		GameObject balloon = Node("qiqiu", road, centre + new Vector3(0f, 40f, 0f));
		balloon.AddComponent<Renderer>();
		balloon.AddComponent<Zawu>().zawuType = Zawu.ZawuType.Qiqiu;
		// RoadControl is added after all the children exist.
		road.AddComponent<RoadControl>();
		return road;
	}

	static GameObject Moto(int index)
	{
		GameObject moto = Node(string.Format("motuo_{0:00}", index + 1), null, Vector3.zero);
		moto.AddComponent<Rigidbody>();
		Node("CenterMass", moto, new Vector3(0f, 0.4f, 0f));
		GameObject colliders = Node("Collider", moto, Vector3.zero);
		// The main body is a solid sphere. Avoid is a larger trigger 1.5 ahead of the moto.
		Sphere<SphereCollider>(Node("MainBody", colliders, new Vector3(0f, 0.6f, 0f)), 0.8f, false);
		Sphere<SphereCollider>(Node("Avoid", colliders, new Vector3(0f, 0.6f, 1.5f)), 1.5f, true);
		// Wheel colliders sit 0.75 in front of and behind the centre, at wheel height 0.35,
		// matching the visible wheels below.
		WheelCollider wf = Sphere<WheelCollider>(Node("WheelF", colliders, new Vector3(0f, 0.35f, 0.75f)), 0.35f, false);
		WheelCollider wr = Sphere<WheelCollider>(Node("WheelR", colliders, new Vector3(0f, 0.35f, -0.75f)), 0.35f, false);
		Node("MotoShadow", moto, Vector3.zero);
		Node("PlayerDriver", moto, new Vector3(0f, 1f, 0f));
		GameObject driver = Node("ComputerDriver", moto, new Vector3(0f, 1f, 0f));
		driver.AddComponent<Renderer>();
		// The computer driver starts hidden, and the player driver stays active.
		driver.SetActive(false);
		Node("wheel_front", moto, new Vector3(0f, 0.35f, 0.75f)).AddComponent<WheelRotate>();
		Node("wheel_rear", moto, new Vector3(0f, 0.35f, -0.75f)).AddComponent<WheelRotate>();
		MotoControl control = moto.AddComponent<MotoControl>();
		control.WheelF = wf;
		control.WheelR = wr;
		// The wheel colliders are assigned before MotoControl is disabled.
		control.enabled = false;
		return moto;
	}
}
