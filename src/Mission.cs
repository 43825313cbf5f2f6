/*
 * Serializable data for one mission's target event, score and scope.
 */
using UnityEngine;

[System.Serializable]
public class Mission {
	public string description;
	public MissionEvent targetEvent;
	public string targetEventMetadata;
	public int targetScore;
	public MissionScope scope;

	public string id = "1-1";
}
