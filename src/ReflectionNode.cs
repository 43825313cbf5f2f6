/*
 * Renders a cubemap from the node's position and writes it, with the node's position, orientation,
 * box corners and mip count, into material properties of nearby static renderers or of given
 * objects. Render makes a temporary camera, draws six faces through RenderToCubemap or a per-face
 * path, then builds mips and smooths edges as ReflectionSettings selects. Static linking shares
 * ReflectionManager.mStaticLinkMap so each renderer keeps its nearest node. Dynamic nodes get
 * their own cubemap on first Render and re-render every play-mode frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ReflectionNode : MonoBehaviour {
	
	public Cubemap m_Target;
	/// <summary>
	/// Makes GetCubemapTexture return m_CustomTarget instead of m_Target, even when the custom one
	/// is null.
	/// </summary>
	public bool m_UseCustomTarget;
	public Cubemap m_CustomTarget;
	/// <summary>
	/// A dynamic node re-renders each play-mode frame, always links at Start, and reports a mip
	/// count of 0.
	/// </summary>
	public bool m_Dynamic = false;
	public Camera m_CustomCamera;

	/**
	 * Only meant to be used for static nodes
	 * Bounds is local space, TransformedLinkSize
	 * takes into account scale so local is fine.
	 */
	public Bounds m_LinkBounds;

	/// <summary>
	/// Read without a null check by Start, the linking methods and HasMipMap, so it must be
	/// assigned first.
	/// </summary>
	public ReflectionSettings m_Settings = null;
	private Cubemap m_DynamicTarget = null;

	public Cubemap GetCubemapTexture() {
		return m_UseCustomTarget ? m_CustomTarget : m_Target;
	}

    public bool HasMipMap() {
        return m_Settings.m_MipAlgorithm != ReflectionSettings.eMipType.NONE;
    }

	// Use this for initialization
	public void Start () {
		// With ExecuteInEditMode, Start also runs in the editor, where this block does nothing.
		if ( Application.isPlaying ) {
			if ( m_Settings.m_LinkingType == ReflectionSettings.eLinkingType.RUNTIME_LINK_BOUNDS || m_Dynamic ) {
				LinkToStaticGeometry();
			}
		}
	}
	
	// Update is called once per frame
	public void Update () {
	
		// In play mode a static node disables itself on its first Update, so only dynamic nodes
		// keep rendering; in edit mode neither branch runs.
		if ( Application.isPlaying && m_Dynamic ) {
			Render ();
		}
		else if ( Application.isPlaying ) {
			enabled = false;
		}
	}

	/// <summary>
	/// Writes this node's cubemap and the mix weight into the _CubemapAlternate* properties of
	/// every material under dynamic_object, leaving the primary _Cubemap properties untouched.
	/// </summary>
	public void LinkToDynamicObjectAlternate(GameObject dynamic_object, float mix, bool enable_reflection_parallax) {
		// Parallax needs both the caller's request and CUBOID in the settings; otherwise zero box
		// corners are written.
		enable_reflection_parallax = enable_reflection_parallax && m_Settings.m_ParallaxType == ReflectionSettings.eParallaxType.CUBOID;
		
		Renderer[] renderers = dynamic_object.GetComponentsInChildren<Renderer>();
        
		foreach( Renderer renderer in renderers ) {
			Material[] materials = renderer.materials;
			
			for(int i = 0; i < materials.Length; ++i) {
				materials[i].SetTexture("_CubemapAlternate", GetCubemapTexture());
				materials[i].SetFloat( "_CubemapAlternateMipCount", GetMipCount());
				materials[i].SetFloat( "_CubemapAlternateMix", mix);

				materials[i].SetVector( "_CubemapAlternatePosition", transform.position);
				materials[i].SetVector( "_CubemapAlternateOrientation", GetOrientation());
				materials[i].SetVector( "_CubemapAlternateInverseOrientation", GetInverseOrientation());
				
				if(enable_reflection_parallax) {
					materials[i].SetVector( "_CubemapAlternateBoxMin", GetMinBounds() );
					materials[i].SetVector( "_CubemapAlternateBoxMax", GetMaxBounds() );
				}
				else {
					materials[i].SetVector( "_CubemapAlternateBoxMin", Vector3.zero );
					materials[i].SetVector( "_CubemapAlternateBoxMax", Vector3.zero );
				}
			}
		}
	}
	
	/// <summary>
	/// Points every material under dynamic_object at this node through the primary _Cubemap
	/// properties and zeroes _CubemapAlternateMix; it neither reads nor updates the static link
	/// map.
	/// </summary>
	public void LinkToDynamicObject (GameObject dynamic_object, bool enable_reflection_parallax) {
		enable_reflection_parallax = enable_reflection_parallax && m_Settings.m_ParallaxType == ReflectionSettings.eParallaxType.CUBOID;

		Renderer[] renderers = dynamic_object.GetComponentsInChildren<Renderer>();

		foreach( Renderer renderer in renderers ) {
			Material[] materials = renderer.materials;

			for(int i = 0; i < materials.Length; ++i) {
				materials[i].SetTexture("_Cubemap", GetCubemapTexture());
				materials[i].SetVector( "_CubemapPosition", transform.position);
				materials[i].SetFloat("_CubemapMipCount",GetMipCount());
				materials[i].SetFloat( "_CubemapAlternateMix", 0.0f);

				materials[i].SetVector( "_CubemapOrientation", GetOrientation());
				materials[i].SetVector( "_CubemapInverseOrientation", GetInverseOrientation());
				
				if(enable_reflection_parallax) {
					materials[i].SetVector( "_CubemapBoxMin", GetMinBounds() );
					materials[i].SetVector( "_CubemapBoxMax", GetMaxBounds() );
				}
				else {
					materials[i].SetVector( "_CubemapBoxMin", Vector3.zero );
					materials[i].SetVector( "_CubemapBoxMax", Vector3.zero );
				}
			}
		}
	}

	/// <summary>
	/// The size is scaled on the node's own axes, as GetMinBounds does, then rotated and made
	/// positive per axis. Example: size (2,1,1) rotated 90 degrees about Y gives (1,1,2).
	/// </summary>
	private Vector3 TransformedLinkSize() {
		Vector3 localBounds = m_LinkBounds.max - m_LinkBounds.min;
		localBounds.Scale(transform.localScale);
		localBounds = transform.rotation * localBounds;
		localBounds.x = Mathf.Abs(localBounds.x);
		localBounds.y = Mathf.Abs(localBounds.y);
		localBounds.z = Mathf.Abs(localBounds.z);
		return localBounds;
	}

	/// <summary>
	/// The link box in world space: centred at the local centre offset, scaled and rotated as
	/// GetMinBounds does, from the position.
	/// </summary>
	private Bounds TransformedLinkBox() {
		return new Bounds(transform.rotation * Vector3.Scale(m_LinkBounds.center, transform.localScale) + transform.position, TransformedLinkSize());
	}

	public bool ContainsPoint(Vector3 position) {
		Bounds linkBox = TransformedLinkBox();

		return linkBox.Contains(position);
	}

	/// <summary>
	/// Claims each renderer whose world bounds intersect the link box, except the node's own, and
	/// writes this node's cubemap properties into its materials. A renderer held by another node
	/// moves only if this node is strictly closer. Called at Start, on a dynamic node's first
	/// Render and by ReflectionManager's override pass.
	/// </summary>
	public void LinkToStaticGeometry(bool enable_reflection_parallax = true) {
		enable_reflection_parallax = enable_reflection_parallax && m_Settings.m_ParallaxType == ReflectionSettings.eParallaxType.CUBOID;

		if ( m_LinkBounds.size.sqrMagnitude > 0.0f ) {
			// Scans every active Renderer in the scene on each call.
			Renderer [] renderers = GameObject.FindObjectsOfType( typeof(Renderer) ) as Renderer[];
			Bounds linkBox = TransformedLinkBox();
			
			foreach ( Renderer renderer in renderers ) {
				if ( linkBox.Intersects(renderer.bounds) && renderer != GetComponent<Renderer>() ) {
					ReflectionNode existing_reflection = null;
					// Compares squared distances between transform positions; a tie keeps the
					// existing node. Example: 3 units from this node, 2 from the existing one
					// gives 9 >= 4, so it is skipped.
					if( ReflectionManager.mStaticLinkMap.TryGetValue(renderer, out existing_reflection) && existing_reflection != this ) {
						float proposed_distance = (renderer.transform.position - transform.position).sqrMagnitude;
						float existing_distance = (renderer.transform.position - existing_reflection.transform.position).sqrMagnitude;
						if(proposed_distance >= existing_distance) {
							continue;
						}
					}
					// Recorded before materials are checked, so the claim stands even if every
					// material is skipped below.
					ReflectionManager.mStaticLinkMap[renderer] = this;

					Material [] materials = renderer.materials;

					for ( int i = 0; i < materials.Length; ++i ) {

						Cubemap target_cube = GetCubemapTexture();

						if(target_cube == null)
							continue;

						// With overriding off, a material that already has a _Cubemap is left
						// alone, unless this node linked it (a dynamic node relinks its new target).
						if(!m_Settings.m_OverrideExistingCubemaps && existing_reflection != this && materials[i].GetTexture( "_Cubemap" ) != null)
							continue;

						materials[i].SetTexture("_Cubemap", target_cube);
						materials[i].SetVector( "_CubemapPosition", transform.position);

						if(enable_reflection_parallax) {
							materials[i].SetVector( "_CubemapBoxMin", GetMinBounds() );
							materials[i].SetVector( "_CubemapBoxMax", GetMaxBounds() );
						}
						else {
							materials[i].SetVector( "_CubemapBoxMin", Vector3.zero );
							materials[i].SetVector( "_CubemapBoxMax", Vector3.zero );
						}
						materials[i].SetVector( "_CubemapOrientation", GetOrientation());
						materials[i].SetVector( "_CubemapInverseOrientation", GetInverseOrientation());
						materials[i].SetFloat( "_CubemapMipCount", GetMipCount());
						materials[i].SetFloat( "_CubemapAlternateMix", 0.0f);
					}
				}
			}
		}
	}

	public Vector4 GetOrientation() {
		return new Vector4(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
	}

	public Vector4 GetInverseOrientation() {
		Quaternion inverse_quat = Quaternion.Inverse( transform.rotation );
		return new Vector4(inverse_quat.x, inverse_quat.y, inverse_quat.z, inverse_quat.w);
	}

	/// <summary>
	/// Local minimum scaled, rotated, then offset by position. Corners aren't re-sorted: a
	/// 180-degree turn about Y makes min.x and min.z exceed those of GetMaxBounds.
	/// </summary>
	public Vector3 GetMinBounds() {
		Vector3 minBounds = m_LinkBounds.min;
		minBounds.Scale(transform.localScale);
		return transform.rotation * minBounds + transform.position;
	}


	public Vector3 GetMaxBounds() {
		Vector3 maxBounds = m_LinkBounds.max;
		maxBounds.Scale(transform.localScale);
		return transform.rotation * maxBounds + transform.position;
	}

	/// <summary>
	/// Floor of log2 of the face width: 512 gives 9, 100 gives 6. Zero without mips, for dynamic
	/// nodes (their cubemap has no mips) or with no cubemap.
	/// </summary>
	public float GetMipCount() {
		
        if ( !HasMipMap() || m_Dynamic ||  GetCubemapTexture() == null ) {
            return 0.0f;
        }

		return Mathf.Floor(Mathf.Log( GetCubemapTexture().width, 2.0f));
	}
	
	
	/// <summary>
	/// BOX_FILTER rebuilds mips with Apply(true) only after FRAME_BUNKER generation and otherwise
	/// succeeds without touching the cubemap; NONE succeeds; anything else logs an error and fails.
	/// </summary>
	public static bool GenerateMips(ReflectionSettings.eMipType algorithm, Cubemap target, Camera camera, ReflectionSettings.eGenerationType generation_type) {
		
		switch ( algorithm ) {
		
			case ReflectionSettings.eMipType.BOX_FILTER: {
				
				if(generation_type == ReflectionSettings.eGenerationType.FRAME_BUNKER) {
					target.Apply( true );
				}
				
				return true;
			}
			
			case ReflectionSettings.eMipType.NONE: {
				return true;
			}
			
			default: {
				Debug.LogError("Invalid generation algorithm selected");
				return false;
			}
			
		}
					
	}

	public static bool RenderCubemap(ReflectionSettings.eGenerationType algorithm, Cubemap target, Camera camera) {
		
		switch ( algorithm ) {
		
			case ReflectionSettings.eGenerationType.UNITY_DEFAULT:
			case ReflectionSettings.eGenerationType.UNITY_OVERSAMPLE: {
				// Face mask 63 has all six low bits set, so every face is rendered.
				return camera.RenderToCubemap ( target, 63 );
				
			}
			
			case ReflectionSettings.eGenerationType.FRAME_BUNKER: { 
				return RenderFrameBunkerCubemap(target, camera);
			}
			
			default: {
				Debug.LogError("Invalid generation algorithm selected");
				return false;
			}
			
		}
					
	}
	
	/// <summary>
	/// Only UNITY_SMOOTH_EDGES changes the cubemap; every other value, FRAME_BUNKER included,
	/// succeeds with no work, so this never returns false.
	/// </summary>
	public static bool SmoothEdges(ReflectionSettings.eSmoothingType algorithm, Cubemap target) {
	
		switch ( algorithm ) {
		
			case ReflectionSettings.eSmoothingType.UNITY_SMOOTH_EDGES: {
				target.SmoothEdges();
				return true;
			}
			
			default: {
				return true;
			}
		}
	
	}
	
	private static bool RenderFrameBunkerMips(Cubemap destination_cubemap, Camera camera) {
		destination_cubemap.Apply( false );
		
		Mesh sphere_mesh = Resources.Load("InsideOutSphere", typeof(Mesh)) as Mesh;
		if ( sphere_mesh == null ) {
			Debug.LogError("Missing InsideOutSphere");
		}
		
		Shader shader = Shader.Find( "Hidden/MirrorBlurCubemap" );
		Texture2D random_vectors = Resources.Load("RandomVectors.png", typeof(Texture2D)) as Texture2D;
		
		Material blur_mat = new Material( shader );
		blur_mat.SetTexture("_Cubemap",destination_cubemap);
		blur_mat.SetTexture("_RandomVectors",random_vectors);
		blur_mat.SetFloat("_SpecPower",1.0f);
		blur_mat.hideFlags = HideFlags.DontSave;
		
		camera.nearClipPlane = 0.010f;
		camera.farClipPlane = 1.1f;
		
		for ( int mip  = 1; (destination_cubemap.width >> mip)>0; ++mip) {
			for ( int face = 0; face < 6; ++face ) {
				// begin cubemap face render
				BeginCubeFaceRender ( destination_cubemap, (CubemapFace)face, mip, camera, false );
				
				Graphics.DrawMesh( sphere_mesh, camera.transform.position, Quaternion.identity, blur_mat, 0, camera );
				camera.Render();
				// end cubemap face render
				
				EndCubeFaceRender ( destination_cubemap, (CubemapFace)face, mip, camera, false );
			}
		}
		
		destination_cubemap.Apply( false );
		return true;
	}
	
	/// <summary>
	/// Per face, Begin binds a temporary texture and face view matrix, the camera renders, and End
	/// copies the pixels into mip 0. Apply(false) then uploads without rebuilding mips, which
	/// GenerateMips does later.
	/// </summary>
	private static bool RenderFrameBunkerCubemap(Cubemap destination_cubemap, Camera camera) {
		for ( int i = 0; i < 6; ++i ) {
			// begin cubemap face render
			BeginCubeFaceRender ( destination_cubemap, (CubemapFace)i, 0, camera );
			
			camera.Render();
			
			// end cubemap face render
			EndCubeFaceRender ( destination_cubemap, (CubemapFace)i, 0, camera );
		}
		
	
		destination_cubemap.Apply( false );
		return true;
	}
	
    
	/// <summary>
	/// Face edge is the width shifted right by the mip level: 512 at mip 2 gives 128. The
	/// 16-bit-depth temporary texture is also made active.
	/// </summary>
	private static void BeginCubeFaceRender( Cubemap target, CubemapFace face, int mip_level, Camera camera, bool anti_alias = true ) {
		int size = (target.width >> mip_level);
        camera.targetTexture = RenderTexture.GetTemporary(size, size, 16);
        RenderTexture.active = camera.targetTexture;

		// The face rotation, first axis negated, times a translation by minus the camera position,
		// forms the world-to-camera matrix until End resets it.
		Matrix4x4 view_rotation_face = ReflectionManager.SetOrthoNormalBasisInverse( -ReflectionManager.kCubemapOrthoBases[(int)face*3], ReflectionManager.kCubemapOrthoBases[(int)face*3+1], ReflectionManager.kCubemapOrthoBases[(int)face*3+2]);
		Matrix4x4 translationMatrix = Matrix4x4.TRS( -camera.transform.position, Quaternion.identity, Vector3.one );
		
		camera.worldToCameraMatrix = (view_rotation_face * translationMatrix);
	}

	private static void EndCubeFaceRender( Cubemap target, CubemapFace face, int mip_level, Camera camera, bool anti_alias = true ) {


		int size = (target.width >> mip_level);
        Texture2D pixels = new Texture2D(size, size );
		// Read to texture
        RenderTexture.active = camera.targetTexture;
        pixels.ReadPixels(new Rect(0, 0, size, size), 0, 0, false);
        pixels.Apply();

        target.SetPixels(pixels.GetPixels(), face, mip_level);
		// Frees the temporary textures and resets the view matrix so the camera follows its
		// transform for the next face.
		Destroy (pixels);
        RenderTexture.ReleaseTemporary(camera.targetTexture);
		camera.targetTexture = null;
		camera.ResetWorldToCameraMatrix();
	}

	/// <summary>
	/// Returns false at the first failing stage; the temporary camera is destroyed on every path.
	/// </summary>
	public bool Render() {
		Cubemap target_cube = GetCubemapTexture();
		// Fails when no cubemap is available and either a custom target is selected or settings
		// are missing.
		if((m_UseCustomTarget || m_Settings == null) && target_cube == null) {
			Debug.LogError("Settings or custom target must be specified");
			return false;
		}


		// Dynamic
		if(m_Dynamic && m_DynamicTarget == null ) {
			// On a dynamic node's first render, a mip-less cubemap copying the current target's
			// width and format replaces both target fields and static geometry is relinked to it,
			// so a starting cubemap is required.
			m_DynamicTarget = new Cubemap (target_cube.width, target_cube.format, false);
			
			m_Target = m_DynamicTarget;
			m_CustomTarget = m_DynamicTarget;
			
			target_cube = m_DynamicTarget;
			
			LinkToStaticGeometry();
		}
		
		GameObject camera_obj = ReflectionManager.GetCubemapCamera();
		if ( m_Settings.m_Background != null ) {
			camera_obj.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
			
			if(!camera_obj.GetComponent<Skybox>()) {
				camera_obj.AddComponent<Skybox>();
			}
			camera_obj.GetComponent<Skybox>().material = m_Settings.m_Background;
		}
		// Placed at the node, or at its renderer's bounds centre when it has one.
		camera_obj.transform.position = transform.position;
		if(GetComponent<Renderer>()) {
			camera_obj.transform.position = GetComponent<Renderer>().bounds.center;
		}
		camera_obj.transform.rotation = Quaternion.identity;
		camera_obj.GetComponent<Camera>().fieldOfView = ReflectionManager.GetCameraFov(m_Settings.m_SmoothingAlgorithm, m_Settings.m_Size);
		camera_obj.GetComponent<Camera>().aspect = 1;
		camera_obj.GetComponent<Camera>().cullingMask = m_Settings.m_LayerMask;
		camera_obj.GetComponent<Camera>().renderingPath = m_Settings.m_RenderingPath;
		camera_obj.GetComponent<Camera>().farClipPlane = 4000.0f;
		
		
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		// Detaches the node's own mesh so it stays out of its own cubemap, restoring it before the
		// result check; a MeshFilter is required.
		Mesh temp = meshFilter.sharedMesh;
		meshFilter.sharedMesh = null;
		bool rendering_ok = RenderCubemap ( m_Settings.m_GenerationAlgorithm, target_cube, camera_obj.GetComponent<Camera>() );
		meshFilter.sharedMesh = temp;
		if ( rendering_ok == false) {
			Debug.Log("Failed to RenderToCubemap");
			DestroyImmediate( camera_obj );
			return false;
		}
		
		
		bool generating_mips_ok = GenerateMips ( m_Settings.m_MipAlgorithm, target_cube, camera_obj.GetComponent<Camera>(), m_Settings.m_GenerationAlgorithm );
		if ( generating_mips_ok == false) {
			Debug.Log("Failed to GenerateMips");
			DestroyImmediate( camera_obj );
			return false;
		}
		
		
		bool smoothing_edges_ok = SmoothEdges ( m_Settings.m_SmoothingAlgorithm, target_cube );
		if ( smoothing_edges_ok == false) {
			Debug.Log("Failed to SmoothEdges");
			DestroyImmediate( camera_obj );
			return false;
		}
		
		DestroyImmediate( camera_obj );
		
		return true;
	}
}
