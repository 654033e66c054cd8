/*
 * Runs the playing state. On the very first play Begin shows the tutorial instead; otherwise it
 * switches to PLAYING and starts the UI, the speed and the player effects. End switches to END,
 * stops those effects and queues the game-over state. Pausing the app, or calling OnPause, freezes
 * time and shows the pause screen during live play, and OnTryAgain and OnGoMain set Time.timeScale
 * back to 1.
 */
using UnityEngine;

public class GameStateInGame : GameState
{

    /// <summary>
    /// Set once this instance has shown the tutorial; while it is set, Begin skips the PlayerPrefs
    /// check.
    /// </summary>
    bool bShowTutorial = false;

    public override void Begin()
    {
        if(!bShowTutorial)
        {
            if(PlayerPrefs.GetInt("SHOW_TUTORIAL", 0) == 0)
            {
                UI.Instance.tutorial.Show();
                bShowTutorial = true;

                // The key is written before the tutorial ends, so quitting during the tutorial
                // still marks it as seen.
                PlayerPrefs.SetInt("SHOW_TUTORIAL", 1);
                // Returning here leaves the game state unchanged; play starts only on a later
                // Begin.
                return;
            }
        }

        UI.Instance.ingame.Show();
        GameController.Instance.SetGameState(GameController.State.PLAYING);
        GameLogic.Instance.SetSpeed();
        Player.Instance.StartShowWind();
        Player.Instance.tail.SetActive(true);
    }

    public override void End()
    {
        GameController.Instance.SetGameState(GameController.State.END);
        UI.Instance.ingame.gameObject.SetActive(false);
        Player.Instance.StopShowWind();
        nextState = GameController.Instance.gamestateEnd;
        base.End();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        switch (GameLogic.gameMode)
        {
            case GameMode.ENDLESS:
                // Endless mode has no completion flag to check; each of the other modes also
                // ignores pauses once its manager reports completion.
                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive)
                {
                    // Only the pause event acts; resuming the app leaves time frozen until the
                    // pause screen is used.
                    if (pauseStatus)
                    {
                        Time.timeScale = 0;
                        UI.Instance.pause.Show();
                    }
                }

                break;
            case GameMode.SPEED:
                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !SpeedManager.Instance.bComplete)
                {
                    if (pauseStatus)
                    {
                        Time.timeScale = 0;
                        UI.Instance.pause.Show();
                    }
                }

                break;
            case GameMode.CLASSIC:
                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !ClassicManager.Instance.bComplete)
                {
                    if (pauseStatus)
                    {
                        Time.timeScale = 0;
                        UI.Instance.pause.Show();
                    }
                }
                break;
            case GameMode.RACE:
                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !RaceManager.Instance.bComplete)
                {
                    if (pauseStatus)
                    {
                        Time.timeScale = 0;
                        UI.Instance.pause.Show();
                    }
                }
                break;
            case GameMode.WORD:
                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !WordManager.Instance.bComplete)
                {
                    if (pauseStatus)
                    {
                        Time.timeScale = 0;
                        UI.Instance.pause.Show();
                    }
                }
                break;
            case GameMode.TWOTRACK:
                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !TwoTrackManager.Instance.bComplete)
                {
                    if (pauseStatus)
                    {
                        Time.timeScale = 0;
                        UI.Instance.pause.Show();
                    }
                }


                break;
            case GameMode.STAGEMODE:
                if (GameController.Instance.IsPlaying() && Player.Instance.IsLive && !StageModeManager.Instance.bComplete)
                {
                    if (pauseStatus)
                    {
                        Time.timeScale = 0;
                        UI.Instance.pause.Show();
                    }
                }

                break;
        }
    }

    public void OnGoMain()
    {
        UI.Instance.fade.Show();
        GameController.Instance.gamestateEnd.OnGoMain();
        GameController.Instance.SetGameState(GameController.State.END);

        // Time is restored after End has been triggered: End's delayed reloads run on DOTween
        // sequences, which by default advance with scaled time and would stall at a timeScale of
        // 0.
        Time.timeScale = 1;
    }

    public void OnTryAgain()
    {
        UI.Instance.pause.gameObject.SetActive(false);

        Time.timeScale = 1;

        // Clears the grayscale effect on the main camera as play resumes.
        Camera.main.GetComponent<GrayScale>().ScaleAmount = 0.0f;
    }

    public void OnPause()
    {
        OnApplicationPause(true);
    }
}
