/*
 * Bounces a player who enters this trigger during play and is not already jumping, and recolours
 * that player to the platform's tag. With jump scoring, the local player also gains their ball
 * score as points. Only the local player gets the vibration and the jump sound.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		dcUtil.Log( "JumpBox.OnTriggerEnter" );

		if( GameController.Instance.IsPlaying() == false )
			return;

		Player player = GameController.Instance.FindPlayer( other.gameObject );
		if( player == null )
			return;
		
		if( player.IsJumping == true )
			return;
		
		bool bPlayer = ( player == Player.Instance ? true : false );

		// The score type is read from the local player, and the points go only to that player.
		if( Player.Instance.scoreType == Player.ScoreType.JUMP && bPlayer == true ) {
			int point = Player.Instance.BallScore;

			GameInfo.Instance.IncreaseScore( point );
			Player.Instance.ShowGainPoint( point, this.gameObject, false );

			UI.Instance.ingame.ShowPointAnimation();
		}

		player.Jump();
		player.ChangeColor( this.tag );
		player.ShowGainBallFx();

		if( bPlayer == true ) {
			dcUtil.Vibrate( VibrateLevel.Medium );
			SoundFx.Instance.PlayJump();
		}
	}
}
