/*
 * Multiplies two textures into one 512 by 512 texture using a camera that stays disabled between
 * uses. CombineTextures creates the render texture on first use and starts a coroutine that
 * enables the camera and renders it by hand. During that render, OnPostRender draws a full-view
 * quad with the multiply material over the first two textures in the list. The result is read back
 * into a new Texture2D and sent, paired with the player, to callbackObj through a CombinedTexture
 * message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CombineTexturesCamera : MonoBehaviour {
	List<Texture2D> texturesToCombine;
	Material material;
	RenderTexture renderTexture;
	Camera cam;
	int textureSize = 512;
	bool processing;
	

	void Awake () {
		material = new Material(Shader.Find("Unlit/Multiply"));
		renderTexture = new RenderTexture(textureSize,textureSize,0);
		cam = GetComponent<Camera>();
		cam.enabled = false;
	}

	public void CombineTextures (List<Texture2D> textures, GameObject callbackObj, MultipartCharacter player) {
		if (!renderTexture.IsCreated()) {
			renderTexture.Create();
			cam.targetTexture = renderTexture;
    	}

		StartCoroutine(CombineTexturesHelper(textures, callbackObj, player));
	}

	IEnumerator CombineTexturesHelper (List<Texture2D> textures, GameObject callbackObj, MultipartCharacter player) {
		while (processing) {
			yield return null;
		}

		Texture2D combinedTex = new Texture2D(textureSize,textureSize,TextureFormat.ARGB32,false);

		processing = true;
		cam.enabled = true;
		texturesToCombine = textures;
		cam.Render();
		RenderTexture.active = renderTexture;
		combinedTex.ReadPixels(new Rect(0,0,textureSize,textureSize), 0, 0);
        combinedTex.Apply();
        RenderTexture.active = null;
        callbackObj.SendMessage("CombinedTexture", new Pair<MultipartCharacter,Texture2D>(player, combinedTex));
        cam.enabled = false;
        renderTexture.DiscardContents();
		// This clears the caller's own list, since texturesToCombine is the same reference that
		// was passed in.
		texturesToCombine.Clear();
		processing = false;
	}

	void OnPostRender () {
		if (cam.targetTexture == null || texturesToCombine == null) {
			return;
		}

		// With these arguments only the depth buffer is cleared; the colour argument is not
		// applied.
		GL.Clear(true, false, new Color(0.0f,0.0f,0.0f,0.0f));
		GL.PushMatrix();
		GL.LoadOrtho();

		// Only the first two entries are used, so the list needs at least two textures.
		material.SetTexture("_MainTex", texturesToCombine[0]);
		material.SetTexture("_SecondTex", texturesToCombine[1]);
		material.SetPass(0);

		GL.Begin(GL.QUADS);
		GL.TexCoord2(0,0);
		GL.Vertex3(0,0,-1);
		GL.TexCoord2(0,1);
		GL.Vertex3(0,1,-1);
		GL.TexCoord2(1,1);
		GL.Vertex3(1,1,-1);
		GL.TexCoord2(1,0);
		GL.Vertex3(1,0,-1);
		GL.End();

		GL.PopMatrix();
	}
}
