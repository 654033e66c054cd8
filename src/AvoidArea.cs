/*
 * Pays a one-time avoid bonus in endless mode when a collider leaves this trigger zone. The bonus
 * is skipped if the player gained a ball, or if any ball registered through AddBall carries the
 * player sphere's tag. Init re-arms the zone and clears its balls. After a payout, AsDisabled
 * hides the zone and clears bActive, so it cannot pay again until Init runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvoidArea : MonoBehaviour
{
    bool bActive = true;

    List<GameObject> balls = new List<GameObject>();
    public void Init()
    {
        bActive = true;
        balls.Clear();
        gameObject.SetActive(true);
    }

    public void AsDisabled()
    {
        bActive = false;
        balls.Clear();
        gameObject.SetActive(false);
    }

    public void OnTriggerExit(Collider other)
    {
        if (GameLogic.gameMode != GameMode.ENDLESS)
        {
            return;
        }

        if (false == bActive)
        {
            return;
        }

        if (Player.Instance.bGainedBall)
        {
            return;
        }

        // Null entries in balls are skipped, so a removed ball no longer counts toward a colour
        // match.
        if (CheckBallsSameColor())
        {
            return;
        }

        int point = Player.Instance.AvoidScore;
        GameInfo.Instance.IncreaseScore(point);
        Player.Instance.ShowGainPoint(point, gameObject, false);
        UI.Instance.ingame.ShowPointAnimation();
        // Disabling right after scoring stops a second exit in the same zone from paying twice.
        AsDisabled();

        dcUtil.Vibrate(VibrateLevel.Light);
    }

    public void AddBall(GameObject ball)
    {
        balls.Add(ball);
    }

     public bool CheckBallsSameColor()
    {
        foreach (var ball in balls)
        {
            if(ball != null && ball.CompareTag( Player.Instance.sphere.tag ))
            {
                return true;
            }
        }

        return false;
    }
}
