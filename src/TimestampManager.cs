/*
 * Records named moments and reports how long ago they happened. StampTime saves the current time
 * under six PlayerPrefsx keys per name and caches it. The lookups check the cache first and
 * otherwise rebuild the stamp from those keys, caching the result so later calls skip storage.
 * Precision is whole seconds of local time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TimestampManager : SingletonScript<TimestampManager>
{
	private Dictionary<string, Timestamp> stampDict;
	
	void Awake()
	{
		stampDict = new Dictionary<string, Timestamp>();
	}
	
	public void StampTime(string name)
	{
		Timestamp ts = new Timestamp(name);
		ts.Save();
		
		stampDict[name] = ts;
	}
	
	/// <summary>
	/// Returns -1 when the name is neither cached nor stored. For example, a stamp made at 10:00:00
	/// and read at 10:02:30.6 gives 150.6 seconds, which Convert.ToInt32 rounds to 151.
	/// </summary>
	public int SecondsSinceStamp(string name)
	{
		if(stampDict.ContainsKey(name))
		{
			DateTime now = System.DateTime.Now;
			DateTime stampTime = stampDict[name].DateTime();
			TimeSpan ts = now.Subtract(stampTime);
			return Convert.ToInt32(ts.TotalSeconds);
		} else if(PlayerPrefs.HasKey("LastYear" + name))
		{
			//we don't have one in memory, load it from disk
			DateTime now = System.DateTime.Now;
			// Each part falls back to the same part of now if only its own key is missing.
			int year = PlayerPrefsx.GetInt("LastYear" + name, now.Year);
			int month = PlayerPrefsx.GetInt("LastMonth" + name, now.Month);
			int day = PlayerPrefsx.GetInt("LastDay" + name, now.Day);
			int hour = PlayerPrefsx.GetInt("LastHour" + name, now.Hour);
			int minute = PlayerPrefsx.GetInt("LastMinute" + name, now.Minute);
			int second = PlayerPrefsx.GetInt("LastSecond" + name, now.Second);
			
			Timestamp ts = new Timestamp(name, second, minute, hour, day, month, year);
			stampDict[name] = ts;
			
			DateTime tsDT = ts.DateTime();
			
			return Convert.ToInt32((now-tsDT).TotalSeconds);
		}
		
		return -1;
	}
	
	/// <summary>
	/// Uses the same load-and-cache path as SecondsSinceStamp but returns the moment itself, or
	/// null after logging when no stamp exists.
	/// </summary>
	public DateTime? DateTimeForTimeStamp(String name)
	{
		if (stampDict.ContainsKey(name))
		{
			//we have one in memory
			return stampDict[name].DateTime();
		} else if(PlayerPrefs.HasKey("LastYear" + name))
		{
			//we don't have one in memory, load it from disk
			DateTime now = System.DateTime.Now;
			int year = PlayerPrefsx.GetInt("LastYear" + name, now.Year);
			int month = PlayerPrefsx.GetInt("LastMonth" + name, now.Month);
			int day = PlayerPrefsx.GetInt("LastDay" + name, now.Day);
			int hour = PlayerPrefsx.GetInt("LastHour" + name, now.Hour);
			int minute = PlayerPrefsx.GetInt("LastMinute" + name, now.Minute);
			int second = PlayerPrefsx.GetInt("LastSecond" + name, now.Second);
			
			Timestamp ts = new Timestamp(name, second, minute, hour, day, month, year);
			stampDict[name] = ts;
			
			return ts.DateTime();
		} else
		{
			Debug.Log("stamp doesn't exist! " + name);	
			
			return null;
		}
	}
	
	public class Timestamp
	{
		public string name;
		public int second;
		public int minute;
		public int hour;
		public int day;
		public int month;
		public int year;
		
		public Timestamp(string na, int s, int m, int h, int d, int mo, int y)
		{
			name = na;
			second = s;
			minute = m;
			hour = h;
			day = d;
			month = mo;
			year = y;	
		}
		
		/// <summary>
		/// Every field comes from one reading of DateTime.Now, so a stamp is a single moment.
		/// </summary>
		public Timestamp(string na)
		{
			name = na;
			System.DateTime now = System.DateTime.Now;
			second = now.Second;
			minute = now.Minute;
			hour = now.Hour;
			day = now.Day;
			month = now.Month;
			year = now.Year;
		}
		
		/// <summary>
		/// System.DateTime throws ArgumentOutOfRangeException if the stored parts do not form a
		/// valid date, for example month 13.
		/// </summary>
		public DateTime DateTime()
		{
			return new System.DateTime(year, month, day, hour, minute, second);	
		}
		
		/// <summary>
		/// Each key is a fixed prefix plus the stamp name, such as LastYear plus name, and the
		/// loaders in this class read these exact keys.
		/// </summary>
		public void Save()
		{
			PlayerPrefsx.SetInt("LastYear" + name, year);
			PlayerPrefsx.SetInt("LastMonth" + name, month);
			PlayerPrefsx.SetInt("LastDay" + name, day);
			PlayerPrefsx.SetInt("LastHour" + name, hour);
			PlayerPrefsx.SetInt("LastMinute" + name, minute);
			PlayerPrefsx.SetInt("LastSecond" + name, second);
		}
	}
}
