using UnityEngine;

public class colorChanger : MonoBehaviour {

	public int colorNumber;
	public Statistics statistics;

	/// <summary>
	/// NGUI sends OnClick when the button is tapped: the car takes this button's paint.
	/// </summary>
	void OnClick ()
	{
		statistics.onChangeColor (colorNumber);
	}
}
