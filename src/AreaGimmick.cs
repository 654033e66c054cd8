/*
 * Places one coloured gate across a road of known width. InitGateWidth sets the road width, then
 * InitPosition picks the gate width and scale from areaSize, copies the colour's skin material
 * onto obj, tags obj with the colour and offsets it sideways. The empty Start override stops
 * BallLR from spawning and tweening a ball of its own, so the gate is placed only through
 * InitPosition. CopyObject copies areaSize and then runs the base copy, whose Start call also
 * reaches this empty override.
 */
using UnityEngine;

/// <summary>
/// First keeps the default gate width; Second and Third set their own.
/// </summary>
public enum AreaSize
{
    First,
    Second,
    Third
}

public class AreaGimmick : BallLR
{
    public GameObject obj;
    public AreaSize areaSize;

    public Material red;
    public Material blue;
    public Material green;
    public Material yellow;
    public Material purple;

    const float secondWidth = 1.75f;
    const float thirdWidth = 3.5f;
    float gateWidth = 2.8f;
    /// <summary>
    /// Road width used for the side offset; InitGateWidth replaces it, so it has to be called
    /// before InitPosition.
    /// </summary>
    float roadWidth = 6.5f;

    public override void Start()
    {
    }

    public void InitPosition()
    {
        if (areaSize == AreaSize.Second)
        {
            gateWidth = secondWidth;
            obj.transform.localScale = new Vector3(75, 75, 1.4f);
        }
        else if (areaSize == AreaSize.Third)
        {
            gateWidth = thirdWidth;
            obj.transform.localScale = new Vector3(150, 150, 1.4f);
        }

        switch (color)
        {
            case BallColor.RED:
                obj.GetComponent<MeshRenderer>().materials[1].CopyPropertiesFromMaterial(SkinManager.Instance.curSkinInfo.area_mat1);
                obj.tag = "Red";
                break;
            case BallColor.GREEN:
                obj.GetComponent<MeshRenderer>().materials[1].CopyPropertiesFromMaterial(SkinManager.Instance.curSkinInfo.area_mat2);
                obj.tag = "Green";
                break;
            case BallColor.YELLOW:
                obj.GetComponent<MeshRenderer>().materials[1].CopyPropertiesFromMaterial(SkinManager.Instance.curSkinInfo.area_mat3);
                obj.tag = "Yellow";
                break;
            case BallColor.PURPLE:
                obj.GetComponent<MeshRenderer>().materials[1].CopyPropertiesFromMaterial(SkinManager.Instance.curSkinInfo.area_mat4);
                obj.tag = "Purple";
                break;
        }

        // Half of the free space beside the gate: with the defaults, (6.5 - 2.8) * 0.5 = 1.85;
        // Second gives (6.5 - 1.75) * 0.5 = 2.375 and Third gives 1.5.
        MoveWidth = (roadWidth - gateWidth) * 0.5f;

        if (obj != null)
        {
            Vector3 pos = obj.transform.localPosition;
            // widthPosition scales the offset, so with the defaults 1 puts the gate at x = 1.85
            // and -1 puts it at x = -1.85.
            pos.x = widthPosition * MoveWidth;
            obj.transform.localPosition = pos;

            obj.SetActive(true);
            var ball = obj.GetComponent<Ball>();
            if (ball != null)
            {
                ball.Start();
            }
        }
    }

    public void InitGateWidth(float size)
    {
        roadWidth = size;
    }

    public override void CopyObject(BallLR src)
    {
        AreaGimmick source = src.GetComponent<AreaGimmick>();
        areaSize = source.areaSize;

        base.CopyObject(src);
    }
}
