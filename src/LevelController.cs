using UnityEngine;

/// <summary>
/// The race clock, the finish with its stars, and the two ways to lose.
/// </summary>
public class LevelController : MonoBehaviour {

	public float raceTime;
	public bool running;

	void Update () {
		if (running) {
			raceTime += Time.deltaTime;
		}
	}

	public void StartTime ()
	{
		running = true;
	}

	public void addTwoSecondsPenalty ()
	{
		raceTime += 2;
	}

	/// <summary>
	/// Stops the clock and saves the stars under the level number: star i is objective i, and a
	/// star earned before stays earned. Free run (level 111) earns none.
	/// </summary>
	public void EndGame ()
	{
		if (!running) {
			return;
		}
		running = false;
		if (MenuUIAnimator.levelNumber == 111) {
			return;
		}
		string key = MenuUIAnimator.levelNumber.ToString ();
		int[] stars = PlayerPrefs.HasKey (key) ? PlayerPrefsX.GetIntArray (key) : new int[3];
		EVP.OverridePhysics car = GameObject.FindWithTag ("Car").GetComponent<EVP.OverridePhysics> ();
		for (int i = 0; i < 3; i++) {
			if (Earned (MenuUIAnimator.objectiveTypes [i], i, car)) {
				stars [i] = 1;
			}
		}
		PlayerPrefsX.SetIntArray (key, stars);
	}

	/// <summary>
	/// Hotlap (0) within goalTime[i]; edge run (2), destruction (3) and airborne (5) at
	/// pointsToReach[i]. Drift and donuts keep no figure, so they earn nothing.
	/// </summary>
	bool Earned (int objectiveType, int i, EVP.OverridePhysics car)
	{
		switch (objectiveType) {
		case 0:
			return raceTime <= MenuUIAnimator.goalTime [i];
		case 2:
			return car.GlobalEdgePoints >= MenuUIAnimator.pointsToReach [i];
		case 3:
			return car.globalDestrPoint >= MenuUIAnimator.pointsToReach [i];
		case 5:
			return car.exposeAirbPoints >= MenuUIAnimator.pointsToReach [i];
		}
		return false;
	}

	public void FailInWater ()
	{
		running = false;
	}

	public void FailWithPlane ()
	{
		running = false;
	}
}
