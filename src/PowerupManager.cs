/*
 * Picks a random power-up from weighted entries, each entry's percent acting as the width of a
 * slice of a 0 to 100 roll.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[Serializable]
public class PowerUp{
	public PowerUpType powerUp;
	public int percent;
	
	public PowerUp(PowerUpType type, int percentage){
		powerUp = type;
		percent = percentage;
	}
}

public class PowerupManager : SingletonScript<PowerupManager>{
	public List<PowerUp> arcadePowerups;	
	
	public AudioClip addTimeClip;
	
	public PowerUpType RandomPowerUp(List<PowerUp> powerUps, float increasePURand)
	{
		// A copy, so removing DunkPower below leaves the caller's list intact.
		var availablePowerups = new List<PowerUp>(powerUps);
		
		//no powerups were assigned to the level
		if(availablePowerups.Count == 0){
			Debug.Log("No available PUs to pick from!");
			return PowerUpType.None;
		}
		
		//just fake power-ups, don't show any
		if(availablePowerups.Count == 1 && availablePowerups[0].powerUp == PowerUpType.None) return PowerUpType.None;
			
		//max one dunk per level
		if(SingletonScript<PlayerManager>.i.MainPlayer.DunkPower > 0.99f) availablePowerups.RemoveAll(pu => pu.powerUp == PowerUpType.DunkPower);

		// The integer Range excludes its upper bound, so the roll is 0 to 100.
		int randomNum = UnityEngine.Random.Range(0, 101);
		int currentPercent = 0;
		
		foreach(PowerUp pu in availablePowerups){
			if(pu.powerUp == PowerUpType.None) continue;
			
			int newPercent = 0;
			newPercent = (int)(pu.percent * (1f + increasePURand));
			
			// Slices touch at both ends, so a roll on a boundary goes to the earlier entry.
			// Example: percents 30 and 20 with increasePURand 0.5 become 45 and 30; rolls 0 to 45
			// pick the first, 46 to 75 the second, higher rolls give None.
			if(currentPercent <= randomNum && currentPercent + newPercent >= randomNum){
				return pu.powerUp;
			} else {
				currentPercent += newPercent;
			}
		}
		
		return PowerUpType.None;
		
	}
}
