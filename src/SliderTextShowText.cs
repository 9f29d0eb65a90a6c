/*
 * Turns a floored float into a gear or drive label on this object's UI Text.
 */
using UnityEngine;

public class SliderTextShowText : MonoBehaviour
{
	public enum Type
	{
		GearType,
		DrivingType
	};

	public Type type;

	UnityEngine.UI.Text txt;

	void Start ()
	{
		txt = GetComponent<UnityEngine.UI.Text> ();
	}

	public void ShowValue (float value)
	{
		// Flooring means 2.7 picks case 2; other values, and 3 for GearType, leave the text
		// unchanged.
		switch (Mathf.FloorToInt (value)) {
		case 1:
			switch (type) {
			case Type.GearType:
				txt.text = "AUTO";
				break;
			case Type.DrivingType:
				txt.text = "FWD";
				break;
			}
			break;
		case 2:
			switch (type) {
			case Type.GearType:
				txt.text = "MANUAL";
				break;
			case Type.DrivingType:
				txt.text = "RWD";
				break;
			}
			break;

		case 3:
			switch (type) {
			case Type.DrivingType:
				txt.text = "AWD";
				break;
			}
			break;
		}
	}
}
