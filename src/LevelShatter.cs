/*
 * When any collider enters during play, swaps this object for its broken version and vibrates;
 * hiding the object stops it from triggering again.
 */
using UnityEngine;

public class LevelShatter : MonoBehaviour
{
	public GameObject brokenObj;

	void OnTriggerEnter(Collider other)
	{
		if( GameController.Instance.IsPlaying() == false )
			return;

		dcUtil.Vibrate( VibrateLevel.Medium );

		brokenObj.SetActive( true );
		gameObject.SetActive( false );
	}
}
