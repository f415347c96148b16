// Stand-in for the Unity engine (UnityEngine): Input (state set by the Driver), Touch, KeyCode, TouchScreenKeyboard.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Vector3 mouse;
		static Touch[] touchList = new Touch[0];
		// Current state, changes since the last frame began, and the Down/Up latched for this frame.
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pendingDown = new HashSet<KeyCode>(),
			pendingUp = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

		internal static void BeginFrame()
		{
			down.Clear(); down.UnionWith(pendingDown); pendingDown.Clear();
			up.Clear(); up.UnionWith(pendingUp); pendingUp.Clear();
		}
		internal static void Reset()
		{
			mouse = Vector3.zero;
			touchList = new Touch[0];
			held.Clear(); pendingDown.Clear(); pendingUp.Clear(); down.Clear(); up.Clear();
		}
		internal static void SetMousePosition(Vector3 p) { mouse = p; }
		internal static void SetMouseButton(int button, bool isDown) { SetKey(KeyCode.Mouse0 + button, isDown); }
		internal static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown && held.Add(key)) pendingDown.Add(key);
			else if (!isDown && held.Remove(key)) pendingUp.Add(key);
		}
		internal static void SetTouches(Touch[] t) { touchList = t != null ? (Touch[])t.Clone() : new Touch[0]; }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public sealed class TouchScreenKeyboard
	{
		static TouchScreenKeyboard current;
		bool isDone;
		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get { return isDone; } }
		public TouchScreenKeyboardType type { get; private set; }

		/// <summary>
		/// The autocorrection, multiline, secure, alert and textPlaceholder arguments are ignored
		/// in this stub, whereas Unity uses them to set up the on-screen keyboard it opens.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
			bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			current = new TouchScreenKeyboard { text = text ?? "", active = true, type = keyboardType };
			return current;
		}

		// The Driver types into the keyboard last opened; done closes it.
		internal static void SetInput(string text, bool done)
		{
			if (current == null) return;
			current.text = text ?? "";
			current.isDone = done;
			if (done) current.active = false;
		}
		internal static void Reset() { current = null; }
	}
}
