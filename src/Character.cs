/*
 * Data asset holding a character's body texture, id, cost, two names and three numeric ratings,
 * each with a default.
 */
using UnityEngine;

public class Character : ScriptableObject
{
	public Texture2D bodyTexture;
	public int id = 1000;
	public int cost = 500;
	public string playerName = "Base";
	public string teamName = "Base";
	public int speed = 50;
	public int agression = 50;
	public int accuracy = 50;
}
