/*
 * When a player enters this trigger during play and is not already jumping, generates the next
 * stage, switches the player's spline to the new map, and jumps and levels up the player; only the
 * local player also vibrates.
 */
using UnityEngine;

public class LevelJump : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if( GameController.Instance.IsPlaying() == false )
			return;

		Player player = GameController.Instance.FindPlayer( other.gameObject );
		if( player == null )
			return;

		if( player.IsJumping == true )
			return;
		
		StageManager.Instance.Generate( 1, 0.5f);

		player.spline.autoFollow = false;
		player.spline.computer = StageManager.Instance.GetNextMap();
		player.StageJump();
		player.LevelUp();

		bool bPlayer = ( player == Player.Instance ? true : false );
		if( bPlayer == true ) {
			dcUtil.Vibrate( VibrateLevel.Medium );
		}
	}
}
