/*
 * A serializable store entry that holds its type, IDs, cost, stars, unlock state and icon.
 */
using UnityEngine;

[System.Serializable]
public class StoreItem {
	public StoreItemType type;
	public string name;
	public int id;
	public int displayID;
	public int cost;
	public int stars;
	public bool isNew = true;
	public bool unlocked;
	public Texture2D icon;
}
