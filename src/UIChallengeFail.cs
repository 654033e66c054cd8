/*
 * Builds the failure screen in three forms: plain, race and stage mode. Each form activates the
 * object, fills its texts, shifts the panel up by 1136 and tweens it down to -10 and then up to 0
 * for a small bounce. The final callback starts the revive countdown only when
 * isAvailableRewardAds was set true. Revive is offered only while no continue has been used and a
 * rewarded video is available, and ShowReviveLife then picks between reviving with a stored life
 * or buying one.
 */
using DG.Tweening;
using dsc;
using UnityEngine;
using UnityEngine.UI;


#pragma warning disable 0219
public class UIChallengeFail : MonoBehaviour
{
    /// <summary>
    /// Set by each Show method and read later in the tween callback to decide whether the revive
    /// timer starts.
    /// </summary>
    private bool isAvailableRewardAds = true;
    public Image panel;
    public ActionRadial reviveTimer;
    public Button btnRevive;
    public Text textFail;
    public Text textPlusSec;
    public Text textRaceRank;
    public Text textRaceRankTh;
    public Text textRaceSubject;
    public GameObject panelRevive;
    public Text textCurrentReviveLife;
    public GameObject buyReviveLife;
    public GameObject reviveByLife;
    public GameObject panelStageMode;
    public Text textStageModeLevel;
    public Text textStageModeScore;
    public Text textStageModeBest;
    public Text textStar;
    public Image starPrefab;
    public Image imageStar;
    /// <summary>
    /// Display counter for the star animation, seeded from GameInfo.Star in ShowStageMode.
    /// </summary>
    int star;
    int gainedStarCount;
    public Text textCoin;
    public GameObject reviveCoin;

    public void Show()
    {
        gameObject.SetActive(true);

        if (Player.Instance.UsedContinue || !VoodooSauce.IsRewardedVideoAvailable())
        {
            this.isAvailableRewardAds = false;
            panelRevive.SetActive(false);
        }
        else
        {
            this.isAvailableRewardAds = true;
            ShowReviveLife();
        }

        // Translate is relative, so the panel lands 1136 above its current place and the tweens
        // bring it back to 0.
        panel.transform.Translate(0f, 1136f, 0f, Space.Self);

        Sequence s = DOTween.Sequence();
        s.Append(panel.transform.DOLocalMoveY(-10f, 0.5f));
        s.Append(panel.transform.DOLocalMoveY(0f, 0.1f));
        s.AppendCallback(() =>
        {
            if (isAvailableRewardAds)
            {
                // When the countdown finishes, the revive button stops accepting taps.
                reviveTimer.Begin(() =>
                {
                    btnRevive.interactable = false;
                });
            }
        });
    }

    public void ShowRace()
    {
        gameObject.SetActive(true);

        // The race panel never shows revive, so the timer step below starts no countdown.
        this.isAvailableRewardAds = false;
        panelRevive.gameObject.SetActive(false);
        textRaceRank.gameObject.SetActive(true);
        textRaceRankTh.gameObject.SetActive(true);
        textRaceSubject.gameObject.SetActive(true);

        // The rank number and its ordinal suffix from curInfo.GetThString are shown as separate
        // texts.
        textRaceRank.text = string.Format("{0}", Player.Instance.Rank);
        textRaceRankTh.text = RaceManager.Instance.curInfo.GetThString(Player.Instance.Rank);
        textRaceSubject.text = RaceManager.Instance.curInfo.GetDesc() + "!";

        textFail.color = Color.black;

        panel.transform.Translate(0f, 1136f, 0f, Space.Self);

        Sequence s = DOTween.Sequence();
        s.Append(panel.transform.DOLocalMoveY(-10f, 0.5f));
        s.Append(panel.transform.DOLocalMoveY(0f, 0.1f));
        s.AppendCallback(() =>
        {
            if (isAvailableRewardAds)
            {
                reviveTimer.Begin(() =>
                {
                    btnRevive.interactable = false;
                });
            }
        });
    }

    public void ShowReviveLife()
    {
        // With 2 lives, for example, the revive-by-life option shows 2; with 0, the buy option
        // shows instead.
        if (GameInfo.Instance.ReviveLife > 0)
        {
            buyReviveLife.SetActive(false);
            reviveByLife.SetActive(true);

            textCurrentReviveLife.text = string.Format("{0}", GameInfo.Instance.ReviveLife);
        }
        else
        {
            buyReviveLife.SetActive(true);
            reviveByLife.SetActive(false);
        }
    }

    public void ShowStageMode()
    {
        gameObject.SetActive(true);
        panelStageMode.gameObject.SetActive(true);

        textFail.gameObject.SetActive(false);

        textStageModeLevel.text = string.Format("Level {0}", StageModeManager.Instance.LastStageId);
        textStageModeScore.text = string.Format("{0}", GameInfo.Instance.Score);
        textStageModeBest.text = string.Format("BEST : {0}", GameInfo.Instance.BestScore);
        textStar.text = GameInfo.Instance.Star.ToString();
        star = GameInfo.Instance.Star;

        if (Player.Instance.UsedContinue || !VoodooSauce.IsRewardedVideoAvailable())
        {
            this.isAvailableRewardAds = false;
            panelRevive.SetActive(false);
        }
        else
        {
            this.isAvailableRewardAds = true;
            ShowReviveLife();
        }

        panel.transform.Translate(0f, 1136f, 0f, Space.Self);

        Sequence s = DOTween.Sequence();
        s.Append(panel.transform.DOLocalMoveY(-10f, 0.5f));
        s.Append(panel.transform.DOLocalMoveY(0f, 0.1f));
        s.AppendCallback(() =>
        {
            // Runs before the timer starts, so the star flies while the countdown runs.
            ShowIncreaseStar();

            if (isAvailableRewardAds)
            {
                reviveTimer.Begin(() =>
                {
                    btnRevive.interactable = false;
                });
            }
        });
    }

    public void ShowIncreaseStar()
    {
        // No star is awarded on screen after a continue.
        if (Player.Instance.UsedContinue)
            return;

        // One star. The i * 0.2 s delay spaces the stars apart if the count is raised.
        int count = 1;

        for (int i = 0; i < count; ++i)
        {
            Sequence ss = DOTween.Sequence();
            ss.AppendInterval(i * 0.2f);
            ss.AppendCallback(() =>
            {
                // Each star spawns at the level text, pops to 1.2 scale in 0.15 s, shrinks back to
                // 1 in 0.05 s, then flies to imageStar in 0.5 s.
                Image movingStar = Instantiate(starPrefab, panel.transform);
                movingStar.transform.SetPositionAndRotation(textStageModeLevel.transform.position, Quaternion.identity);

                Sequence s = DOTween.Sequence();
                s.Append(movingStar.transform.DOScale(1.2f, 0.15f));
                s.Append(movingStar.transform.DOScale(1f, 0.05f));
                s.Append(movingStar.transform.DOMove(imageStar.transform.position, 0.5f));
                s.AppendCallback(() =>
                {
                    // Only the local counter and its text rise; GameInfo.Star is not changed here.
                    star++;
                    textStar.text = string.Format("{0}", star);
                    movingStar.DOFade(0f, 0.1f);
                });

                return;
            });
        }
    }


    public void UpdateCoin()
    {
        textCoin.text = string.Format("{0}", GameInfo.Instance.Coin);
    }
}
