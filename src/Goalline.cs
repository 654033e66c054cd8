/*
 * Recolours the goal's level line by copying every property of a given material into the line's
 * renderer material.
 */
using UnityEngine;

public class GoalLine : MonoBehaviour
{
	public GameObject levelLine;

	public void SetMaterial( Material mat )
	{
		if( levelLine == null )
			return;
		
		MeshRenderer meshRenderer = levelLine.GetComponent<MeshRenderer>();
		meshRenderer.material.CopyPropertiesFromMaterial( mat );
	}
}
