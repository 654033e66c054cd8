/*
 * Shows a miss when the player's sphere leaves this trigger while the player is alive and not
 * invincible, and only if CancelCombo returns true.
 */
using UnityEngine;

public class MissChecker : MonoBehaviour
{
	void OnTriggerExit(Collider other)
	{
		if( Player.Instance.IsLive == false )
			return;

		if( Player.Instance.IsInvincible == true )
			return;

		if( other.name.CompareTo("PlayerSphere") != 0 )
			return;

		if( Player.Instance.CancelCombo() == true )
			UI.Instance.ingame.ShowMiss();
	}
}
