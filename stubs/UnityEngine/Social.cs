// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: sign-in succeeds, and reported scores are kept per leaderboard.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Host.Log("signed in");
				callback?.Invoke(true);
			}
		}

		public static ILocalUser localUser { get; } = new LocalUser();

		// Best score per leaderboard id, as the board keeps it.
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!localUser.authenticated) { callback?.Invoke(false); return; }
			if (!Scores.TryGetValue(board, out long best) || score > best) Scores[board] = score;
			Host.Log("leaderboard " + board + " reported " + score);
			callback?.Invoke(true);
		}

		/// <summary>
		/// This only logs the kept scores. Unity opens the active social platform's leaderboard
		/// screen instead.
		/// </summary>
		public static void ShowLeaderboardUI()
		{
			if (Scores.Count == 0) Host.Log("leaderboard: no scores");
			foreach (var kv in Scores) Host.Log("leaderboard " + kv.Key + ": " + kv.Value);
		}
	}
}
