using UnityEngine;

/// <summary>
/// Bobs its object up and down about where it was when enabled, and puts it back there when
/// disabled.
/// </summary>
public class Bobber : MonoBehaviour {
	public float height = 0.1f;
	public float speed = 1;
	Vector3 startPosition;
	float timer;
	
	void OnEnable(){
		startPosition = transform.localPosition;
		timer = 0;
	}
	
	void OnDisable(){
		transform.localPosition = startPosition;
	}
	
	void Update(){
		timer += Time.deltaTime;
		transform.localPosition = startPosition + Vector3.up * (Mathf.Sin(timer * speed * Mathf.PI * 2) * height);
	}
}
