// Stand-in for the Unify-wiki ArrayPrefs script PlayerPrefsX v1 (not the maker's code): arrays kept in UnityEngine.PlayerPrefs as one string, items joined by a separator.
using System;
using System.Globalization;
using UnityEngine;

public class PlayerPrefsX
{
	const char DefaultSeparator = '\n';

	public static void SetStringArray(string key, string[] value)
	{
		SetStringArray(key, DefaultSeparator, value);
	}

	public static void SetStringArray(string key, char separator, string[] value)
	{
		PlayerPrefs.SetString(key, string.Join(separator.ToString(), value));
	}

	public static string[] GetStringArray(string key)
	{
		return GetStringArray(key, DefaultSeparator);
	}

	// A missing key or an empty string gives an empty array.
	public static string[] GetStringArray(string key, char separator)
	{
		string stored = PlayerPrefs.GetString(key, "");
		return stored.Length == 0 ? new string[0] : stored.Split(separator);
	}

	public static void SetIntArray(string key, int[] value)
	{
		PlayerPrefs.SetString(key, string.Join(",", Array.ConvertAll(value, i => i.ToString(CultureInfo.InvariantCulture))));
	}

	public static int[] GetIntArray(string key)
	{
		return Array.ConvertAll(GetStringArray(key, ','), s => int.Parse(s, CultureInfo.InvariantCulture));
	}
}
