/*
 * Lets the player drag this object and reports the release as a click. A coroutine watches input
 * and starts a drag on a fresh press that hits this object. While dragging, Update keeps the
 * object under the pointer, and releasing calls InputUp(true).
 */
using UnityEngine;
using System.Collections;

public class Grabbable : MonoBehaviour {
	
	private bool clicking = false;
	
	void Start() {
		StartCoroutine(HandleInput());
	}
	
	IEnumerator HandleInput() {
		var mainCamera = GameObject.FindWithTag("MainCamera").GetComponent< Camera >();
		
		while(true) {
			while(!Inputx.InputDown()) {
				yield return null;
			}
			
			Ray touchRay = mainCamera.ScreenPointToRay(Inputx.InputPosition());
			
			// Only this object's own layer is tested, so objects on other layers can't block or
			// take the press.
			LayerMask layerMask = 1 << gameObject.layer;
			RaycastHit hitDetails;
			if(Physics.Raycast(touchRay, out hitDetails, Mathf.Infinity, layerMask) && Inputx.InputDownStart()) {
				if(hitDetails.transform.gameObject == gameObject) {
					InputDown();
				} else if(clicking) {
					InputUp(false);
				}
			}
			
			while(Inputx.InputDown()) {
				yield return null;
			}
			
			if(clicking) {
				InputUp(true);
			}
		}
	}
	
	void Update() {
		if(clicking) {
			var camera = GameObject.FindWithTag("MainCamera").GetComponent< Camera >();
			var inputPosition = Inputx.InputPosition();
			// Depth is 4% of the clip range, e.g. near 0.3 and far 1000 put the object about 40
			// units from the camera.
			Vector3 trueInputPosition = camera.ScreenToWorldPoint(new Vector3(inputPosition.x, inputPosition.y, (camera.farClipPlane - camera.nearClipPlane) * 0.04f));
			
			transform.position = new Vector3(trueInputPosition.x, trueInputPosition.y, trueInputPosition.z);
			GetComponent< Rigidbody >().velocity = Vector3.zero;
		}
	}
	
	public virtual void InputDown() {
		clicking = true;
	}
	
	public virtual void InputUp(bool finished) {
		clicking = false;
		gameObject.BroadcastMessage("ClickedButton", SendMessageOptions.DontRequireReceiver);
	}
}
