using System.Collections;
using TMPro;
using DG.Tweening;
using UnityEngine;

public enum VibrateLevel { 
	Light,
	Medium,
	Heavy	
}

public class dcUtil : MonoSingleton<dcUtil> 
{
	public static void Log(string msg)
	{
#if UNITY_EDITOR
		Debug.Log(msg);
#elif DEV
        Debug.Log(msg);
#else
		
#endif
    }

	public static void Log(int number)
	{
		Log(number.ToString());
	}	

	public void DelayCallback(System.Action callback, float delay)
	{
		StartCoroutine(OnDelayCallback(callback, delay));
	}

	IEnumerator OnDelayCallback(System.Action callback, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (callback != null)
		{
			callback();
		}
	}

    public float iOSVersion
    {
		get
		{
            float iosVersion = -1;
            string osVersion = UnityEngine.SystemInfo.operatingSystem;
            Log("osVersion = " + osVersion);

            if (!osVersion.StartsWith("iOS "))
                return -1f;

			osVersion = osVersion.Replace("iOS ", string.Empty);
            string[] arOsVer = osVersion.Split(new char[] { '.' });
            Log(arOsVer[0]);
            if (arOsVer.Length > 1) Log(arOsVer[1]);
            if (arOsVer.Length > 2) Log(arOsVer[2]);

            if (arOsVer.Length > 0) { iosVersion = float.Parse(arOsVer[0]); }
            // A minor part of 10 or more counts as 9, so it never carries into the major part.
            if (arOsVer.Length > 1) { iosVersion += System.Math.Min(float.Parse(arOsVer[1]), 9f) * 0.1f; }

            Log("osVersion = " + iosVersion);

			return iosVersion;
		}
	}

	public static void Vibrate(VibrateLevel level)
	{
		if (!GameInfo.Instance.UseVibrate)
			return;

		switch (level)
		{
			case VibrateLevel.Light:
				// 약한 강도
				VibrationManager.Vibrate(15);
				break;
			case VibrateLevel.Medium:
				// 중간 강도
				VibrationManager.Vibrate(40);
				break;
			case VibrateLevel.Heavy:
				// 강한 강도
				VibrationManager.Vibrate(90);
				break;
		}
	}

	public static void PlaySound(AudioSource src)
	{
		if (!GameInfo.Instance.UseSound)
			return;
		if (src == null)
			return;

		src.Play();
	}
}
