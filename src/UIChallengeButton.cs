/*
 * One stage button of a challenge list or map. Init looks up the stage's clear state for its mode
 * and styles the button, and OnSelect opens the matching start popup. In map mode Start skips
 * Init, so Init must be called separately there.
 */
using DG.Tweening;
using dsc;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0219
public class UIChallengeButton : MonoBehaviour
{
    public Text textNumber;
    public Image imageBg;
    public Color clearedColor;
    public int stageNumber;
    public int buttonNumber;
    bool isCleared;

    public GameMode mode;
    public GameObject imgCleared; //챌린지 Map 모드에서 Cleared 표시

    public void Start()
    {
        if (GameInfo.Instance.UseChallengeMap) // Map형태의 챌린지에서는 별도 분기.
            return;

        Init();
    }

    public void Init()
    {
        // The shown number and the stage number are the same here, and OnSelect passes both on to
        // the popups.
        buttonNumber = stageNumber;

        ChallengeInfo info = GameLogic.Instance.GetInfo(mode, stageNumber);
        isCleared = info.IsCleared();

        if (GameInfo.Instance.UseChallengeMap)
        {
            textNumber.gameObject.SetActive(false);

            // Map buttons show no number. A cleared stage shows imgCleared and fades the
            // background to transparent over 0.1 s.
            if (isCleared && imgCleared != null)
            {
                imgCleared.SetActive(true);
                imageBg.CrossFadeAlpha(0, 0.1f, false);
            }
        }
        else
        {
            textNumber.text = string.Format("{0}", buttonNumber);

            if (isCleared)
            {
                imageBg.color = clearedColor;
            }
        }
    }

    public void OnSelect()
    {
        SoundFx.Instance.PlayClick();

        // A button of the open challenge list opens the list's popup, whose yes also closes the list.
        if (UI.Instance.challenge.gameObject.activeSelf)
            UI.Instance.challengeStartPopup.Show(mode, stageNumber, buttonNumber);
        else
            UI.Instance.challengeMapStartPopup.ShowChallengeMap(mode, stageNumber, buttonNumber);
    }
}
