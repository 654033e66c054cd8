// Stand-in for the Facebook SDK (Facebook.Unity.FB): nothing initialises it here, and app events are logged.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; }

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			string line = "facebook: event " + logEvent;
			if (valueToSum != null) line += " " + valueToSum.Value;
			if (parameters != null)
				foreach (var pair in parameters) line += " " + pair.Key + "=" + pair.Value;
			Debug.Log(line);
		}
	}
}
