/*
 * Name and score pair, serializable so it can be stored.
 */
using System;

[Serializable]
public class WeeklyScore
{
	public WeeklyScore ()
	{
	}
	
	public string name;
	public int score;	
}
