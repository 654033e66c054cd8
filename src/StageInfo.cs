/*
 * Scene component holding one race stage's spline maps and a speed value.
 */
using UnityEngine;

public class StageInfo : MonoBehaviour {
	public Dreamteck.Splines.SplineComputer[] stageList;
	public int speed;
}
