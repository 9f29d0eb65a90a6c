using UnityEngine;

public class TutorialHandler : MonoBehaviour {

	/// <summary>
	/// Turns the player's car around, 180 degrees about its vertical axis.
	/// </summary>
	public void giraCar ()
	{
		Transform car = GameObject.FindWithTag ("Car").transform;
		car.eulerAngles = new Vector3 (car.eulerAngles.x, car.eulerAngles.y + 180, car.eulerAngles.z);
	}
}
