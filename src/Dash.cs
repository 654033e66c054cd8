/*
 * Gives a live player a speed boost when its PlayerSphere collider enters this dash pad, provided
 * DashCoolTime is at least 0.1, and then resets the cooldown to zero; only the local player also
 * gets the zoom, vibration and sound.
 */
using UnityEngine;

/// <summary>
/// 도로 위에 놓여있는 대쉬를 충돌시 대쉬상태로 전환하는 스크립트
/// </summary>
public class Dash : MonoBehaviour 
{

    void OnTriggerEnter(Collider other)
    {
        Player player = GameController.Instance.FindPlayer(other.gameObject);
        if (player == null)
        {
            return;
        }

        if (!player.IsLive)
        {
            return;
        }


        if (other.name.CompareTo("PlayerSphere") != 0)
        {
            return;
        }

        if(player.DashCoolTime < 0.1f)
        {
            return;
        }

        bool isPlayer = (player == Player.Instance);

        player.SpeedUp();
        player.DashCoolTime = 0.0f;
        player.ShowSpeedUpFx();

        if (isPlayer)
        {
            player.FxZoomOutIn(3.0f);
            dcUtil.Vibrate(VibrateLevel.Medium);
            dcUtil.PlaySound(SoundFx.Instance.dash);
        }
    }
}
