/*
 * Looks for the first challenge in UI.Instance.challenge.challengeList whose mode has a new stage,
 * checking only Classic, Speed and Word. If one is found, it shows a prompt naming that mode, and
 * confirming opens the challenge screen for it. If none has a new stage, it returns without
 * showing anything, so the starting values of mode and msg are never displayed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using com.ootii.Messages;

public class UIPopupTryChallenges : MsgBox
{
    public void ShowPopup()
    {
        var mode = GameMode.CLASSIC;
        bool bNew = false;
        var msg = "Try Speed mode!";

        for (int i = 0; i < UI.Instance.challenge.challengeList.Length; i++)
        {
            switch (UI.Instance.challenge.challengeList[i].mode)
            {
                case GameMode.CLASSIC:
                    if (ClassicManager.Instance.HasNewStage())
                    {
                        bNew = true;
                        mode = GameMode.CLASSIC;
                        msg = "Try Classic mode!";
                    }
                    break;

                case GameMode.SPEED:
                    if (SpeedManager.Instance.HasNewStage())
                    {
                        bNew = true;
                        mode = GameMode.SPEED;
                        msg = "Try Speed mode!";
                    }
                    break;

                case GameMode.WORD:
                    if (WordManager.Instance.HasNewStage())
                    {
                        bNew = true;
                        mode = GameMode.WORD;
                        msg = "Try Word mode!";
                    }
                    break;
            }

            // List order decides the result: the first mode that has a new stage wins and later
            // entries are not checked.
            if (bNew)
            {
                break;
            }
        }

        if (!bNew)
        {
            return;
        }

        // The mode captured here is the one found in the loop, and the last argument passed to the
        // inherited Show is null.
        Show(msg,
        () =>
        {
            UI.Instance.challenge.Show(mode);
        }, null);
    }
}
