// Stand-in for the anti-cheat package's ObscuredPrefs: values kept in PlayerPrefs obscured, under
// obscured keys of their own, so that plain PlayerPrefs does not find them.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		const byte Mask = 0x5A;

		static string Obscure(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text).Select(b => (byte)(b ^ Mask)).ToArray());
		static string Reveal(string text) => Encoding.UTF8.GetString(Convert.FromBase64String(text).Select(b => (byte)(b ^ Mask)).ToArray());
		static string Key(string key) => Obscure("key:" + key);
		static string Read(string key) => HasKey(key) ? Reveal(PlayerPrefs.GetString(Key(key))) : null;

		public static bool HasKey(string key) => PlayerPrefs.HasKey(Key(key));

		public static void SetFloat(string key, float value) => PlayerPrefs.SetString(Key(key), Obscure(value.ToString("R", CultureInfo.InvariantCulture)));

		public static float GetFloat(string key, float defaultValue = 0) =>
			float.TryParse(Read(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : defaultValue;

		public static int GetInt(string key, int defaultValue = 0) =>
			int.TryParse(Read(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
	}
}
