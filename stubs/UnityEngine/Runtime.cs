// Stand-in for UnityEngine's Time, Input, Screen, SystemInfo, Application and Debug, fed by the Host loop.
using System;

namespace UnityEngine
{
	// One frame is 1/60 s of real time; deltaTime is that scaled by timeScale.
	public static class Time
	{
		internal const float Frame = 1f / 60f;
		static float scale = 1f;
		static double now; // summed in double so frame times stay exact
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; private set; } = Frame;
		public static float unscaledDeltaTime { get { return Frame; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

		internal static void Reset() { now = 0.0; frameCount = 0; scale = 1f; deltaTime = Frame; }
		internal static void BeginFrame()
		{
			frameCount++;
			deltaTime = Frame * scale;
			now += (double)Frame * scale;
		}
	}

	// The pointer the host sets (Host.SetPointer); button 0 only.
	public static class Input
	{
		internal static bool held, wasHeld, down;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

		internal static void BeginFrame() { down = held && !wasHeld; wasHeld = held; }
		internal static void Reset() { held = wasHeld = down = false; mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static float dpi { get { return 480f; } }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS 10 / API-29"; } }
		public static bool supportsImageEffects { get { return true; } }
	}

	public static class Application
	{
		public static string version { get { return "1.0"; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Host.Log("Warning: " + message); }
		public static void LogError(object message) { Host.Log("Error: " + message); }
	}
}
