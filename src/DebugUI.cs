/*
 * Hides levelsRenderer on Awake and stays subscribed to LevelManager.loadedLevelsEvent only while
 * enabled; ShowLoadedLevelsHelper shows the renderer for four seconds, then hides it.
 */
using UnityEngine;
using System.Collections;

public class DebugUI : MonoBehaviour {
	// Assign references in the inspector
	public Renderer levelsRenderer;
	
	void OnEnable()
	{
		LevelManager.loadedLevelsEvent += loadedLevelsEvent;
	}
	void OnDisable()
	{
		LevelManager.loadedLevelsEvent -= loadedLevelsEvent;
	}

	// Use this for initialization
	void Awake () {
		levelsRenderer.enabled=false;	
	}
	void Start () {
	}
	void loadedLevelsEvent()
	{		
	}
	IEnumerator ShowLoadedLevelsHelper()
	{
		levelsRenderer.enabled=true;
		yield return new WaitForSeconds(4);
		levelsRenderer.enabled=false;
	}
}
