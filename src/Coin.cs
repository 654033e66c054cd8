/*
 * Counts a coin when a live racer's sphere enters it during play and hides the coin; only the
 * local player's pickup plays sound and vibration.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
	public void OnTriggerEnter(Collider other)
	{
		if (false == GameController.Instance.IsPlaying())
        {
            return;
        }

		Player player = GameController.Instance.FindPlayer(other.gameObject);
		if (player == null)
		{
			return;
		}

		if(false == player.IsLive)
		{
			return;
		}

		bool isMe = player == Player.Instance;
		// Any racer's pickup adds to the shared coin count and triggers the local player's gain
		// effect.
		GameInfo.Instance.Coin++;
		gameObject.SetActive(false);

		Player.Instance.ShowGainBallFx();


		if (isMe)
		{
			SoundFx.Instance.PlayClick();
			dcUtil.Vibrate(VibrateLevel.Light);
		}
	}
}
