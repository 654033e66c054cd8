using UnityEngine;

/// <summary>
/// One road skin; road1 to road5 match Map.roadMaterialType 1 to 5.
/// </summary>
public class RoadInfo : MonoBehaviour
{
    public Material road1;
    public Material road2;
    public Material road3;
    public Material road4;
    public Material road5;
    public Sprite icon;
}
