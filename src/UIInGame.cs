/*
 * Drives the in-game HUD. Show turns on the panel for the current game mode and points textPoint
 * at that mode's score text, and UpdatePoint and ShowPointAnimation then write to and pulse
 * whichever text was chosen. The other methods spawn short-lived feedback prefabs such as praise
 * words, new best, lap and track banners, and most of these destroy themselves after two seconds.
 * Some of them run only for certain player cohort strings, and some run only once, using flags
 * held on this instance. The reskinned race panel is driven by UpdateRankNew,
 * InitRaceNewAIProgress and UpdateRaceNewAIProgress, which read from Player and RaceManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using com.ootii.Messages;

public class UIInGame : MonoBehaviour
{
    public Canvas canvas;
    /// <summary>
    /// UpdatePoint and ShowPointAnimation act on this text. Awake sets it to the minimap's text,
    /// and Show may replace it with a text that belongs to the current mode.
    /// </summary>
    public Text textPoint;
    public Image imageRing;

    public GameObject fxGreat;
    public GameObject fxAwesome;
    public GameObject fxNewBest;
    public GameObject fxNewBestRainbow;
    public GameObject fxNewBestRainbowText;
    /// <summary>
    /// Holds the rainbow effect made by ShowNewBestRainbow. While it exists no second one is
    /// created, and ShowNewBest schedules its removal.
    /// </summary>
    GameObject objRainbow;

    public GameObject fxMiss;
    public FxGainStar fxPerfect;
    public AniDownToUp fxGood;
    public GameObject fxLap;

    /// <summary>
    /// Set by the first ShowNewBest and never cleared in this class, so the new-best effects,
    /// including the rainbow, stop after the first new best.
    /// </summary>
    bool bShowNewBest;

    public GameObject fxAboveAverage;
    public GameObject fxAbovePrevious;

    /// <summary>
    /// One-shot flags. Each is set by the first successful call of its Show method and is not
    /// cleared in this class.
    /// </summary>
    bool bShowAboveAverage;
    bool bShowAbovePrevious;

	public Text textReviveTimer;
    public Text challengePoint;
    public Text challengeTargetPoint;
    public Text challengeSec;
    public Image challengeTimer;

    public GameObject panelSpeedMode;
    public Text speedPoint;
    public Text speedTargetPoint;
    public Text speedSec;
    public Image speedTimer;

    public GameObject panelRaceMode;
    public Text racePoint;
    public Text raceTh;
    public Text raceTargetRank;
    public Image raceCurrentPos;
    public Image raceCurrentPosFrom;
    public Image raceCurrentPosTo;

    public GameObject panelRaceModeNew;
    public Image[] raceNumbers;
    public Image raceCurrentPosNew;
    public Image raceCurrentPosFromNew;
    public Image raceCurrentPosToNew;
    public Image[] raceNewAIProgress;

    public GameObject panelWordMode;
    public Text wordText;

    public GameObject panelStageMode;
    public Text textStageModePoint;
    public Text textStageModeBest;
    public Image stageModeProgress;
    public Text textStageModeFrom;
    public Text textStageModeTo;

    public GameObject panelTapToStart;

    public MiniMap minimap;
    public MiniMap minimap_test;

    /// <summary>
    /// Runs before Show. ENDLESS, WORD and the reskinned race branch never rebind textPoint, so in
    /// those modes the score goes to the minimap's point text set here.
    /// </summary>
    void Awake()
    {
        // minimap ends up referring to minimap_test, and that object's point text becomes the
        // default score text.
        minimap = minimap_test;
        textPoint = minimap.textPoint;
    }

    /// <summary>
    /// Only activates objects. Nothing here turns off a panel or text that was left on by a
    /// previous mode.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);

        switch (GameLogic.gameMode)
        {
            case GameMode.ENDLESS:
                textPoint.gameObject.SetActive(true);
                break;

            case GameMode.CLASSIC:
                challengePoint.gameObject.SetActive(true);
                challengeTargetPoint.gameObject.SetActive(true);
                challengeTargetPoint.text = string.Format("/{0}", ClassicManager.Instance.curInfo.value);
                // The seconds label and the timer fill appear only for stages with a positive
                // time. A time of 0 leaves them in whatever state they already had.
                if (ClassicManager.Instance.curInfo.time > 0)
                {
                    challengeSec.gameObject.SetActive(true);
                    challengeSec.text = string.Format("{0}", ClassicManager.Instance.curInfo.time);
                    challengeTimer.gameObject.SetActive(true);
                }
                textPoint = challengePoint;
                break;

            case GameMode.SPEED:
                panelSpeedMode.SetActive(true);
                speedTargetPoint.text = string.Format("/{0}", SpeedManager.Instance.curInfo.value);
                // Only the seconds label depends on the stage time here, because the whole speed
                // panel is already active.
                if (SpeedManager.Instance.curInfo.time > 0)
                {
                    speedSec.text = string.Format("{0}", SpeedManager.Instance.curInfo.time);
                }
                textPoint = speedPoint;
                break;

            case GameMode.RACE:
                // In this cohort the reskinned race panel is used. textPoint stays on the minimap
                // text, and the target-rank label is not filled; rank and AI markers come from the
                // *New methods below.
                if (VoodooSauce.GetPlayerCohort() == "CHANGE_UI_SKIN")
                {
                    panelRaceModeNew.SetActive(true);
                }
                else
                {
                    panelRaceMode.SetActive(true);
                    raceTargetRank.text = RaceManager.Instance.curInfo.GetTargetRankString();
                    textPoint = racePoint;
                }
                break;

            case GameMode.WORD:
                panelWordMode.SetActive(true);
                wordText.text = WordManager.Instance.curInfo.GetSubTitle();
                break;

            case GameMode.STAGEMODE:
                panelStageMode.SetActive(true);
                textPoint = textStageModePoint;
                // The current score is written immediately, so the label is correct before the
                // first UpdatePoint.
                textPoint.text = GameInfo.Instance.Score.ToString();
                textStageModeBest.text = string.Format("Best : {0}", GameInfo.Instance.BestScore);
                // The progress bar starts empty. The From and To labels show the current stage id
                // and the next one, for example 4 and 5.
                stageModeProgress.fillAmount = 0f;
                textStageModeFrom.text = StageModeManager.Instance.curStageId.ToString();
                textStageModeTo.text = (StageModeManager.Instance.curStageId + 1).ToString();
                // After the last game was cleared, a tap-to-start panel is shown and the player's
                // tail is hidden.
                if (StageModeManager.bClearLastGame)
                {
                    panelTapToStart.SetActive(true);
                    Player.Instance.tail.SetActive(false);
                }
                break;
        }
    }

    public void UpdatePoint(int point)
    {
        if (GameLogic.gameMode == GameMode.SPEED)
        {
            // Speed mode displays one more than the given point. For example, a point of 4 shows
            // "5", while every other mode shows "4".
            textPoint.text = string.Format("{0}", point+1);
        }
        else
        {
            textPoint.text = string.Format("{0}", point);
        }
    }

    public void ShowPointAnimation()
    {
        // A 0.2-second pulse: the text scales up to 1.5 over 0.1 seconds, then back to 1 over 0.1
        // seconds.
        var seq = DOTween.Sequence();
        seq.Append(textPoint.rectTransform.DOScale(1.5f, 0.1f));
        seq.Append(textPoint.rectTransform.DOScale(1f, 0.1f));
    }

    public void ShowGreat()
    {
        // The spawned effect destroys itself after 2 seconds.
        Destroy(Instantiate(fxGreat), 2f);
    }

    public void ShowAwesome()
    {
        Destroy(Instantiate(fxAwesome), 2f);
    }

    public void ShowNewBest()
    {
        if (bShowNewBest)
            return;

        bShowNewBest = true;

        // The HIGH_SCORE cohort gets the rainbow text variant, and the rainbow object from
        // ShowNewBestRainbow is removed 0.8 seconds later. Other cohorts get the plain new-best
        // effect.
        if (VoodooSauce.GetPlayerCohort() == "HIGH_SCORE")
        {
            var go = Instantiate(fxNewBestRainbowText);
            var child = go.transform.GetChild(0);
            if (child != null)
            {
                // Moves the first child 100 units down from its prefab position. The other banner
                // effects in this class use the same offset.
                child.transform.localPosition += new Vector3(0f, -100f, 0f);
            }
            Destroy(go, 2f);

            if (objRainbow != null)
            {
                Destroy(objRainbow, 0.8f);
            }
        }
        else
        {
            GameObject go = Instantiate(fxNewBest);
            var child = go.transform.GetChild(0);
            if (child != null)
            {
                child.transform.localPosition += new Vector3(0f, -100f, 0f);
            }
            Destroy(go, 2f);
        }
    }

    /// <summary>
    /// Creates the rainbow only for the HIGH_SCORE cohort, only before any new best has been shown,
    /// and only if none exists yet. It gets no destroy timer here, so it stays until ShowNewBest
    /// removes it.
    /// </summary>
    public void ShowNewBestRainbow()
    {
        if (bShowNewBest)
            return;

        if (objRainbow != null)
            return;

        if (VoodooSauce.GetPlayerCohort() == "HIGH_SCORE")
        {
            objRainbow = Instantiate(fxNewBestRainbow);
            var child = objRainbow.transform.GetChild(0);
            if (child != null)
            {
                child.transform.localPosition += new Vector3(0f, -100f, 0f);
            }
        }
    }

    public void ShowAboveAverage()
    {
        // The above-average banner, like the above-previous one, appears only for this cohort and
        // only once per instance.
        if (VoodooSauce.GetPlayerCohort() != "ABOVE_AVERAGE_ABOVE_PREVIOUS")
            return;

		if (bShowAboveAverage)
			return;

		bShowAboveAverage = true;

		GameObject go = Instantiate(fxAboveAverage);
        var child = go.transform.GetChild(0);
        if (child != null)
        {
            child.transform.localPosition += new Vector3(0f, -100f, 0f);
        }
        Destroy(go, 2f);
	}

    public void ShowAbovePrevious()
    {
        if (VoodooSauce.GetPlayerCohort() != "ABOVE_AVERAGE_ABOVE_PREVIOUS")
            return;

        if (bShowAbovePrevious)
            return;

        bShowAbovePrevious = true;

		GameObject go = Instantiate(fxAbovePrevious);
        var child = go.transform.GetChild(0);
        if (child != null)
        {
            child.transform.localPosition += new Vector3(0f, -100f, 0f);
        }
        Destroy(go, 2f);
	}

    public void ShowMiss()
    {
        Instantiate(fxMiss);
    }

    /// <summary>
    /// Reuses the Great prefab and replaces its text with the track number, for example track 3
    /// shows "ROAD 3". It also plays the new-road sound.
    /// </summary>
    public void ShowTrack()
    {
        GameObject go = Instantiate(fxGreat);
        var text = go.transform.GetChild(0).GetComponent<Text>();
        text.text = string.Format("ROAD {0}", Player.Instance.Track);
        if (text != null)
        {
            text.transform.localPosition += new Vector3(0f, -100f, 0f);
        }
        Destroy(go, 2f);
        dcUtil.PlaySound(SoundFx.Instance.newRoad);
    }

    public void ShowLap(bool isFinal)
    {
        GameObject go = Instantiate(fxLap);
        var text = go.transform.GetChild(0).GetComponent<Text>();
        // Non-final laps are labelled with Player's Track value, so a Track of 2 shows "2 LAP".
        if (!isFinal)
        {
            text.text = string.Format("{0} LAP", Player.Instance.Track);
        }
        else
        {
            text.text = "FINAL LAP";
        }
        Destroy(go, 2f);
    }
    public void ShowPerfect(int combo, Vector3 pos)
    {
        var texts = new string[] {
            "GOOD", "GREAT", "AWESOME", "MARVELOUS", "TERRIFIC", "WONDERFUL", "INCREDIBLE", "AMAZING"
        };

        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to 7
        // and each of the eight words is equally likely.
        string txt = texts[UnityEngine.Random.Range(0, texts.Length)];

        AniDownToUp fx = Instantiate(fxGood);
        if (fx)
        {
            var text = fx.transform.GetChild(0).GetComponent<Text>();
            text.text = txt;
        }
    }

    public void ShowPerfectSmall(Vector3 pos)
    {
        var texts = new string[] {
            "GOOD", "GREAT", "AWESOME", "MARVELOUS", "TERRIFIC", "WONDERFUL", "INCREDIBLE", "AMAZING"
        };

        string txt = texts[UnityEngine.Random.Range(0, texts.Length)];

        // Uses the player's gain-point prefab with its text at half scale, and passes the word and
        // position on to FxGainStar.ShowPerfectSmall.
        FxGainStar fx = Instantiate(Player.Instance.fxGainPoint);
        if (fx)
        {
            var text = fx.transform.GetChild(0).GetComponent<Text>();
            text.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            fx.ShowPerfectSmall(txt, pos, null);
        }
    }

    public void ShowChallengeGreat(Vector3 worldPos)
    {
        var txt = "GREAT";

        AniDownToUp fx = Instantiate(fxGood);
        if (fx)
        {
            var text = fx.transform.GetChild(0).GetComponent<Text>();
            text.text = txt;

            // The world position is converted to screen pixels, and the effect is placed 50 pixels
            // above that point.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
            fx.transform.position = screenPos + new Vector3(0f, 50f, 0f);
        }

    }

    public void ShowReviveTimer(int time)
    {
        textReviveTimer.gameObject.SetActive(true);
        textReviveTimer.text = time.ToString();
    }

    public void HideReviveTimer()
    {
        textReviveTimer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Player.Rank is 1-based and maps to index Rank - 1, so rank 1 shows the first image. Rank
    /// must lie between 1 and raceNumbers.Length.
    /// </summary>
    public void UpdateRankNew()
    {
        if (raceNumbers.Length == 0)
            return;

        for (int i = 0; i < raceNumbers.Length; i++)
        {
            raceNumbers[i].gameObject.SetActive(false);
        }

        raceNumbers[Player.Instance.Rank - 1].gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the first count markers and hides the rest. A count at or above the array length shows
    /// all of them, and a count of 0 or less hides all of them.
    /// </summary>
    public void InitRaceNewAIProgress(int count)
    {
        if (raceNewAIProgress.Length < 1)
            return;

        for (int i = 0; i < raceNewAIProgress.Length; i++)
        {
            if (i < count)
            {
                raceNewAIProgress[i].gameObject.SetActive(true);
            }
            else
            {
                raceNewAIProgress[i].gameObject.SetActive(false);
            }
        }
    }

    public void UpdateRaceNewAIProgress()
    {
        if (raceNewAIProgress.Length < 1)
            return;

        // Each AI in aiList uses the marker at the same index, so aiList.Count must not exceed the
        // number of markers.
        for (int i = 0; i < RaceManager.Instance.aiList.Count; i++)
        {
            // Progress is divided by the stage list length and clamped to the range 0 to 1.
            float percent = RaceManager.Instance.aiList[i].GetCurrentRaceProgress() / RaceManager.Instance.GetStageListLength();
            if (percent < 0)
                percent = 0f;
            if (percent > 1)
                percent = 1f;

            // Only x is scaled by the fraction. For example, with From at x = -200, To at x = 200
            // and percent 0.25, the marker sits at x = -100, while y and z equal To's values.
            Vector3 pos = raceCurrentPosToNew.rectTransform.localPosition - raceCurrentPosFromNew.rectTransform.localPosition;
            pos.x = pos.x * percent;
            raceNewAIProgress[i].rectTransform.localPosition = raceCurrentPosFromNew.rectTransform.localPosition + pos;

            // Better ranks draw on top. With 3 AIs, rank 1 gets sorting order 103 and rank 4 gets
            // 100.
            raceNewAIProgress[i].GetComponent<Canvas>().sortingOrder = 100 + (RaceManager.Instance.aiList.Count + 1) - RaceManager.Instance.aiList[i].Rank;
        }

        // The player's marker uses sorting order 110, which stays above every AI marker while
        // there are fewer than 10 AIs.
        raceCurrentPosNew.GetComponent<Canvas>().sortingOrder = 100+10;
    }
}
