// Stand-in for UnityEngine.Input, Touch and KeyCode (engine): input state that the host injects through EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Host side: state set between frames is seen at once; touches and the Down/Up flags last until the end of the next frame.
	public static class Input
	{
		static Touch[] s_Touches = Array.Empty<Touch>();
		static Vector3 s_MousePosition;
		static readonly bool[] s_MouseHeld = new bool[3], s_MouseDown = new bool[3], s_MouseUp = new bool[3];
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_ReleaseAfterFrame = new HashSet<KeyCode>();

		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static Vector3 mousePosition { get { return s_MousePosition; } }

		/// <summary>
		/// SetMouse only ever sets button 0, so buttons 1 and 2 always read false in this stub;
		/// Unity reports the secondary and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_MouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_MouseUp[button]; }

		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

		internal static void SetTouches(Touch[] touches) { s_Touches = touches ?? Array.Empty<Touch>(); }

		internal static void SetMouse(Vector3 position, bool held)
		{
			s_MousePosition = position;
			if (held && !s_MouseHeld[0]) s_MouseDown[0] = true;
			if (!held && s_MouseHeld[0]) s_MouseUp[0] = true;
			s_MouseHeld[0] = held;
		}

		internal static void SetKey(KeyCode key, bool held)
		{
			if (held && s_Keys.Add(key)) s_KeysDown.Add(key);
			if (!held && s_Keys.Remove(key)) s_KeysUp.Add(key);
		}

		internal static void PressKey(KeyCode key)
		{
			SetKey(key, true);
			s_ReleaseAfterFrame.Add(key);
		}

		internal static void EndFrame()
		{
			s_Touches = Array.Empty<Touch>();
			Array.Clear(s_MouseDown, 0, 3);
			Array.Clear(s_MouseUp, 0, 3);
			s_KeysDown.Clear();
			s_KeysUp.Clear();
			foreach (KeyCode k in s_ReleaseAfterFrame) SetKey(k, false);
			s_ReleaseAfterFrame.Clear();
		}

		internal static void ResetInput()
		{
			s_Touches = Array.Empty<Touch>();
			s_MousePosition = Vector3.zero;
			Array.Clear(s_MouseHeld, 0, 3);
			Array.Clear(s_MouseDown, 0, 3);
			Array.Clear(s_MouseUp, 0, 3);
			s_Keys.Clear();
			s_KeysDown.Clear();
			s_KeysUp.Clear();
			s_ReleaseAfterFrame.Clear();
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}
}
