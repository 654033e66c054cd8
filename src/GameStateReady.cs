/*
 * Runs the menu state that comes before a round. Begin shows the ready screen and the cross-promo,
 * and fades in on every call except the first since the process started. End starts the round,
 * either at once or, for the CHANGE_UI_SKIN cohort in endless mode, after a 1.5 s camera
 * animation. Both paths play the skin animation, report the game start, bump the play counters and
 * then call base.End with gamestateInGame as the next state.
 */
using UnityEngine;
using DG.Tweening;

public class GameStateReady : GameState
{
    bool bChallengeLoaded = false;
    
    /// <summary>
    /// Static, so it outlives scene reloads: the first Begin after launch skips the fade, and later
    /// calls fade in over 0.5 s.
    /// </summary>
    public static bool bShowFade = false;
    public override void Begin()
    {
        if (bShowFade == false)
        {
            bShowFade = true;
        }
        else
        {
            UI.Instance.fade.In(0.5f);
        }
    
        UI.Instance.ready.gameObject.SetActive(true);
        UI.Instance.ready.Show();
        VoodooSauce.ShowCrossPromo(null, null);
    }

    public override void End()
    {
        if (VoodooSauce.GetPlayerCohort() == "CHANGE_UI_SKIN")
        {
            if (GameLogic.gameMode == GameMode.ENDLESS)
            {
                DOTween.Sequence().AppendCallback(
                    () =>
                    {
                        Player.Instance.ShowCameraAnimation();
                        UI.Instance.ready.gameObject.SetActive(false);

                    }
                    ).AppendInterval(1.5f).AppendCallback(
                    () =>
                    {
                        Player.Instance.StopCameraAnimation();
                        Player.Instance.PlaySkinAnimation();
                        // nextState and base.End run inside this callback, so the switch to
                        // in-game waits for the 1.5 s interval.
                        nextState = GameController.Instance.gamestateInGame;

                        VoodooSauce.OnGameStarted();
                        GameInfo.PlayCount++;

                        GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_PLAYGAMES);
                        GameLogic.Instance.SetOnEndReached();

                        if (GameLogic.gameMode == GameMode.ENDLESS)
                        {
                            GameInfo.TryChallengeCounter++;
                        }

                        base.End();

                    }
                    );
            }
            else
            {
                UI.Instance.ready.gameObject.SetActive(false);
                nextState = GameController.Instance.gamestateInGame;
                Player.Instance.PlaySkinAnimation();


                VoodooSauce.OnGameStarted();
                GameInfo.PlayCount++;

                GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_PLAYGAMES);
                GameLogic.Instance.SetOnEndReached();

                if (GameLogic.gameMode == GameMode.ENDLESS)
                {
                    GameInfo.TryChallengeCounter++;
                }

                base.End();

            }
        }
        else
        {
            UI.Instance.ready.gameObject.SetActive(false);
            nextState = GameController.Instance.gamestateInGame;
            Player.Instance.PlaySkinAnimation();


            VoodooSauce.OnGameStarted();
            GameInfo.PlayCount++;

            GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_PLAYGAMES);
            GameLogic.Instance.SetOnEndReached();

            // The challenge counter grows only for endless rounds, while PlayCount and the
            // play-games stat grow for every round.
            if (GameLogic.gameMode == GameMode.ENDLESS)
            {
                GameInfo.TryChallengeCounter++;
            }

            base.End();

        }

    }

}
