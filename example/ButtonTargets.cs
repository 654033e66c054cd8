using UnityEngine;

/// <summary>
/// The components a screen's buttons call when the handler is not on the screen itself, as the
/// OnClick targets of Unity Buttons: e.g. the end screen's "try again" calls GameStateEnd.OnTryAgain.
/// The press command looks here after the screen's own components.
/// </summary>
public class ButtonTargets : MonoBehaviour
{
	public Component[] targets;
}
