using UnityEngine;

/// <summary>
/// Challenge map: one button per stage in play order; GameInfo.LastChallengeStage is the current one.
/// </summary>
public class UIChallengeMap : MonoBehaviour
{
    public UIChallengeButton[] buttons;

    /// <summary>
    /// True once the current stage was loaded as a race, whose AIs and maps the map hides while open.
    /// </summary>
    public bool bLoadedRaceMap = false;

    public void Show()
    {
        gameObject.SetActive(true);

        // The buttons skip Init in their own Start in map mode.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Init();
        }

        RaceManager.Instance.HideCreatedRes();
    }

    // LastChallengeStage is 1-based and clamped to the button count.
    public UIChallengeButton GetCurrentStageButton()
    {
        return buttons[GameInfo.Instance.LastChallengeStage - 1];
    }

    /// <summary>
    /// Plays the current stage: loads it, then shows its ready panel.
    /// </summary>
    public void OnPlay()
    {
        GameLogic.Instance.LoadCurrentMission();
        bLoadedRaceMap = GameLogic.gameMode == GameMode.RACE;
        OnExit();
        GameLogic.Instance.StartCurrentMission();
    }

    public void OnExit()
    {
        RaceManager.Instance.ShowCreatedRes();
        UI.Instance.ready.UpdateChallengeButton();
        gameObject.SetActive(false);

        SoundFx.Instance.PlayClick();
    }
}
