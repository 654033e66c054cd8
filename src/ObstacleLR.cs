/*
 * On Start, creates the obstacle from a prefab, replacing any earlier instance, then offsets it
 * sideways by widthPosition * MoveWidth and starts the inherited movement.
 */
using UnityEngine;

public class ObstacleLR : BallLR
{
	public GameObject prefab;

	public override void Start ()
	{
		if( ball != null )
			Destroy( ball );

		ball = Instantiate( prefab, this.transform );
		ball.transform.Translate( widthPosition * MoveWidth, 0, 0 );

		SetMove();
	}
}
