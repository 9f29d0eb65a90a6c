/*
 * Plays this object's AudioSource when onPurchase is called, using the saved fxvol volume if one
 * exists.
 */
using UnityEngine;

public class newCarSd : MonoBehaviour {

	// Use this for initialization
	void Start () {
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("fxvol"))
        {
            GetComponent<AudioSource>().volume = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("fxvol");
        }
    }
	
	public void onPurchase ()
    {
        GetComponent<AudioSource>().Play();
    }
}
