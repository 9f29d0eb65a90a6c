/*
 * Sets its AudioSource to the saved effects volume, if present, and plays it when onColor is
 * called.
 */
using UnityEngine;

public class PlaySpray : MonoBehaviour
{


	void Start(){
		if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey ("fxvol")) {
			GetComponent<AudioSource>().volume =  CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat ("fxvol");

		} 
	}

	public void onColor ()
	{
		GetComponent<AudioSource>().Play();
	}
}
