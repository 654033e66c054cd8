/*
 * Runs the game-over state and its exits. Begin shows the banner once and hands the failure to the
 * active mode: endless mode records the best score and track, logs and reports the score and shows
 * the end screen, while the other modes call their manager's OnFail. End tears the round down, may
 * show an interstitial and reloads the active scene. OnTryAgain and OnGoMain only set a static
 * flag before calling End. Revive and the paid revive paths return to the in-game state through
 * base.End, with no reload.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameStateEnd : GameState
{
    public GameStateEnd()
    {
    }

    public override void Begin()
    {
        // ShowBanner is a static flag, so the banner call is made only the first time Begin or End
        // finds it false.
        if(GameInfo.ShowBanner == false)
        {
            GameInfo.ShowBanner = true;
            VoodooSauce.ShowBanner(null);
        }
        if (GameLogic.gameMode == GameMode.ENDLESS)
        {
            GameInfo.Instance.UpdateBestScore();
            GameInfo.Instance.UpdateBestTrack();
            UI.Instance.end.Show();

            GameInfo.LogEventRoadScore(Player.Instance.Track);
            GameInfo.LogEventGetPoint((int)GameInfo.Instance.Score);

            GameCenter.ReportScore((int)GameInfo.Instance.Score);
            return;
        }

        if (GameLogic.gameMode == GameMode.CLASSIC)
        {
            ClassicManager.Instance.OnFail();
            return;
        }

        if (GameLogic.gameMode == GameMode.SPEED)
        {
            SpeedManager.Instance.OnFail();
            return;
        }

        if (GameLogic.gameMode == GameMode.RACE)
        {
            RaceManager.Instance.OnFail();
            return;
        }

        if (GameLogic.gameMode == GameMode.WORD)
        {
            WordManager.Instance.OnFail();
            return;
        }

        if (GameLogic.gameMode == GameMode.TWOTRACK)
        {
            TwoTrackManager.Instance.OnFail();
            return;
        }
        // Stage mode is the only non-endless mode that also updates the best score; a mode not
        // listed here does nothing in Begin.
        if (GameLogic.gameMode == GameMode.STAGEMODE)
        {
            GameInfo.Instance.UpdateBestScore();
            StageModeManager.Instance.OnFail();
            return;
        }
    }

    public override void End()
    {
        if(GameInfo.ShowBanner == false)
        {
            GameInfo.ShowBanner = true;
            VoodooSauce.ShowBanner(null);
        }

        VoodooSauce.OnGameFinished((int)GameInfo.Instance.Score);
        StageManager.Instance.Init();
        UI.Instance.ingame.minimap.OnDestroy();
        // Endless mode turns the track count into stars, stage mode grants one star, and race mode
        // also clears its AI list.
        if (GameLogic.gameMode == GameMode.ENDLESS)
        {
            GameInfo.Instance.Star += Player.Instance.Track;
            UI.Instance.end.gameObject.SetActive(false);
        }
        else if (GameLogic.gameMode == GameMode.RACE)
        {
            UI.Instance.challengeFail.gameObject.SetActive(false);
            RaceManager.Instance.ClearAIList();
        }
        else if (GameLogic.gameMode == GameMode.STAGEMODE)
        {
            GameInfo.Instance.Star += 1;
            UI.Instance.challengeFail.gameObject.SetActive(false);
        }
        else
        {
            UI.Instance.challengeFail.gameObject.SetActive(false);
        }

        ObjectManager.Instance.HideAll();
        // All tweens are cleared before the delayed reload below is built; any sequence created
        // before this line would be killed here.
        DOTween.Clear(false);

        bool bShowInterstitial = true;
        // ForceNoAds skips the interstitial for this one End only, because it is reset at once.
        if(GameInfo.Instance.ForceNoAds == true)
        {
            bShowInterstitial = false;
            GameInfo.Instance.ForceNoAds = false;

        }

        if(bShowInterstitial)
        {
            UI.Instance.fade.Out(0);
            dcUtil.Log("On VoodooSauce.ShowInterstitial Begin");
            VoodooSauce.ShowInterstitial(
                () =>
                {
                    dcUtil.Log("On VoodooSauce.ShowInterstitial Complete");
                    if (GameLogic.gameMode == GameMode.ENDLESS)
                    {
                        dcUtil.Log("SceneManager.LoadScene - GameMode.ENDLESS");
                        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                    }
                    else
                    {
                        // Non-endless modes wait 0.5 s before reloading; endless mode reloads as
                        // soon as the ad closes.
                        DOTween.Sequence()
                            .AppendInterval(0.5f)
                            .AppendCallback(
                                () =>
                                {
                                    dcUtil.Log("SceneManager.LoadScene - GameMode.OTHER");
                                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                                }
                            );
                    }
                }
            );
        }
        else
        {
            UI.Instance.fade.Show();
            if (GameLogic.gameMode == GameMode.ENDLESS)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
            else
            {
                DOTween.Sequence()
                    .AppendInterval(0.5f)
                    .AppendCallback(
                        () =>
                        {
                            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                        }
                    );
            }
        }
    }

    public void OnTryAgain()
    {
        // bBeginImmediately is static, so it survives the scene reload that End performs.
        GameController.bBeginImmediately = true;
        End();
    }

    public void OnGoMain()
    {
        GameController.bBeginImmediately = false;
        nextState = GameController.Instance.gamestateReady;
        End();
    }

    public void OnRevive()
    {
        dcUtil.Log("OnRevive");
        // A finished video revives the player; a skipped video, or no video being available, sends
        // the player to the main screen.
        if (VoodooSauce.IsRewardedVideoAvailable())
        {
            VoodooSauce.ShowRewardedVideo(
                (isComplete) =>
                {
                    if (isComplete)
                    {
                        OnVideoComplete();
                    }
                    else
                    {
                        OnGoMain();
                    }
                }

            );
        }
        else
        {
            OnGoMain();
        }
    }

    void OnVideoComplete()
    {
        Revive();
    }

    void Revive()
    {
        GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_USEREVIVE);

        if (GameLogic.gameMode == GameMode.ENDLESS)
        {
            UI.Instance.end.gameObject.SetActive(false);
            GameInfo.LogEventRevive();
            GameInfo.LogEventRevive(Player.Instance.Track);
        }
        else if (GameLogic.gameMode == GameMode.CLASSIC)
        {
            UI.Instance.challengeFail.gameObject.SetActive(false);
            ClassicManager.Instance.OnRevive();
        }
        else if (GameLogic.gameMode == GameMode.SPEED)
        {
            UI.Instance.challengeFail.gameObject.SetActive(false);
            SpeedManager.Instance.OnRevive();
        }
        else if (GameLogic.gameMode == GameMode.RACE)
        {
            UI.Instance.challengeFail.gameObject.SetActive(false);
            RaceManager.Instance.OnRevive();

        }
        else if (GameLogic.gameMode == GameMode.WORD)
        {
            UI.Instance.challengeFail.gameObject.SetActive(false);
            WordManager.Instance.OnRevive();
        }
        else if (GameLogic.gameMode == GameMode.TWOTRACK)
        {
            UI.Instance.challengeFail.gameObject.SetActive(false);
            TwoTrackManager.Instance.OnRevive();

        }
        else if (GameLogic.gameMode == GameMode.STAGEMODE)
        {
            UI.Instance.challengeFail.gameObject.SetActive(false);
            StageModeManager.Instance.OnRevive();

        }
        // Unlike End, this path keeps the scene loaded: the player is revived and the state
        // machine moves straight back to in-game.
        Player.Instance.Revive();
        nextState = GameController.Instance.gamestateInGame;
        base.End();
    }

    public void OnBuyReviveLife()
    {
        VoodooSauce.Purchase("com.evtator.colorroad.buy_revive_life");
    }

    public void OnBuyReviveLifeSuccess()
    {
        // Each purchase adds 10 lives, and the life count is then redrawn on whichever fail screen
        // this mode uses.
        GameInfo.Instance.ReviveLife += 10;
        if (GameLogic.gameMode == GameMode.ENDLESS)
        {
            UI.Instance.end.ShowReviveLife();
        }
        else
        {
            UI.Instance.challengeFail.ShowReviveLife();
        }
        UI.Instance.noticePopup.Show("Success to purchase!");

    }


    public void OnReviveByLife()
    {
        // One life is spent per revive; at zero lives the revive is refused with a notice.
        if (GameInfo.Instance.ReviveLife > 0)
        {
            GameInfo.Instance.ReviveLife--;
            Revive();
        }
        else
        {
            UI.Instance.noticePopup.Show("Not Enough Life");
        }

    }

    public void OnReviveByCoin()
    {
        // A revive costs 10 coins; a balance of exactly 10 is enough and leaves 0.
        if (GameInfo.Instance.Coin >= 10)
        {
            GameInfo.Instance.Coin -= 10;
            Revive();
        }
        else
        {
            UI.Instance.noticePopup.Show("Not Enough Coin");
        }

    }



}
