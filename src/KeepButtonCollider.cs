/*
 * Answers HideButton messages by calling Utilityx.SetCollider with true on this transform.
 */
using UnityEngine;

public class KeepButtonCollider : MonoBehaviour {
	void HideButton() {
		Utilityx.SetCollider(transform, true);
	}
}
