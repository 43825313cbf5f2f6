/*
 * Collects score bonuses by name in a list that Awake creates, merging repeats so that each name
 * appears once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ScoreBonus
{
	public string name;
	public int amount;
	
	public ScoreBonus(string n, int a)
	{
		name = n;	
		amount = a;
	}
}

public class BonusManager : SingletonScript<BonusManager>
{
	private List<ScoreBonus> bonuses;

	public List<ScoreBonus> Bonuses
	{
		get
		{
			return bonuses;	
		}
	}
	
	void Awake()
	{
		bonuses = new List<ScoreBonus>();	
	}
	
	public void Reset()
	{
		bonuses.Clear();
	}
	
	/// <summary>
	/// A matching name adds to the existing amount: AddBonus(x, 10) then AddBonus(x, 5) leaves one
	/// entry of 15.
	/// </summary>
	public void AddBonus(string name, int amount)
	{
		foreach(ScoreBonus b in bonuses)
		{
			if(b.name == name)
			{
				b.amount += amount;
				return;
			}
		}
		
		bonuses.Add(new ScoreBonus(name, amount));
	}
}
