using UnityEngine;

public class RaceColorChanger : MonoBehaviour {

	public int thisCarNumber;
	public Material LiveryMat;

	/// <summary>
	/// Paints the livery with the colour that the garage saved under "&lt;thisCarNumber&gt;col", if any.
	/// </summary>
	void Start ()
	{
		string k = thisCarNumber.ToString () + "col";
		if (PlayerPrefs.HasKey (k)) {
			float[] c = PlayerPrefsX.GetFloatArray (k);
			LiveryMat.color = new Color (c [0], c [1], c [2], c [3]);
		}
	}
}
