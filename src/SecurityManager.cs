/*
 * Holds a list of allowed domain prefixes and a helper that checks whether a lower-cased string
 * starts with any of them; Start returns at once in the editor.
 */
using UnityEngine;


public class SecurityManager : MonoBehaviour {

	public string[] domainsAllowed = new string[] { "http://studio.example", "http://www.studio.example", "http://studiogames.example", "http://www.studiogames.example"};
	
	void Start () {
		if(Application.isEditor)
			return;
	}

  private static bool StringBeginsWithAny(string str, string[] arr) {
    str = str.ToLower();
    foreach (var current in arr) {
      if (str.StartsWith(current)) {
        return true;
      }
    }
    return false;
  }
}
