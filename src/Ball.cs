/*
 * A collectible ball that reacts when a racer's collider enters its trigger. A racer with the same
 * tag as the ball collects it through Hit or, for combo balls, Combo; both award score, play
 * feedback and hide the ball. A racer of another tag dies instead. Either way a linked avoid area
 * is disabled and unlinked afterwards.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
	/// <summary>
	/// Cleared on collection so later trigger contacts during this activation are ignored.
	/// </summary>
	public bool IsLive { get; set; }
	public bool isComboBall = false;
	/// <summary>
	/// When set, collecting the ball in non-stage modes skips GainedBall.
	/// </summary>
	public AvoidArea avoidArea = null;

	/// <summary>
	/// Resets so a pooled or reused ball can be collected again.
	/// </summary>
	public void Start()
	{
		IsLive = true;
	}

	/// <summary>
	/// Drops any stale avoid-area link on each activation, before its creator links it again; Start
	/// runs later and would drop the new link too.
	/// </summary>
	void OnEnable()
	{
		avoidArea = null;
	}

	/// <summary>
	/// Ignores contacts outside play, from non-racers, dead racers or invincible racers, and
	/// contacts with a ball already spent.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if(GameController.Instance.IsPlaying() == false)
        {
            return;
        }

		Player player = GameController.Instance.FindPlayer(other.gameObject);

		if(player == null)
        {
            return;
        }

		if(player.IsLive == false)
        {
            return;
        }

		if(IsLive == false)
			return;

		if(player.IsInvincible)
			return;
		
		bool isPlayer = (player == Player.Instance);

		// The human player's death goes through GameLogic.Dead; an AI dies through its own Dead
		// override.
		if( gameObject.CompareTag(other.gameObject.tag) ) {
			if(isComboBall)
			{
				Combo(isPlayer);
				player.ShowGainBallFx();
			}
			else
			{
				Hit(isPlayer);
				player.ShowGainBallFx();
			}
		} else {
			dcUtil.Log("dead");
			if(isPlayer) {
				GameLogic.Instance.Dead(true);
			} else {
				player.Dead(true);
			}
		}

		// Runs after Hit or Combo, which read avoidArea, so they still see the link.
		if(this.avoidArea != null)
		{
			this.avoidArea.AsDisabled();
			this.avoidArea = null;
		}
	}

	/// <summary>
	/// Stage mode takes the points from StageModeManager, other modes from the player's BallScore.
	/// Word pickups count only for the human player.
	/// </summary>
	public void Hit(bool isPlayer = true)
	{
		IsLive = false;
		if(isPlayer && Player.Instance.scoreType == Player.ScoreType.BALL || Player.Instance.scoreType == Player.ScoreType.REDBALL && gameObject.CompareTag("Red") )
		{
			if(GameLogic.gameMode == GameMode.STAGEMODE) {
				int point = StageModeManager.Instance.BallScore();
				GameInfo.Instance.IncreaseScore( point );
				
				Player.Instance.ShowGainPoint(point, gameObject, false);
				UI.Instance.ingame.ShowPointAnimation();
			}
			else
			{
				int point = Player.Instance.BallScore;
				GameInfo.Instance.IncreaseScore( point );
				
				Player.Instance.ShowGainPoint(point, gameObject, false);
				UI.Instance.ingame.ShowPointAnimation();
				
				if(avoidArea == null)
				{
					Player.Instance.GainedBall();
				}
			}
		}
		Player.Instance.ShowBallSplash(gameObject);

		if(isPlayer)
		{
			dcUtil.Vibrate(VibrateLevel.Light);
			SoundFx.Instance.PlayBallFx();

			WordObject wordObject = GetComponent<WordObject>();
			if(wordObject != null) {
				WordManager.Instance.GainWord(wordObject.character);
			}
		}

		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Like Hit, but also raises the combo, flags the gain as a combo, and uses heavy vibration
	/// with the stripe sound; here the ball is hidden before the feedback plays.
	/// </summary>
	public void Combo(bool isPlayer = true)
	{
		IsLive = false;
		if(isPlayer && Player.Instance.scoreType == Player.ScoreType.BALL || Player.Instance.scoreType == Player.ScoreType.REDBALL && gameObject.CompareTag("Red") )
		{
			Player.Instance.IncreaseCombo();
			if(GameLogic.gameMode == GameMode.STAGEMODE) {
				int point = StageModeManager.Instance.BallScore();
				GameInfo.Instance.IncreaseScore( point );
				
				Player.Instance.ShowGainPoint(point, gameObject, false);
				UI.Instance.ingame.ShowPointAnimation();
			}
			else
			{
				int point = Player.Instance.BallScore;
				GameInfo.Instance.IncreaseScore( point );

				Player.Instance.ShowGainPoint(point, gameObject, true);
				UI.Instance.ingame.ShowPointAnimation();

				if(avoidArea == null)
				{
					Player.Instance.GainedBall();
				}
			}
		}
		Player.Instance.ShowBallSplash(gameObject);
		gameObject.SetActive(false);

		if(isPlayer)
		{
			dcUtil.Vibrate(VibrateLevel.Heavy);
			SoundFx.Instance.PlayBallStripe();
		}
	}
}
