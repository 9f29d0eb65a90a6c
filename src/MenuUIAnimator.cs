/*
 * Copies one challenge's settings into static fields, which outlive the scene change, then starts
 * an asynchronous load of loadingScene; LevelController.EndGame later reads levelNumber,
 * objectiveTypes, goalTime and pointsToReach, and the arrays are kept as passed, not copied.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Keeps the chosen challenge in statics for the loading screen, and opens it.
/// </summary>
public class MenuUIAnimator : MonoBehaviour {

	public static int whichScene;
	public static int levelNumber;
	public static int[] objectiveTypes;
	public static int[] moneyPrizes;
	public static int[] pointsToReach;
	public static float withinTime;
	public static float[] goalTime;
	public static string infoTime;
	public static string infoRank;

	[Header("loading screen build index")]
	public int loadingScene;

	public void OnGoToRace (int sceneNumber, int level, int[] objectives, int[] rewards, int[] pointsTargets, float availableTime, float[] targetTime)
	{
		whichScene = sceneNumber;
		levelNumber = level;
		objectiveTypes = objectives;
		moneyPrizes = rewards;
		pointsToReach = pointsTargets;
		withinTime = availableTime;
		goalTime = targetTime;
		SceneManager.LoadSceneAsync (loadingScene);
	}
}
