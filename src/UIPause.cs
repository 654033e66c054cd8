/*
 * Opens the pause screen and sets the main camera's GrayScale amount to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIPause : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);

        Camera.main.GetComponent<GrayScale>().ScaleAmount = 1f;
    }
}
