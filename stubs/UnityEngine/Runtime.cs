// Stand-in for Unity's runtime services (UnityEngine.dll): time, input, screen, quality, prefs,
// scene loading, random numbers and logging, each reading what the Host sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static int touchCount => Host.touches.Count;
		public static Touch GetTouch(int index) => Host.touches[index];
		public static Vector3 acceleration => Host.acceleration;

		/// <summary>
		/// Follows the first touch, as on a phone.
		/// </summary>
		public static Vector3 mousePosition => Host.touches.Count > 0 ? Host.touches[0].position : Vector3.zero;

		/// <summary>
		/// An axis name that is not set gives 0 here, while Unity throws for an axis it does not
		/// know.
		/// </summary>
		public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out float v) ? v : 0;
	}

	public static class Screen
	{
		public static int width => Host.screenWidth;
		public static int height => Host.screenHeight;
	}

	public static class QualitySettings
	{
		public static int GetQualityLevel() => Host.qualityLevel;
	}

	public static class Application
	{
		public static int loadedLevel => Engine.scene;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Held in memory only and lost when the process ends, unlike Unity, which saves prefs
		/// between runs.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteAll() => prefs.Clear();
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
	}

	public class AsyncOperation
	{
		internal int buildIndex;

		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	public static class Random
	{
		/// <summary>
		/// Always seeded with 0, so each run gets the same numbers, while Unity seeds from the
		/// clock at startup.
		/// </summary>
		static System.Random random = new System.Random(0);

		public static float value => (float)random.NextDouble();
		public static void InitState(int seed) => random = new System.Random(seed);
	}

	public static class Debug
	{
		public static void Log(object message) => Host.log.WriteLine(message);
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawWireSphere(Vector3 center, float radius) => Host.gizmos.Add((color, center, radius));
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };

		/// <summary>
		/// Reaches 0.9 at the end of the next frame, and loads the scene, through the Host, at the
		/// end of the frame after.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			var load = new AsyncOperation { buildIndex = sceneBuildIndex };
			Engine.loads.Add(load);
			return load;
		}
	}
}
