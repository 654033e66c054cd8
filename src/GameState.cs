/*
 * Base state whose End begins the linked next state, if one is set.
 */
using UnityEngine;

public class GameState : MonoBehaviour {
	public GameState nextState = null;
	
	public virtual void Begin() { }
	
	public virtual void End(){
		if (nextState)
			nextState.Begin();
	}
}
