// Stand-in for UnityEngine's Time, Input, Screen, SystemInfo, Application and Debug, fed by the Host loop.
using System;

namespace UnityEngine
{
	// One frame is 1/60 s of real time; deltaTime (= fixedDeltaTime) is that scaled by timeScale.
	public static class Time
	{
		internal const float Frame = 1f / 60f;
		static float scale = 1f;
		static double now, unscaledNow; // summed in double so frame times stay exact
		public static float time { get { return (float)now; } }
		public static float deltaTime { get; private set; } = Frame;
		public static float fixedDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get { return Frame; } }
		public static float unscaledTime { get { return (float)unscaledNow; } }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

		internal static void Reset() { now = 0.0; unscaledNow = 0.0; frameCount = 0; scale = 1f; deltaTime = Frame; }
		internal static void BeginFrame()
		{
			frameCount++;
			deltaTime = Frame * scale;
			now += (double)Frame * scale;
			unscaledNow += Frame;
		}
	}

	// The pointer the host sets (Host.SetPointer); button 0 and one touch only.
	public static class Input
	{
		internal static bool held, wasHeld, down, up;
		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount { get { return held ? 1 : 0; } }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		internal static void BeginFrame() { down = held && !wasHeld; up = !held && wasHeld; wasHeld = held; }
		internal static void Reset() { held = wasHeld = down = up = false; mousePosition = Vector3.zero; }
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
		public static bool isEditor { get { return false; } }
		public static void OpenURL(string url) { Host.Log("open url " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Host.Log("Warning: " + message); }
		public static void LogError(object message) { Host.Log("Error: " + message); }
	}
}
