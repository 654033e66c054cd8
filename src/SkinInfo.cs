using UnityEngine;

/// <summary>
/// One ball skin: the pooled prefabs and the materials and sprites drawn in its colours. Numbered
/// fields run 1 Red, 2 Green, 3 Yellow, 4 Purple.
/// </summary>
public class SkinInfo : MonoBehaviour
{
    public GameObject ball1;
    public GameObject ball2;
    public GameObject ball3;
    public GameObject ball4;

    public GameObject jumpbox1;
    public GameObject jumpbox2;
    public GameObject jumpbox3;
    public GameObject jumpbox4;

    public GameObject combo1;
    public GameObject combo2;
    public GameObject combo3;
    public GameObject combo4;
    public GameObject comboLR;
    public GameObject ballLR;

    public Material area_mat1;
    public Material area_mat2;
    public Material area_mat3;
    public Material area_mat4;

    public Material city_mat1;
    public Material city_mat2;
    public Material city_mat3;
    public Material city_mat4;

    public Material fxSplashMat1;
    public Material fxSplashMat2;
    public Material fxSplashMat3;

    public Sprite minimapRed;
    public Sprite minimapGreen;
    public Sprite minimapYellow;
    public Sprite minimapPurple;

    public Sprite icon;
    // A daily hidden skin shows SkinManager.sprHidden until it is unlocked.
    public bool isHiddenSkin;
    public int skinNumber;
    public string skinName;
}
