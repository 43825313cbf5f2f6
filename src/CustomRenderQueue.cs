/*
 * Sets the render queue on all materials of the renderers on this object and its descendants once
 * at Start, then removes itself.
 */
using UnityEngine;

public class CustomRenderQueue : MonoBehaviour {
	public int queue = 3001;

	void Start () {
		SetQueue(transform, queue);
		Destroy(this);
	}
	
	public void SetQueue(Transform trans, int q){
		if(trans.GetComponent<Renderer>()){
			// Renderer.materials returns this renderer's own material instances, so shared
			// material assets keep their queue.
			foreach(Material mat in trans.GetComponent<Renderer>().materials){
				mat.renderQueue = q;
			}
		}
		foreach (Transform child in trans) {
			SetQueue(child, q);
		}		
	}
}
