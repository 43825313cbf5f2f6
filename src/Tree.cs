/*
 * Gives each tree a random gray tint between 0.65 and 0.85 at Start. A property block is used, so
 * trees sharing a material still differ.
 */
using UnityEngine;

public class Tree : MonoBehaviour {

    private MaterialPropertyBlock materialProperty;
	// Use this for initialization
	void Start () {
		float rand = Random.Range(.65f, .85f);
		Color c = new Color(rand, rand, rand, 1);
		materialProperty = new MaterialPropertyBlock();
		materialProperty.AddColor("_Color", c);
		GetComponent<Renderer>().SetPropertyBlock(materialProperty);
	}
}
