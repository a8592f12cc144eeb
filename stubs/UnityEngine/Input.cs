// Stand-in for Unity's Input and Time: fed by the player and the tests (keys, touches, tilt), frame by frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, Escape, Return, Space, Menu }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];
		/// <summary>The phone's tilt: x is left (-) / right (+).</summary>
		public static Vector3 acceleration;

		internal static void Reset()
		{
			keysDown.Clear();
			nextKeys.Clear();
			current = new Touch[0];
			acceleration = Vector3.zero;
		}

		/// <summary>Presses a key: GetKeyDown answers true during the next frame.</summary>
		public static void PressKey(KeyCode key) { nextKeys.Add(key); }

		/// <summary>Sets the finger on the screen (screen coordinates, origin bottom left), or lifts it with null.</summary>
		public static void SetTouch(Vector2? position)
		{
			current = position.HasValue ? new[] { new Touch { position = position.Value, phase = TouchPhase.Stationary } } : new Touch[0];
		}

		internal static void BeginFrame()
		{
			keysDown = nextKeys;
			nextKeys = new HashSet<KeyCode>();
		}
		internal static void EndFrame() { keysDown.Clear(); }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return current; } }
	}

	public static class Time
	{
		static float gameTime, frameDelta;
		internal static bool inFixed;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float time { get { return gameTime; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }

		internal static void Reset()
		{
			gameTime = frameDelta = 0f;
			timeScale = 1f;
			inFixed = false;
		}

		internal static void BeginFrame(float dt)
		{
			frameDelta = dt * timeScale;
			gameTime += frameDelta;
			Input.BeginFrame();
		}
	}
}
