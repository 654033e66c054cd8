/*
 * Shows the challenge-complete screen and its race variants. Show slides the text in from x = -640
 * over 0.2 s and reveals the tap-to-continue panel only after that. OnExit slides the first child
 * up by 1136 over 0.3 s, then resets it and hides the screen. The race methods activate their
 * panels and fill the race texts.
 */
using DG.Tweening;
using dsc;
using UnityEngine;
using UnityEngine.UI;


#pragma warning disable 0219
public class UIChallengeComplete : MonoBehaviour
{
    public Text text;
    public GameObject panelRaceComplete;
    public GameObject panelRaceFailOnComplete;
    public Text raceTrack;
    public GameObject raceSkipTrack;

    public GameObject panelTapToContinue;

    public void Show()
    {
        RectTransform panel = text.GetComponent<RectTransform>();
        // GetComponent gives null when text has no RectTransform, and then nothing is shown.
        if (panel)
        {
            Vector3 pos = panel.localPosition;
            pos.x = -640;
            panel.localPosition = pos;

            panelTapToContinue.SetActive(false);
            gameObject.SetActive(true);
            Sequence s = DOTween.Sequence();
            s.Append(panel.DOLocalMoveX(0f, 0.2f));
            s.AppendCallback(() =>
            {
                panelTapToContinue.SetActive(true);
            });
        }
    }

    public void OnExit()
    {
        RectTransform panel = GetComponent<RectTransform>();
        if (panel)
        {
            Transform child = panel.GetChild(0);

            Sequence s = DOTween.Sequence();
            s.Append(child.DOLocalMoveY(1136f, 0.3f, true));
            s.AppendCallback(() =>
            {
                // Resetting the child to the origin lets the next showing start from the expected
                // place.
                child.localPosition = new Vector3(0, 0, 0);
                gameObject.SetActive(false);
            });
        }
    }


    public void ShowRaceComplete()
    {
        gameObject.SetActive(true);

        panelRaceComplete.SetActive(true);
    }

    public void ShowRaceFailOnComplete()
    {
        gameObject.SetActive(true);

        panelRaceFailOnComplete.SetActive(true);
        text.gameObject.SetActive(false);

        raceTrack.text = string.Format("Track {0}", RaceManager.Instance.curStageId);

        if (VoodooSauce.IsRewardedVideoAvailable())
        {
            raceSkipTrack.SetActive(true);
        }
        else
        {
            raceSkipTrack.SetActive(false);
        }

        // Runs after the availability check and overrides it: when the last stage is cleared, the
        // skip option stays hidden even with a video ready.
        if (RaceManager.Instance.IsLastStageCleared())
        {
            raceSkipTrack.SetActive(false);
        }
    }
}
