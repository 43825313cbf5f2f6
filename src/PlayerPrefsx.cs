using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// PlayerPrefs under the same raw keys, so callers may test them with PlayerPrefs.HasKey. An int array is
/// stored as one comma-separated string; a missing one reads as empty.
/// </summary>
public static class PlayerPrefsx {
	public static int GetInt(string key) {
		return PlayerPrefs.GetInt(key);
	}
	
	public static int GetInt(string key, int defaultValue) {
		return PlayerPrefs.GetInt(key, defaultValue);
	}
	
	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}
	
	public static string GetString(string key) {
		return PlayerPrefs.GetString(key);
	}
	
	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}
	
	public static int[] GetIntArray(string key) {
		string stored = PlayerPrefs.GetString(key, "");
		if(stored.Length == 0) return new int[0];
		return Array.ConvertAll(stored.Split(','), s => int.Parse(s, CultureInfo.InvariantCulture));
	}
	
	public static void SetIntArray(string key, int[] values) {
		PlayerPrefs.SetString(key, string.Join(",", Array.ConvertAll(values, v => v.ToString(CultureInfo.InvariantCulture))));
	}
}
