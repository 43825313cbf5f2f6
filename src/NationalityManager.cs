/*
 * Holds a fixed list of nationality names and maps an index to its name and to its offset in a
 * flag sheet laid out six flags per row. The instance property finds the component in the scene on
 * first use and caches it until the component is disabled.
 */
using UnityEngine;

public class NationalityManager : MonoBehaviour {
	private string[] countries = new string[]{
		"Germany",
"Russia",
"Austria",
"United States",
"United Kingdom",
"Japan",
"Greece",
"Israel",
"Spain",
"Italy",
"China",
"Canada",
"Netherlands",
"Bouvet Island",
"Sweden",
"Portugal",
"Bulgaria",
"Belgium",
"Denmark",
"Latvia",
"?????",
"Poland",
"Slovenia",
"Thailand",
"Angola",
"Jordan",
"Iran",
"Saudi Arabia",
"Cuba",
"Cyprus",
"New Zealand",
"Niger",
"Bolivia",
"Brazil",
"Algeria",
"Liberia",
"South Africa",
"Nigeria",
"Saint Vincent",
"Pakistan",
"South Korea",
"Vietnam"
	};
	
	#region Statics
	
	private static NationalityManager _instance = null;
    public static NationalityManager instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(NationalityManager)) as NationalityManager;
                if (_instance == null) {
                    Debug.Log(
                        "Could not locate an NationalityManager object.  You have to have exactly one NationalityManager in the scene.");
                }
            }
            return _instance;
        }
    }

    void OnDisable() {
        _instance = null;
    }
	
	#endregion
	
	public string NationalityNameForNum(int num){
		// num must lie in 0 to NationalityCount() - 1.
		return countries[num];
	}
	
	public Vector2 FlagOffsetsForNum(int num){
		int x = num;
		int y = 0;
		// Splits num into a column and a row: num 14 gives x 2 and y 2, so the offset is about
		// (170.67, 146.29).
		while (x >= 6){
			x -= 6;
			y++;
		}
		
		return new Vector2(x * 85.3333333f, y * 73.14285705f);
	}
	
	public int NationalityCount(){
		return countries.Length;
	}
}
