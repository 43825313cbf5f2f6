using UnityEngine;

/// <summary>
/// Base of the game's managers. T.i looks for the T in the scene the first time it is asked and
/// keeps the answer, so it still answers while that object is switched off (the title and game
/// managers switch each other off); a destroyed one is looked for again.
/// </summary>
public class SingletonScript<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T i
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(T)) as T;
			}
			return instance;
		}
	}

	/// <summary>
	/// True only while an active T is in the scene; the game manager, switched off on the title
	/// screen, does not exist there.
	/// </summary>
	public static bool Exists()
	{
		T found = FindObjectOfType(typeof(T)) as T;
		if (found != null)
		{
			instance = found;
		}
		return found != null;
	}

	/// <summary>
	/// The engine sends OnLevelWasLoaded(int) after each scene load; this form receives it.
	/// </summary>
	public virtual void OnLevelWasLoaded()
	{
	}
}
