/*
 * ScriptableObject of options that ReflectionNode reads: generation, smoothing, mip, linking and
 * parallax modes, a skybox background, culling mask, rendering path, face size for the
 * FRAME_BUNKER field of view, and whether existing material cubemaps may be replaced.
 */
using UnityEngine;

[System.Serializable]
[HideInInspector]
public class ReflectionSettings : ScriptableObject {
	
	[HideInInspector]
	public Material m_Background = null;
	
	[HideInInspector]
	public eGenerationType   m_GenerationAlgorithm = eGenerationType.UNITY_DEFAULT;
	/// <summary>
	/// The default 1 sets only bit 0, so only layer 0 is drawn.
	/// </summary>
	public LayerMask m_LayerMask = 1;
	
	[HideInInspector]
	public string m_NamePrefix = "Cubemap";
	
	[HideInInspector]
	public int m_Size = 512;
	[HideInInspector]
	public TextureFormat m_Format = TextureFormat.RGB24;

	public string m_Prefix = "Assets/ReflectionManager/Cubemaps/";
	public string m_Postfix = "_MANAGED";

	public RenderingPath m_RenderingPath = RenderingPath.DeferredLighting;
	
	[HideInInspector]
	public eSmoothingType   m_SmoothingAlgorithm = eSmoothingType.UNITY_SMOOTH_EDGES;
	
	[HideInInspector]
	public eMipType    m_MipAlgorithm = eMipType.BOX_FILTER;
	
	[HideInInspector]
	public eLinkingType    m_LinkingType = eLinkingType.RUNTIME_LINK_BOUNDS;

	[HideInInspector]
	public eParallaxType m_ParallaxType = eParallaxType.CUBOID;

	
	public enum eGenerationType {
		UNITY_DEFAULT,
		UNITY_OVERSAMPLE,
		FRAME_BUNKER
	}
	
	public enum eSmoothingType {
		NONE,
		UNITY_SMOOTH_EDGES,
		FRAME_BUNKER
	}
	
	public enum eMipType {
        NONE,
		BOX_FILTER
	}
	
	public enum eLinkingType {
        NONE,
        RUNTIME_LINK_BOUNDS
	}

	public enum eParallaxType {
        NONE,
        CUBOID
	}

	public bool m_OverrideExistingCubemaps = true;
	
}
