using UnityEngine;

public class CarsMenuHandler : MonoBehaviour {

	/// <summary>
	/// The car class to show, one-based.
	/// </summary>
	public static int classToShow;
}
