/*
 * Scene component holding the spline maps that make up one speed stage.
 */
using UnityEngine;

public class SpeedStageInfo : MonoBehaviour {
	public Dreamteck.Splines.SplineComputer[] stageList;
}
