/*
 * Spawns the letter model for character under this object, applies a skin material by colorType
 * and tags the object with the colour's name. Init destroys any earlier model first, so CopyObject
 * can switch an existing object to another letter and colour.
 */
using UnityEngine;

/// <summary>
/// The letter colours, in the same order as BallLR.BallColor.
/// </summary>
public enum ColorType
{
    RED,
    GREEN,
    YELLOW,
    PURPLE
}

public class WordObject : MonoBehaviour
{
    public string character;
    public ColorType colorType;
    GameObject wordObj;
    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Without a WordManager, nothing is spawned and Ball.Start is not rerun.
        if (WordManager.Instance == null)
        {
            return;
        }

        if (wordObj != null)
        {
            Destroy(wordObj);
        }
        GameObject go = Instantiate(WordManager.Instance.GetWordModel(character), transform);
        if (go != null)
        {
            wordObj = go;

            MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                // PURPLE has no case, so it keeps the model's material and the object's previous
                // tag.
                switch (colorType)
                {
                    case ColorType.RED:
                        meshRenderer.material = SkinManager.Instance.curSkinInfo.fxSplashMat1;
                        gameObject.tag = "Red";
                        break;

                    case ColorType.GREEN:
                        meshRenderer.material = SkinManager.Instance.curSkinInfo.fxSplashMat2;
                        gameObject.tag = "Green";
                        break;

                    case ColorType.YELLOW:
                        meshRenderer.material = SkinManager.Instance.curSkinInfo.fxSplashMat3;
                        gameObject.tag = "Yellow";
                        break;
                }
            }
        }

        // Runs after the tag and material change, so a Ball on this object repeats its setup with
        // them.
        Ball ball = GetComponent<Ball>();
        if (ball != null)
        {
            ball.Start();
        }
    }

    public void CopyObject(WordObject src)
    {
        colorType = src.colorType;
        character = src.character;
        Init();
    }
}
