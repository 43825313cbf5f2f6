/*
 * A camera image effect, also run in edit mode, that copies each frame through a material built
 * from desaturateShader, with _Saturation set from saturationAmount. The material is made lazily
 * on the first render, reused while its shader is unchanged, and destroyed in OnDisable. When it
 * cannot be made, the frame is copied unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class DesaturateEffect : MonoBehaviour
{
    public Shader desaturateShader;
	private Material desaturateMaterial=null;
	
	public float saturationAmount=.9f;
	
    void OnEnable()
    {
        // Passing true also requires the depth render texture format, so the effect turns itself
        // off on platforms without it.
        CheckSupport(true);
    }
    void OnDisable ()
    {
        if(desaturateMaterial)
        {
            DestroyImmediate(desaturateMaterial);
            desaturateMaterial=null;
        }
    }

    public Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
    {
        if (m2Create && (m2Create.shader == s))
        return m2Create;

        if (!s)
        {
            Debug.LogWarning("PostEffects: missing shader for " + ToString());
            return null;
        }
        if (!s.isSupported)
        {
            Debug.LogWarning("The shader " + s.ToString() + " is not supported");
            return null;
        }

        // DontSave keeps the material out of the saved scene, which is why OnDisable destroys it
        // explicitly.
        m2Create = new Material(s);
        m2Create.hideFlags = HideFlags.DontSave;
        return m2Create;
    }

    public void CheckSupport (bool needDepth)
    {
        if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures)
        {
            Debug.Log("Disabling image effect as this platform doesn't support any");
            enabled = false;
        }

        if (needDepth && !SystemInfo.SupportsRenderTextureFormat (RenderTextureFormat.Depth))
        {
            Debug.Log("Disabling image effect as depth textures are not supported on this platform.");
            enabled = false;
        }
    }
    void ReportAutoDisable ()
    {
        Debug.LogWarning ("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
    }

    bool CheckResources()
    {		
		desaturateMaterial=CheckShaderAndCreateMaterial(desaturateShader,desaturateMaterial);
        // The Material converts to bool, which is true only when creation succeeded.
        return desaturateMaterial;
    }

    void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
        if(!CheckResources ())
        {
            Graphics.Blit(source, destination);
            return;
        }
		
		desaturateMaterial.SetFloat("_Saturation",saturationAmount);
		
		Graphics.Blit(source,destination,desaturateMaterial,0);
	}
}
