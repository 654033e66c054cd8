/*
 * Fills a popup with the title and description of a challenge stage and opens it. On confirmation
 * it starts that mission, closes the screen it came from, hides the ready screen, and opens the
 * challenge-ready screen with the stage description. Word mode uses its own panel with a subtitle
 * instead of the plain message text. ShowChallengeMap is the entry point from the map screen: it
 * also switches between step and race icons and buttons, and picks which map screen to close based
 * on the cohort string. Both callbacks capture the looked-up data, the mode and the id, and return
 * early when no info was found.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupChallengeStart : MsgBox
{
    public Text title;
    public Text msg;

    //word
    public GameObject wordPanel;
    public Text wordSubTitle;
    public Text wordMsg;

    public GameObject raceIcon;
    public GameObject stepIcon;
    public GameObject stepBtn;
    public GameObject raceBtn;

    /// <summary>
    /// When no info exists for the mode and id, the texts are left unchanged but the popup still
    /// opens, and confirming it starts nothing.
    /// </summary>
    public void Show(GameMode mode, int id, int buttonNumber)
    {
        var data = GameLogic.Instance.GetInfo(mode, id);
        if (data != null)
        {
            switch (mode)
            {
                case GameMode.WORD:
                    // Word stages show the word panel and hide the plain message, while other
                    // modes do the reverse.
                    wordPanel.SetActive(true);
                    msg.gameObject.SetActive(false);

                    title.text = data.GetTitle(buttonNumber);
                    wordMsg.text = data.GetDesc();
                    wordSubTitle.text = data.GetSubTitle();

                    break;

                default:
                    wordPanel.SetActive(false);
                    msg.gameObject.SetActive(true);

                    title.text = data.GetTitle(buttonNumber);
                    msg.text = data.GetDesc();
                    break;
            }
        }

        Show();

        // The callback reads data when it runs, not when it is created, so it sees the info looked
        // up on this call.
        SetCallback(() =>
        {
            if (data == null)
                return;

            GameLogic.Instance.StartMission(mode, id);
            UI.Instance.challenge.OnExit();

            UI.Instance.ready.gameObject.SetActive(false);

            switch (mode)
            {
                case GameMode.WORD:
                    UI.Instance.challengeReady.ShowWordInfo(data.GetSubTitle(), data.GetDesc());
                    break;

                default:
                    UI.Instance.challengeReady.Show(data.GetDesc());
                    break;
            }
        });
    }

    public void ShowChallengeMap(GameMode mode, int id, int buttonNumber)
    {
        var data = GameLogic.Instance.GetInfo(mode, id);

        if (data != null)
        {
            switch (mode)
            {
                case GameMode.WORD:
                    wordPanel.SetActive(true);
                    msg.gameObject.SetActive(false);

                    title.text = data.GetTitle(buttonNumber);
                    wordMsg.text = data.GetDesc();
                    wordSubTitle.text = data.GetSubTitle();

                    stepIcon.SetActive(true);
                    stepBtn.SetActive(true);

                    raceIcon.SetActive(false);
                    raceBtn.SetActive(false);

                    break;

                // Speed and race stages show the race icon and button. Every other non-word mode
                // shows the step ones, the same as word mode.
                case GameMode.SPEED:
                case GameMode.RACE:
                    wordPanel.SetActive(false);
                    msg.gameObject.SetActive(true);

                    title.text = data.GetTitle(buttonNumber);
                    msg.text = data.GetDesc();

                    stepIcon.SetActive(false);
                    stepBtn.SetActive(false);

                    raceIcon.SetActive(true);
                    raceBtn.SetActive(true);

                    break;
                default:
                    wordPanel.SetActive(false);
                    msg.gameObject.SetActive(true);

                    title.text = data.GetTitle(buttonNumber);
                    msg.text = data.GetDesc();

                    stepIcon.SetActive(true);
                    stepBtn.SetActive(true);

                    raceIcon.SetActive(false);
                    raceBtn.SetActive(false);

                    break;
            }
        }
        
        Show();

        SetCallback(() =>
        {
            if (data == null)
                return;

            // This cohort resets the player camera before the mission starts.
            if (VoodooSauce.GetPlayerCohort() == "CHANGE_UI_SKIN")
            {
                Player.Instance.SetCameraAsNormal();
            }

            GameLogic.Instance.StartMission(mode, id);

            // This cohort's map screen is challengeMap_Race, so that screen is closed instead of
            // challengeMap.
            if (VoodooSauce.GetPlayerCohort() == "ADD_RACE_IN_CHALLENGE")
            {
                UI.Instance.challengeMap_Race.OnExit();
            }
            else
            {
                UI.Instance.challengeMap.OnExit();
            }
            

            UI.Instance.ready.gameObject.SetActive(false);

            switch (mode)
            {
                case GameMode.WORD:
                    UI.Instance.challengeReady.ShowWordInfo(data.GetSubTitle(), data.GetDesc());
                    break;

                default:
                    UI.Instance.challengeReady.Show(data.GetDesc());
                    break;
            }
        });

    }

}
