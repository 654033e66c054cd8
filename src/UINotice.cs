/*
 * Shows a banner with an image and a message. It waits for the given delay, slides the panel in
 * from y = 100 to 0 over 0.3 seconds, holds it for 1.5 seconds, slides it back, and then
 * deactivates itself. A click while the banner is shown runs the callback passed to the latest
 * Show.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UINotice : MonoBehaviour
{
    public RectTransform panel;
    public Image imgSkin;
    public Text text;

    System.Action callback;
    Sequence seq;

    public void Show(Sprite img, string msg, float delay, System.Action cb)
    {
        gameObject.SetActive(true);

        this.imgSkin.sprite = img;
        this.text.text = msg;
        // Replaces any earlier callback, so a click only ever reaches the latest notice.
        callback = cb;

        // Resets the panel to its hidden position, so each banner slides in from the same place.
        panel.localPosition = new Vector3(0f, 100f, 0f);

        // A banner still showing stops its sequence, so it cannot hide the new one.
        if (seq != null)
            seq.Kill();

        seq = DOTween.Sequence();
        seq.AppendInterval(delay);
        seq.Append(panel.DOLocalMoveY(0f, 0.3f));
        seq.AppendInterval(1.5f);
        seq.Append(panel.DOLocalMoveY(100f, 0.3f));
        seq.AppendCallback(() =>
        {
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Does nothing when Show was given a null callback.
    /// </summary>
    public void OnClickBanner()
    {
        if (callback != null)
        {
            callback();
        }
    }
}
