// Stand-in for GameAnalyticsSDK: design and progression events are logged, one line each.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Start,
		Complete,
		Fail
	}

	public class GameAnalytics : MonoBehaviour
	{
		public static void NewDesignEvent(string eventName)
		{
			Debug.Log("analytics: design " + eventName);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			Debug.Log("analytics: progression " + progressionStatus + " " + progression01);
		}
	}
}
