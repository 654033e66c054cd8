/*
 * Shows the player's ReviveLife value from GameInfo in the popup, stores the callback as onYes,
 * and opens the popup through the inherited Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupBuyHeart : MsgBox
{
    public Text heart;

    public void Show(System.Action callback)
    {
        if (heart != null)
        {
            heart.text = string.Format("{0}", GameInfo.Instance.ReviveLife);
        }

        onYes = callback;

        Show();
    }
}
