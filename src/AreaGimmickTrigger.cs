/*
 * Handles a player touching a coloured area or ball. While the game is playing, OnTriggerEnter
 * kills any live, non-invincible player whose colliding object's tag differs from this object's
 * tag. Hit awards points and plays effects, gives the local player any word letter, and then
 * deactivates the object.
 */
using UnityEngine;

/// <summary>
/// AreaGimmick의 공이 부딪힐때 충돌처리
/// </summary>
public class AreaGimmickTrigger : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        if (!GameController.Instance.IsPlaying())
        {
            return;
        }

        Player player = GameController.Instance.FindPlayer(other.gameObject);
        if (player == null)
        {
            return;
        }

        if (!player.IsLive)
        {
            return;
        }

        if (player.IsInvincible)
        {
            return;
        }

        bool isPlayer = (player == Player.Instance);

        //부딪혔을 때 공의 색상과 현재 도로의 색상이 같으면 넘어감
        if (gameObject.CompareTag(other.gameObject.tag))
        {
            return;
        }

        dcUtil.Log("dead");

        // Only the local Player.Instance dies through GameLogic's death path; every other player
        // dies directly.
        if (isPlayer)
        {
            GameLogic.Instance.Dead(true);
        }
        else
        {
            player.Dead(true);
        }
    }

    public void Hit(bool isPlayer = true)
    {
        // Points come either from the local player under ScoreType.ALL, or, under
        // ScoreType.REDBALL, from a Red-tagged object whatever isPlayer is; scoreType is always
        // read from the local player.
        if (
            (isPlayer && Player.Instance.scoreType == Player.ScoreType.ALL)
            ||
            (Player.Instance.scoreType == Player.ScoreType.REDBALL && gameObject.CompareTag("Red"))
            )
        {
            if (GameLogic.gameMode == GameMode.STAGEMODE)
            {
                int score = StageModeManager.Instance.BallScore();
                GameInfo.Instance.IncreaseScore(score);
                Player.Instance.ShowGainPoint(score, gameObject, false);
                UI.Instance.ingame.ShowPointAnimation();
            }
            else
            {
                int score = Player.Instance.BallScore;
                GameInfo.Instance.IncreaseScore(score);
                Player.Instance.ShowGainPoint(score, gameObject, false);
                UI.Instance.ingame.ShowPointAnimation();
                Player.Instance.GainedBall();
            }
        }

        Player.Instance.ShowBallSplash(gameObject);

        if (isPlayer)
        {
            dcUtil.Vibrate(VibrateLevel.Light);
            SoundFx.Instance.PlayBallFx();

            var wordobj = GetComponent<WordObject>();
            if (wordobj != null)
            {
                WordManager.Instance.GainWord(wordobj.character);
            }

        }
        // Deactivating ends this object's trigger callbacks, so it cannot be collected twice.
        gameObject.SetActive(false);
    }
}
