/*
 * Places a coin object sideways on the road using BallLR's widthPosition scaled by MoveWidth.
 */
using UnityEngine;

public class CoinLR : BallLR
{
    public GameObject obj;
	float gateWidth = 1.5f;
	float roadWidth = 6.5f;
    // Start is called before the first frame update
    public override void Start()
    {
    }

	public void InitPosition()
	{
		// Half the road width left beside the gate: with defaults (6.5 - 1.5) * 0.5 = 2.5, so
		// widthPosition 1 puts the coin at x = 2.5.
		MoveWidth = (roadWidth - gateWidth) * 0.5f;

		if (obj != null)
		{
			Vector3 pos = obj.transform.localPosition;
			pos.x = widthPosition * MoveWidth;
			obj.transform.localPosition = pos;
            obj.SetActive(true);
			ball = obj;
		}
	}

	public void InitGateWidth(float size)
	{
        // Affects positions only if called before InitPosition.
        roadWidth = size;
	}

	public override void CopyObject(BallLR src)
    {
        base.CopyObject(src);
    }
}
