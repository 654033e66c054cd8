/*
 * Pages horizontally through a row of challenge panels, each tagged with a game mode and 640 units
 * wide, so panel i is in view when panelLists sits at x = -640 * i. The static curChallengeIndex
 * survives between openings and drives the position, the arrow buttons and which mode's manager
 * records its stage as shown. Show slides the screen in and, once done, re-enables scrolling,
 * reopens a pending start popup and activates every panel. OnExit leaves only the current panel
 * active and slides the screen out.
 */
using DG.Tweening;
using dsc;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

#pragma warning disable 0414, 0219

public class UIChallenge : MonoBehaviour
{
    public ScrollRect scrollRect;
    public GameObject content = null;

    public RectTransform panelLists;
    public Button btnRight;
    public Button btnLeft;
    public Image moreChallenge;

    public UIChallengePanel[] challengeList;

    /// <summary>
    /// Static, so the last viewed panel is kept when the screen is shown again.
    /// </summary>
    public static int curChallengeIndex = 0;
    /// <summary>
    /// When positive at the end of the slide-in, the start popup opens for this stage and it is
    /// reset to 0, so the popup opens only once.
    /// </summary>
    public static int prevStageId = 0;

    void Awake()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Scrolling stays off until the slide-in callback turns it back on.
        scrollRect.enabled = false;

        for (int i = 0; i < challengeList.Length; i++)
        {
            challengeList[i].Show();
        }

        UpdateLRBtn();
        // InitChallengePanel leaves only the current panel active, so only that one is visible
        // during the slide-in; the callback activates the rest.
        InitChallengePanel();
        SetShowedNewStage();

        RectTransform panel = GetComponent<RectTransform>();
        if (panel)
        {
            Transform pChild = panel.GetChild(0);
            // Child 0 starts one screen width to the left and moves to 0 over 0.2 s.
            pChild.localPosition = new Vector3(-640, 0, 0);
            Sequence s = DOTween.Sequence();
            s.Append(pChild.DOLocalMoveX(0f, 0.2f));
            s.AppendCallback(() =>
            {
                scrollRect.enabled = true;

                if (prevStageId > 0)
                {
                    UI.Instance.challengeStartPopup.Show(challengeList[curChallengeIndex].mode, prevStageId, prevStageId);
                    prevStageId = 0;
                }

                ActiveAllChallengePanel();
            });
        }
    }

    public void Show(GameMode mode)
    {
        Show();

        // Show's slide-in is still running when it returns, so all panels are activated here at
        // once instead of waiting for its callback.
        ActiveAllChallengePanel();

        for (int i = 0; i < challengeList.Length; i++)
        {
            // If no panel has this mode, the index and position left by Show stay as they are.
            if (challengeList[i].mode == mode)
            {
                curChallengeIndex = i;
                Vector3 pos = panelLists.transform.localPosition;
                panelLists.transform.localPosition = new Vector3(-640 * i, pos.y, pos.z);

                UpdateLRBtn();
                SetShowedNewStage();
                break;
            }
        }
    }

    public void OnExit()
    {
        prevStageId = 0;

        UpdateChallengePanel();
        UI.Instance.ready.UpdateChallengeButton();

        RectTransform panel = GetComponent<RectTransform>();
        if (panel)
        {
            Transform child = panel.GetChild(0);
            Sequence s = DOTween.Sequence();
            s.Append(child.DOLocalMoveX(-640f, 0.2f, true));
            s.AppendCallback(() =>
            {
                child.localPosition = new Vector3(0, 0, 0);
                gameObject.SetActive(false);
            });
        }

        SoundFx.Instance.PlayClick();
    }

    public void OnRight()
    {
        curChallengeIndex++;

        ActiveAllChallengePanel();

        // Blendable relative moves add together, so each tap during a running slide still ends 640
        // units further. UpdateLRBtn disables the button at the last panel, which keeps the index
        // in range.
        panelLists.DOBlendableLocalMoveBy(Vector3.right * -640f, 0.5f).onComplete = delegate
        {
        };
        UpdateLRBtn();
        SetShowedNewStage();
        SoundFx.Instance.PlayClick();
    }

    public void OnLeft()
    {
        curChallengeIndex--;

        ActiveAllChallengePanel();

        panelLists.DOBlendableLocalMoveBy(Vector3.right * 640f, 0.5f).onComplete = delegate
        {
        };
        UpdateLRBtn();
        SetShowedNewStage();
        SoundFx.Instance.PlayClick();
    }

    void UpdateLRBtn()
    {
        // With 4 panels, index 3 disables the right arrow and fades out the more-challenges hint,
        // and index 0 disables the left arrow.
        if (curChallengeIndex >= challengeList.Length - 1)
        {
            btnRight.interactable = false;
            moreChallenge.DOFade(0f, 0.2f);

        }
        else
        {
            btnRight.interactable = true;
            moreChallenge.DOFade(1f, 0.2f);
        }

        if (curChallengeIndex <= 0)
        {
            btnLeft.interactable = false;
        }
        else
        {
            btnLeft.interactable = true;
        }
    }

    void InitChallengePanel()
    {
        panelLists.localPosition = Vector3.right * -640 * curChallengeIndex;
        UpdateChallengePanel();
    }

    void UpdateChallengePanel()
    {
        for (int i = 0; i < challengeList.Length; i++)
        {
            if (i == curChallengeIndex)
            {
                challengeList[i].gameObject.SetActive(true);
            }
            else
            {
                challengeList[i].gameObject.SetActive(false);
            }
        }
    }

    void ActiveAllChallengePanel()
    {
        for (int i = 0; i < challengeList.Length; i++)
        {
            challengeList[i].gameObject.SetActive(true);
        }
    }

    void SetShowedNewStage()
    {
        dcUtil.Log( "challengeList.Length = " + challengeList.Length );
        dcUtil.Log( "curChallengeIndex = " + curChallengeIndex );

        // Guards against an index past the end before the lookup.
        if (challengeList.Length <= curChallengeIndex)
            return;

        UIChallengePanel panel = this.challengeList[curChallengeIndex];

        if (panel == null)
            return;

        // Modes other than these four record nothing.
        switch (panel.mode)
        {
            case GameMode.CLASSIC:
                ClassicManager.Instance.SetShowedStage();
                break;
            case GameMode.SPEED:
                SpeedManager.Instance.SetShowedStage();
                break;
            case GameMode.WORD:
                WordManager.Instance.SetShowedStage();
                break;
            case GameMode.TWOTRACK:
                TwoTrackManager.Instance.SetShowedStage();
                break;
        }
    }
}
