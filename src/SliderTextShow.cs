/*
 * Shows a float plus the suffix in add on this object's UI Text.
 */
using UnityEngine;

public class SliderTextShow : MonoBehaviour
{
	UnityEngine.UI.Text txt;

    public string add;

	void Start ()
	{
		txt = GetComponent<UnityEngine.UI.Text> ();
	}

	public void ShowValue (float value)
	{
		txt.text = value.ToString () + add;
	}
}
