/*
 * Sets the object's height to 0.01 on Awake, keeping x and z.
 */
using UnityEngine;

public class AutoZeroYPosition : MonoBehaviour
{
	void Awake()
	{
		transform.position = new Vector3(transform.position.x, 0.01f, transform.position.z);
	}
}
