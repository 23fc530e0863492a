// Stand-in for Unity's engine (UnityEngine): Input as the host sets it, one event a frame (keys, one finger that is also mouse button 0).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27, Space = 32, A = 97 }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
	}

	public static class Input
	{
		enum Kind { Key, Press, Move, Release }
		struct Event { public Kind kind; public KeyCode key; public Vector2 pos; }

		static readonly Queue<Event> s_Events = new Queue<Event>();
		static KeyCode s_KeyDown, s_KeyHeld, s_KeyUp;
		static bool s_Down, s_Held, s_Up;
		static Vector2 s_Pos;

		// ---- host side: each call is seen by the next frame that has no earlier event to show ----
		/// <summary>A key pressed for one frame: GetKeyDown in the next frame, GetKeyUp in the frame after.</summary>
		public static void PressKey(KeyCode key) => s_Events.Enqueue(new Event { kind = Kind.Key, key = key });
		/// <summary>Finger (mouse button 0) down at a screen position (pixels, origin bottom left).</summary>
		public static void Press(float x, float y) => s_Events.Enqueue(new Event { kind = Kind.Press, pos = new Vector2(x, y) });
		/// <summary>The held finger moves to a screen position.</summary>
		public static void Move(float x, float y) => s_Events.Enqueue(new Event { kind = Kind.Move, pos = new Vector2(x, y) });
		/// <summary>The finger is lifted where it is.</summary>
		public static void Release() => s_Events.Enqueue(new Event { kind = Kind.Release });
		/// <summary>True while host events wait to be shown to frames.</summary>
		public static bool pending => s_Events.Count > 0;

		internal static void Reset()
		{
			s_Events.Clear();
			s_KeyDown = s_KeyHeld = s_KeyUp = KeyCode.None;
			s_Down = s_Held = s_Up = false;
			s_Pos = Vector2.zero;
		}

		internal static void BeginFrame()
		{
			s_KeyUp = s_KeyHeld;
			s_KeyHeld = s_KeyDown = KeyCode.None;
			s_Down = s_Up = false;
			if (s_Events.Count == 0) return;
			Event e = s_Events.Dequeue();
			switch (e.kind)
			{
				case Kind.Key: s_KeyDown = s_KeyHeld = e.key; break;
				case Kind.Press: s_Down = s_Held = true; s_Pos = e.pos; break;
				case Kind.Move: s_Pos = e.pos; break;
				case Kind.Release: if (s_Held) { s_Held = false; s_Up = true; } break;
			}
		}

		public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && s_KeyDown == key;
		public static bool GetKeyUp(KeyCode key) => key != KeyCode.None && s_KeyUp == key;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
		public static bool GetMouseButton(int button) => button == 0 && s_Held;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
		public static Vector3 mousePosition => new Vector3(s_Pos.x, s_Pos.y, 0f);

		// the finger is touch 0 while held and in its release frame
		public static int touchCount => s_Held || s_Up ? 1 : 0;
		public static Touch GetTouch(int index) => new Touch { position = s_Pos };
	}
}
