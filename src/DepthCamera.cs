/*
 * Holds a shadows camera reference and looks up an unlit texture shader on Awake.
 */
using UnityEngine;

public class DepthCamera : MonoBehaviour
{
    public bool visible;
	
    public Camera playerShadowsCamera;
	
	Shader replacementShader;
	
	void Awake()
	{
		replacementShader=Shader.Find("Unlit/Texture");
	}
}
