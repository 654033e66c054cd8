/*
 * Bobs the arrow one unit up and back down, half a second each way, in an endless loop started on
 * Start.
 */
using UnityEngine;
using DG.Tweening;

public class GuideArrow : MonoBehaviour
{
	public void Start()
	{
		DOTween.Sequence()
			.Append( transform.DOBlendableLocalMoveBy( new Vector3( 0, 1, 0 ), 0.5f) )
			.Append( transform.DOBlendableLocalMoveBy( new Vector3( 0, -1, 0 ), 0.5f) )
			.SetLoops( -1 );
	}
}
