using UnityEngine;

/// <summary>
/// Every sound goes through dcUtil.PlaySound, so the sound setting is kept.
/// </summary>
public class SoundFx : MonoSingleton<SoundFx>
{
    public AudioSource ballFx;
    public AudioSource ballStripe;
    public AudioSource click;
    public AudioSource jump;
    public AudioSource dash;
    public AudioSource newRoad;
    public AudioSource startSwipe;

    public void PlayBallFx()
    {
        dcUtil.PlaySound(ballFx);
    }

    public void PlayBallStripe()
    {
        dcUtil.PlaySound(ballStripe);
    }

    public void PlayClick()
    {
        dcUtil.PlaySound(click);
    }

    public void PlayJump()
    {
        dcUtil.PlaySound(jump);
    }
}
