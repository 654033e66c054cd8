/*
 * Fills a row of hidden-skin slots by day. Slot i shows the skin at index i of SkinManager's
 * hidden list, and day numbering starts at 1. Days before the current one show their icon fully
 * opaque, the current day's icon fades in with a spark effect, and later days are left as they
 * are. Past and current days also get their day label recoloured.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using com.ootii.Messages;

public class UIPopupDailyHiddenSkin : MsgBox
{
    public Image[] skin;
    public Text[] day;

    public void Show(int currentDay)
    {
        Color textColor;
        // The highlight colour for the day labels of past and current days, parsed from the hex
        // string.
        ColorUtility.TryParseHtmlString("#FB1BA7FF", out textColor);

        for (int i = 0; i < skin.Length; i++)
        {
            // The hidden list needs at least as many entries as there are slots. A slot whose skin
            // info is missing is skipped and keeps its previous look.
            var id = SkinManager.Instance.GetHiddenList()[i];
            dcUtil.Log(id);
            var data = SkinManager.Instance.GetSkinInfo(id);

            if (data == null)
                continue;

            // For example, with currentDay 3, slots 0 and 1 are shown as already collected and
            // slot 2 gets the animation.
            if (i + 1 == currentDay)
            {
                var icon = skin[i].transform.Find("Image");
                if (icon != null)
                {
                    var col = icon.GetComponent<Image>().color;
                    col.a = 0f;
                    icon.GetComponent<Image>().color = col;
                    icon.GetComponent<Image>().sprite = data.icon;

                    // The icon starts transparent. A spark appears under it after 0.5 seconds and
                    // is destroyed after 1 second, and the fade to full opacity runs over the half
                    // second after the spark appears.
                    var seq = DOTween.Sequence();
                    seq.AppendInterval(0.5f);
                    seq.AppendCallback(() =>
                    {
                        GameObject fx = Instantiate(Player.Instance.fxSpark, icon.transform);
                        Destroy(fx, 1f);
                    });
                    seq.Append(icon.GetComponent<Image>().DOFade(1f, 0.5f));
                }

                day[i].color = textColor;
            }
            else if (i < currentDay)
            {
                var icon = skin[i].transform.Find("Image");
                if (icon != null)
                {
                    icon.GetComponent<Image>().sprite = data.icon;
                    var col = icon.GetComponent<Image>().color;
                    col.a = 1f;
                    icon.GetComponent<Image>().color = col;
                }

                day[i].color = textColor;
            }
        }

        Show();
    }
}
