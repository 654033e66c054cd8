/*
 * Camera image effect that blits each rendered frame through a material built from CustomShader,
 * passing ScaleAmount as "_Amount". It also runs in the editor. Start disables the component when
 * image effects or the shader are unsupported.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GrayScale : MonoBehaviour {

    public Shader CustomShader;
    private Material CustomMaterial;

    public float ScaleAmount = 1.0f;

    #region Properties
    /// <summary>
    /// The material is created on first use and flagged HideAndDontSave, so it is neither saved nor
    /// shown in the hierarchy. OnDisable destroys it, and the next access creates it again.
    /// </summary>
    Material material
    {
        get
        {
            if (CustomMaterial == null)
            {
                CustomMaterial = new Material(CustomShader);
                CustomMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return CustomMaterial;
        }
    }
    #endregion

    // Use this for initialization
    void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        if (!CustomShader || !CustomShader.isSupported)
        {
            enabled = false;
        }
    }

    void OnRenderImage(RenderTexture srcTexture, RenderTexture dstTexture)
    {
        if (CustomShader != null)
        {
            material.SetFloat("_Amount", ScaleAmount);
            Graphics.Blit(srcTexture, dstTexture, material);
        }
        else
        {
            // Without a shader, the frame is copied through unchanged.
            Graphics.Blit(srcTexture, dstTexture);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps ScaleAmount within 0..1 even after it has been set out of range in the inspector
        // or by code.
        ScaleAmount = Mathf.Clamp(ScaleAmount, 0.0f, 1.0f);
    }

    void OnDisable()
    {
        if (CustomMaterial)
        {
            DestroyImmediate(CustomMaterial);
        }
    }
}
