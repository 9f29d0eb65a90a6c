// Stand-in for the PlayerPrefsX array helper: int and float arrays kept in PlayerPrefs under the
// same key, as comma-separated text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetIntArray(string key, int[] intArray)
	{
		PlayerPrefs.SetString(key, string.Join(",", intArray.Select(i => i.ToString(CultureInfo.InvariantCulture))));
		return true;
	}

	public static int[] GetIntArray(string key) => Items(key).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();

	public static bool SetFloatArray(string key, float[] floatArray)
	{
		PlayerPrefs.SetString(key, string.Join(",", floatArray.Select(f => f.ToString("R", CultureInfo.InvariantCulture))));
		return true;
	}

	public static float[] GetFloatArray(string key) => Items(key).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();

	static string[] Items(string key) => PlayerPrefs.GetString(key).Split(',', StringSplitOptions.RemoveEmptyEntries);
}
