/*
 * Drives the in-game minimap: it holds one minimap spline taken from the stage, moves a follower
 * along it to mirror the player's progress, and shows the player's colour as a sprite. SetMiniMap
 * enables the minimap and swaps in a new spline, returning the old one to StageManager. A null
 * spline, or OnDestroy, hands the spline back and disables the minimap. After that, Show,
 * UpdateMiniMap and SetColor do nothing until SetMiniMap is given a spline again.
 */
using UnityEngine;
using UnityEngine.UI;
using Dreamteck.Splines;

public class MiniMap : MonoBehaviour
{
	public SplineComputer curMinimap;
	public SplineFollower follower;
	public SplineComputer minimapReference;
	public Text textRoad;
	public Image ball;
	public Sprite red;
	public Sprite yellow;
	public Sprite green;
	public Sprite purple;
	public Text textPoint;

	/// <summary>
	/// True only between a SetMiniMap call with a spline and the next release.
	/// </summary>
	private bool bEnabled = false;

	public void OnDestroy()
	{
		if( bEnabled == false )
			return;
		
		dcUtil.Log( "MiniMap.OnDestroy" );
		
		if( curMinimap != null ) {
			StageManager.Instance.PushMinimap( curMinimap.gameObject );
			curMinimap.gameObject.SetActive( false );
			curMinimap = null;
		}
		
		bEnabled = false;
	}

	public void Show()
	{
		if( bEnabled == false )
			return;

		gameObject.SetActive( true );

		// The sprites are reloaded from the current skin on each call, so SetColor uses that
		// skin's minimap images.
		red = SkinManager.Instance.curSkinInfo.minimapRed;
		green = SkinManager.Instance.curSkinInfo.minimapGreen;
		yellow = SkinManager.Instance.curSkinInfo.minimapYellow;
		purple = SkinManager.Instance.curSkinInfo.minimapPurple;
	}

	public void SetMiniMap( SplineComputer minimap )
	{
		// A null spline returns the current one to the pool, as destroy does, and disables the
		// minimap, so later Show, Update and SetColor calls do nothing.
		if( minimap == null ) {
			OnDestroy();
			return;
		}

		bEnabled = true;

		Show();

		// The previous spline is returned to the pool and hidden before the new one replaces it.
		if( curMinimap != null ) {
			StageManager.Instance.PushMinimap( curMinimap.gameObject );
			curMinimap.gameObject.SetActive( false );
		}

		curMinimap = minimap;

		minimap.gameObject.SetActive( true );
		minimap.transform.SetParent( transform );
		// The spline is placed at the reference object's position, rotated a quarter turn about z,
		// and made the first sibling so it is drawn beneath the other UI children.
		minimap.transform.localPosition = minimapReference.transform.localPosition;
		minimap.transform.localScale = Vector3.one;
		minimap.transform.localRotation = Quaternion.Euler( 0, 0, -90 );
		minimap.transform.SetAsFirstSibling();
		// The spline is resampled after its transform changes so the follower uses its new
		// placement.
		minimap.ResampleTransform();

		follower.computer = minimap;

		textRoad.text = string.Format( "ROAD {0}", Player.Instance.Track );
	}

	public void UpdateMiniMap()
	{
		if( bEnabled == false )
			return;
            
		// The marker sits at the same clamped percent along the minimap as the player along their
		// own spline.
		follower.SetPercent( Player.Instance.spline.clampedPercent );
	}
    

	public void SetColor( string color )
	{
		if( bEnabled == false )
			return;
		
		// An unknown colour name leaves the sprite unchanged.
		switch( color ) {
			case "Red": ball.sprite = red; break;
			case "Green": ball.sprite = green; break;
			case "Yellow": ball.sprite = yellow; break;
			case "Purple": ball.sprite = purple; break;
		}
	}
}
