/*
 * Writes the coin amount into the popup text when that text exists, stores the callback in the
 * inherited onYes field, and opens the popup through the inherited Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupBuyCoin : MsgBox
{
    public Text textCoin;

    public void Show(int coin, System.Action callback)
    {
        if (textCoin != null)
        {
            textCoin.text = string.Format("{0}", coin);
        }

        onYes = callback;

        Show();
    }
}
