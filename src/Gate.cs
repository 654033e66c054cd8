/*
 * Moves a gate across the road, with two side cubes that stretch to fill the space between the
 * gate and each road edge. InitPosition places the gate from the inherited widthPosition and sizes
 * the cubes. SetMove then tweens all three to one end of the gate's travel and schedules itself
 * again, so the gate swings back and forth while it stays active. Map calls InitGateWidth,
 * CopyObject and Init in that order when it spawns a pooled gate. The inherited sequence and
 * direction fields carry the loop from one call to the next.
 */
using UnityEngine;
using DG.Tweening;

public class Gate : BallLR
{
	public GameObject gate;
	public GameObject cubeL;
	public GameObject cubeR;

	/// <summary>
	/// Widths are in local x units; each cube stops gateWidth/2 - gateSideSpace from the gate
	/// centre, which is gateSideSpace inside the gate's edge.
	/// </summary>
	private float gateWidth = 2.8f;
	private float gateSideSpace = 0.2f;
	private float roadWidth = 6.5f;

	/// <summary>
	/// This empty override keeps the base Start from running, so setup happens only through Init.
	/// </summary>
	public override void Start ()
	{
	}

	/// <summary>
	/// Kills any running tween, the sequence and the moves it started, before repositioning, so a
	/// pooled gate does not keep moving from its previous use.
	/// </summary>
	public void Init ()
	{
		if( gate == null )
			return;

		if( seq != null ) {
			seq.Kill();
			seq = null;
		}
		gate.transform.DOKill();
		cubeL.transform.DOKill();
		cubeR.transform.DOKill();

		InitPosition();
		SetMove();

		if( avoidArea != null ) {
			Transform child = avoidArea.transform.GetChild(0);
			if( child != null ) {
				child.GetComponent<AvoidArea>().Init();
			}
		}
	}

	public void InitPosition()
	{
		// With the defaults, MoveWidth = (6.5 - 2.8) * 0.5 = 1.85, the farthest the gate centre
		// can sit from the road centre with the whole gate still on the road.
		MoveWidth = ( roadWidth - gateWidth ) * 0.5f;
		if( gate != null ) {
			Vector3 vPos = gate.transform.localPosition;
			vPos.x = widthPosition * MoveWidth;
			gate.transform.localPosition = vPos;
		}

		if( cubeL != null ) {
			// The left cube runs from the left road edge to 1.2 units short of the gate centre,
			// and its scale x is used as its width. With the gate at x = 0: width = 3.25 + 0 - 1.2
			// = 2.05, and centre x = -(3.25 - 1.025) = -2.225.
			float left = roadWidth * 0.5f;
			float width = left + gate.transform.localPosition.x - ( gateWidth * 0.5f - gateSideSpace );
			float x = -( left - width * 0.5f );

			Vector3 vPos = cubeL.transform.localPosition;
			vPos.x = x;

			cubeL.transform.localScale = new Vector3( width, cubeL.transform.localScale.y, cubeL.transform.localScale.z );
			cubeL.transform.localPosition = vPos;
		}

		if( cubeR != null ) {
			float left = roadWidth * 0.5f;
			// This mirrors the left cube; with the gate at x = 1.85 the right cube shrinks to 3.25
			// - 1.85 - 1.2 = 0.2 wide, centred at 3.15.
			float width = left - gate.transform.localPosition.x - ( gateWidth * 0.5f - gateSideSpace );
			float x = left - width * 0.5f;

			Vector3 vPos = cubeR.transform.localPosition;
			vPos.x = x;

			cubeR.transform.localScale = new Vector3( width, cubeR.transform.localScale.y, cubeR.transform.localScale.z );
			cubeR.transform.localPosition = vPos;
		}
	}

	public void InitGateWidth( float size )
	{
		// This sets the road width that every position and scale calculation reads, so it must run
		// before Init.
		roadWidth = size;
	}

	public override void SetMove()
	{
		// Until the game is initialised, or while moveDuration is zero, no tween starts and the
		// gate stays where InitPosition put it.
		if( GameController.bInited == false )
			return;

		if( moveDuration == 0.0f )
			return;

		// dir names the side of the next move and is flipped after each one, so successive calls
		// alternate between +MoveWidth and -MoveWidth.
		destination = MoveWidth;
		if( dir == BallDirection.LEFT ) {
			destination = -destination;
			dir = BallDirection.RIGHT;
		}
		else {
			dir = BallDirection.LEFT;
		}

		// Time scales with distance so the speed stays constant; moveDuration covers one
		// MoveWidth. With moveDuration 2, centre to edge takes 2 s and edge to edge takes 4 s.
		duration = Mathf.Abs( destination - gate.transform.localPosition.x ) / MoveWidth * moveDuration;

		// The cube targets use the InitPosition formulas evaluated at the destination, so the
		// cubes keep meeting the gate throughout the tween.
		float left = roadWidth * 0.5f;
		float scaleL = left + destination - ( gateWidth * 0.5f - gateSideSpace );
		float destL = -( left - scaleL * 0.5f );

		float scaleR = left - destination - ( gateWidth * 0.5f - gateSideSpace );
		float destR = ( left - scaleR * 0.5f );

		// Killing the old sequence keeps two loops from driving the same transforms.
		if( seq != null ) {
			seq.Kill();
			seq = null;
		}

		seq = DOTween.Sequence()
			.AppendCallback(delegate() {
				gate.transform.DOLocalMoveX( destination, duration ).SetEase( Ease.Unset );

				cubeL.transform.DOScaleX( scaleL, duration ).SetEase( Ease.Unset );
				cubeL.transform.DOLocalMoveX( destL, duration ).SetEase( Ease.Unset );

				cubeR.transform.DOScaleX( scaleR, duration ).SetEase( Ease.Unset );
				cubeR.transform.DOLocalMoveX( destR, duration ).SetEase( Ease.Unset );
			})
			.AppendInterval( duration )
			.AppendCallback(delegate() {
				// The next swing is re-armed only while the gate object is active, so hiding it
				// ends the loop.
				if( gate.activeSelf == true )
					SetMove();
			});
	}

	public override void CopyObject( BallLR src )
	{
		Gate other = src.GetComponent<Gate>();
		// Only the three materials are copied here; the remaining settings go through the base
		// CopyObject.
		gate.GetComponent<MeshRenderer>().material = other.gate.GetComponent<MeshRenderer>().material;
		cubeL.GetComponent<MeshRenderer>().material = other.cubeL.GetComponent<MeshRenderer>().material;
		cubeR.GetComponent<MeshRenderer>().material = other.cubeR.GetComponent<MeshRenderer>().material;
		base.CopyObject( src );
	}
}
