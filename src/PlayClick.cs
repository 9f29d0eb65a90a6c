/*
 * Sets its AudioSource to the saved effects volume, if present, and plays it when onPlay is
 * called.
 */
using UnityEngine;

public class PlayClick : MonoBehaviour
{

	void Start(){
		
		if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey ("fxvol")) {
			GetComponent<AudioSource>().volume =  CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat ("fxvol");
		} 
	}

	public void onPlay ()
	{
		GetComponent<AudioSource>().Play();
	}


}
