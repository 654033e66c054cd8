/*
 * Static helpers over Unity's Social API that log in the local user, report a score to the "SCORE"
 * leaderboard and open the leaderboard UI. Each one authenticates first when the user is not yet
 * signed in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
public class GameCenter : MonoBehaviour
{
    static System.Action<bool> cbGpRequestAuth;
    static System.Action<bool> cbGpRequestProfile;

    public static void GameCenterLogin(System.Action<bool> callback)
    {
        // An already authenticated user gets true right away; otherwise the result of Authenticate
        // is passed through unchanged, true or false.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    if (callback != null)
                    {
                        callback(success);
                    }
                }
                else if (callback != null)
                {
                    callback(success);
                }
            });
        }
        else
        {
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    public static void ReportScore(int score)
	{
		if (Social.localUser.authenticated)
		{
			Social.ReportScore(score, "SCORE", (bool success) => {
				// handle success or failure
				if (success)
				{
					dcUtil.Log("Success to report score.");
				}
				else
				{
					dcUtil.Log("Fail to report score.");
				}
			});
		}
		else
		{
			// When signed out, ReportScore logs in and calls itself again only on success, so
			// after a failed login the score is dropped; the failure log below runs at once,
			// before the login result arrives.
			GameCenterLogin((success) => {
				if (success)
				{
					ReportScore(score);
				}
			});
			dcUtil.Log("Fail to report score.");
		}
	}

	public static void ShowLeaderboard()
	{
		// Calls Authenticate directly instead of GameCenterLogin; if authentication fails, no
		// leaderboard is shown.
		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((bool success) => {
				if (success)
				{
					// authenticated user can safely call
					Social.ShowLeaderboardUI();
				}
			});
		}
		else
		{
			// user already authenticated, can safefly call
			Social.ShowLeaderboardUI();
		}
	}
}
