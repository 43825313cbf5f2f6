/*
 * A camera image effect that darkens the screen edges. OnEnable disables the component on
 * platforms without image effects, render textures or depth textures. For each rendered frame,
 * OnRenderImage builds the material from vignetteShader when needed. It then passes edgeDarkness
 * and blits through pass 0, or copies the image unchanged if no material can be made. OnDisable
 * destroys the material, so it is rebuilt on the next enable.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class VignetteEffect : MonoBehaviour {

    public Shader vignetteShader;

    private Material vignetteMaterial;

    public float edgeDarkness = 0.9f;

	void OnEnable () {
        CheckSupport(true);
	}
	
	void OnDisable () {
        if (vignetteMaterial) {
            DestroyImmediate(vignetteMaterial);
            vignetteMaterial = null;
        }
	}

    /// <summary>
    /// Reuses the given material when it already uses this shader. Returns null, with a warning,
    /// when the shader is missing or unsupported. A new material is marked DontSave so it is not
    /// written into the scene.
    /// </summary>
    public Material CheckShaderAndCreateMaterial(Shader s, Material m2Create) {
        if (m2Create && (m2Create.shader == s))
            return m2Create;

        if (!s) {
            Debug.LogWarning("PostEffects: missing shader for " + ToString());
            return null;
        }
        else if (!s.isSupported) {
            Debug.LogWarning("The shader " + s.ToString() + " is not supported");
            return null;
        }

        m2Create = new Material(s);
        m2Create.hideFlags = HideFlags.DontSave;

        return m2Create;
    }

    /// <summary>
    /// Passing true also requires the Depth render texture format, so OnEnable disables the effect
    /// where that format is unsupported.
    /// </summary>
    public void CheckSupport(bool needDepth) {
        if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures) {
            Debug.Log("Disabling image effect as this platform doesn't support any");
            enabled = false;
        }

        if(needDepth && !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth)) {
            Debug.Log("Disabling image effect as depth textures are not supported on this platform.");
            enabled = false;
        }
    }

    void ReportAutoDisable() {
        Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
    }

    bool CheckResources() {
        vignetteMaterial = CheckShaderAndCreateMaterial(vignetteShader, vignetteMaterial);
        return vignetteMaterial != null;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        if (!CheckResources()) {
            // Without a material, the frame is copied straight through so the camera still
            // produces an image.
            Graphics.Blit(source, destination);
            return;
        }   
        
        vignetteMaterial.SetFloat("_EdgeDarkness", edgeDarkness);
        Graphics.Blit(source, destination, vignetteMaterial, 0);
    }
}
