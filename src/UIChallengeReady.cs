using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown after a challenge is loaded; its tap starts the run through the mode's manager.
/// </summary>
public class UIChallengeReady : MonoBehaviour
{
    public Text textDesc;

    //word
    public GameObject wordPanel;
    public Text textWordSubTitle;
    public Text textWordDesc;

    public void Show(string desc)
    {
        gameObject.SetActive(true);
        wordPanel.SetActive(false);
        textDesc.gameObject.SetActive(true);
        textDesc.text = desc;
    }

    public void ShowWordInfo(string subTitle, string desc)
    {
        gameObject.SetActive(true);
        wordPanel.SetActive(true);
        textDesc.gameObject.SetActive(false);
        textWordSubTitle.text = subTitle;
        textWordDesc.text = desc;
    }

    /// <summary>
    /// Puts the HUD's AI markers at their start positions before the race begins.
    /// </summary>
    public void UpdateRaceNewAIProgress()
    {
        UI.Instance.ingame.UpdateRaceNewAIProgress();
    }

    public void OnStart()
    {
        GameLogic.Instance.OnStart();
    }
}
