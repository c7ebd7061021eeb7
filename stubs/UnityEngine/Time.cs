// Stand-in for Unity's UnityEngine.Time, Input, KeyCode and Debug (engine stand-in, not the real engine).
// Time is simulated: one frame is 0.02 s * timeScale; inside FixedUpdate deltaTime is the fixed step 0.02.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 0.02f;
		internal static float _deltaTime;
		internal static float _timeScale = 1f;
		internal static double _time, _unscaledTime;
		internal static int _frameCount;

		public static float deltaTime { get { return _deltaTime; } }
		public static int frameCount { get { return _frameCount; } }

		public static float timeScale {
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset() {
			_deltaTime = 0f;
			_timeScale = 1f;
			_time = _unscaledTime = 0;
			_frameCount = 0;
		}
	}

	// Keys come from the host (Host.Hold / Release / Press).
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		internal static void Hold(KeyCode k) {
			if (held.Add(k)) down.Add(k);
		}

		internal static void Release(KeyCode k) {
			held.Remove(k);
		}

		internal static void ClearEdges() {
			down.Clear();
		}

		internal static void Reset() {
			held.Clear();
			ClearEdges();
		}
	}

	// Unity's numeric values.
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
		JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334,
		JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339
	}

	// Lines go to Host.Logs and Host.OnLog (thread-safe). Errors are prefixed "[error] ", warnings "[warning] ".
	public static class Debug
	{
		public static void Log(object message) { Host.AddLog(Text(message)); }
		public static void LogWarning(object message) { Host.AddLog("[warning] " + Text(message)); }
		public static void LogError(object message) { Host.AddLog("[error] " + Text(message)); }

		static string Text(object message) {
			return message == null ? "Null" : message.ToString();
		}
	}
}
