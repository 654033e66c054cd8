// Stand-in for the native vibration plugin (VibrationManager): logs the length it is given.
using UnityEngine;

public static class VibrationManager
{
	public static void Vibrate(long milliseconds)
	{
		Debug.Log("vibrate: " + milliseconds + " ms");
	}
}
