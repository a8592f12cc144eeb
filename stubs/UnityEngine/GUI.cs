// Stand-in for Unity's immediate-mode GUI: OnGUI runs once per input event and once to repaint;
// the repaint records what is drawn (labels, textures, buttons with their rects) for the player and the tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown, MouseUp, MouseDrag, KeyDown, KeyUp, Repaint, Layout, Used, Ignore }

	public class Event
	{
		public EventType type;
		public Vector2 mousePosition;
		public static Event current;
		public void Use() { type = EventType.Used; }
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	/// <summary>One thing drawn in the last repaint: kind is "label", "texture" or "button".</summary>
	public class Drawn
	{
		public string kind, text;
		public Rect rect;
		public override string ToString() { return kind + " " + text + " @" + rect; }
	}

	public static class GUIUtility
	{
		public static bool hasModalWindow { get { return GUI.modalShown; } }
		// Pivot scale and rotation only change how things look: no hit test changes.
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot) { }
		/// <summary>
		/// Like ScaleAroundPivot, this has an empty body here, whereas Unity's changes GUI.matrix.
		/// </summary>
		public static void RotateAroundPivot(float angle, Vector2 pivot) { }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Color color = Color.white;

		/// <summary>What the last repaint drew, in drawing order.</summary>
		public static List<Drawn> drawn = new List<Drawn>();
		static List<Drawn> drawing = new List<Drawn>();
		static List<Event> events = new List<Event>();
		static Vector2 pressPosition;
		static Vector2 offset;
		static EventType realType;
		static List<KeyValuePair<Rect, Action>> windows = new List<KeyValuePair<Rect, Action>>();
		internal static bool modalShown, modalThisPass;

		internal static void Reset()
		{
			drawn = new List<Drawn>();
			events.Clear();
			modalShown = false;
			color = Color.white;
		}

		/// <summary>Queues an input event for the next frame's OnGUI passes (screen coordinates, origin top left).</summary>
		public static void QueueEvent(EventType type, Vector2 position)
		{
			events.Add(new Event { type = type, mousePosition = position });
		}

		internal static void RunEvents(Action onGUI)
		{
			List<Event> list = new List<Event>(events);
			events.Clear();
			list.Add(new Event { type = EventType.Repaint });
			foreach (Event e in list)
			{
				if (e.type == EventType.MouseDown) pressPosition = e.mousePosition;
				realType = e.type;
				Event.current = e;
				windows.Clear();
				modalThisPass = false;
				if (realType == EventType.Repaint) drawing = new List<Drawn>();
				onGUI();
				foreach (KeyValuePair<Rect, Action> w in windows)
				{
					offset = new Vector2(w.Key.x, w.Key.y);
					if (e.type != EventType.Used) e.type = realType;
					w.Value();
					offset = Vector2.zero;
				}
				modalShown = modalThisPass;
				if (realType == EventType.Repaint) drawn = drawing;
			}
			Event.current = null;
		}

		internal static void BeginScript()
		{
			color = Color.white;
			Event e = Event.current;
			if (e.type != EventType.Used) e.type = realType;
			// While a modal window shows, only controls inside window functions get input.
			if (modalShown && e.type != EventType.Repaint && e.type != EventType.Used) e.type = EventType.Ignore;
		}

		static Rect Place(Rect r) { return new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height); }

		static void Record(string kind, Rect r, string text)
		{
			if (Event.current != null && realType == EventType.Repaint)
				drawing.Add(new Drawn { kind = kind, rect = Place(r), text = text ?? string.Empty });
		}

		static string NameOf(Object o) { return ReferenceEquals(o, null) ? "(null)" : o.name; }

		public static void DrawTexture(Rect position, Texture image) { Record("texture", position, NameOf(image)); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, text); }
		public static void Label(Rect position, string text) { Record("label", position, text); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			string name = style != null && !ReferenceEquals(style.normal.background, null) ? style.normal.background.name : text;
			return DoButton(position, name);
		}
		public static bool Button(Rect position, Texture image, GUIStyle style) { return DoButton(position, NameOf(image)); }

		static bool DoButton(Rect position, string name)
		{
			Record("button", position, name);
			Event e = Event.current;
			Rect r = Place(position);
			if (e != null && e.type == EventType.MouseUp && r.Contains(pressPosition) && r.Contains(e.mousePosition))
			{
				e.Use();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Here the text and style are ignored and the window frame itself records nothing; Unity
		/// draws the window with that title in that style.
		/// </summary>
		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			modalThisPass = true;
			windows.Add(new KeyValuePair<Rect, Action>(clientRect, () => func(id)));
			return clientRect;
		}
	}
}
