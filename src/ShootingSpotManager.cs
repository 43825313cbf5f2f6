/*
 * Collects each loaded court's shooting spots, grouped by parent name and sorted by z position,
 * and returns random or indexed picks from a group. The cache is rebuilt on every court load
 * event. Unknown group names fall back to "Base Spots" for picks and return -1 for counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShootingSpotManager : SingletonScript<ShootingSpotManager> {
	public float CourtYPos {
		get {
			return courtYPos;
		}
	}

	private Dictionary<string, List<Transform>> spotsDict = new Dictionary<string, List<Transform>>();	
	private float courtYPos = 0.01f;

  void OnEnable() {
  	GameManager.loadedCourtEvent += loadedCourtEvent;
  }

  void OnDisable() {
  	GameManager.loadedCourtEvent -= loadedCourtEvent;
  }
  
  private void loadedCourtEvent(string sceneName){
  	spotsDict.Clear();
  	foreach(Transform spotGroup in Court.current.courtLocationsTransform){
  		List<Transform> currentTransformList = new List<Transform>();
  		foreach(Transform spot in spotGroup){
  			currentTransformList.Add(spot);
  		}
  		spotsDict[spotGroup.name] = currentTransformList;
  		// Sorting by z gives each group a fixed index order for SpotFromIndex and for previousSpot
  		// checks.
  		spotsDict[spotGroup.name].Sort(delegate(Transform a, Transform b){ return a.position.z.CompareTo(b.position.z);});
  	}
  }
  
  public int RandomSpotFrom(string name, int previousSpot = -1){
  	if(!spotsDict.ContainsKey(name)){
  		Debug.Log ("Can't find shooting spot named: " + name);
  		name = "Base Spots";
  	}
  	
 		// Groups of two spots or fewer always give index 0.
 		if(spotsDict[name].Count <= 2){
 			return 0;
 		}

  	// Random.Range with ints excludes the upper bound and starts at 1 here, so index 0 is never
  	// picked: 5 spots give 1 to 4.
  	int RandomNum = Random.Range(1, spotsDict[name].Count);
  	int safety = 0;
		// Picks again until the result differs from previousSpot, stopping after 1000 tries.
		while(RandomNum == previousSpot && safety < 1000){
			RandomNum = Random.Range(1, spotsDict[name].Count);
			safety++;
		}
		
		if(safety == 1000)
			Debug.Log ("hit safety with: " + name);
		return RandomNum;
	}
	
	public Transform SpotFromIndex(string name, int index){
		if(!spotsDict.ContainsKey(name)){
  		Debug.Log ("Can't find shooting spot named: " + name);
  		name = "Base Spots";
  	}
  	
  	if(index >= spotsDict[name].Count){
			Debug.Log (index + " is too big for " + name);
			return spotsDict[name][0];
		}

		return spotsDict[name][index];
	}
	
	public int SpotCount(string name){
		if(!spotsDict.ContainsKey(name)){
  		Debug.Log ("Can't find shooting spot named: " + name);
  		return -1;
  	}
  	
  	return spotsDict[name].Count;
	}
}
