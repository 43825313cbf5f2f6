using UnityEngine;

public class Script : MonoBehaviour {
	/// <summary>
	/// A typed Instantiate: cloning a component gives the clone's component of the same type.
	/// </summary>
	public static new T Instantiate<T>(T original) where T : Object {
		return (T)Object.Instantiate((Object)original);
	}
}
