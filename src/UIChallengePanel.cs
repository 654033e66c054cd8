using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One page of the challenge list: the mode's cleared and total counts and its stage buttons.
/// </summary>
public class UIChallengePanel : MonoBehaviour
{
    public GameMode mode;
    public Text textCount;
    public UIChallengeButton[] buttons;

    public void Show()
    {
        textCount.text = string.Format("{0}/{1}", GameLogic.Instance.GetClearCount(mode), GameLogic.Instance.GetTableCount(mode));

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Init();
        }
    }
}
