using UnityEngine;

public class newCarSd : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Without the saved key the AudioSource keeps its inspector volume.
        if (PlayerPrefs.HasKey("fxvol"))
        {
            GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("fxvol");
        }
    }
	
	public void onPurchase ()
    {
        GetComponent<AudioSource>().Play();
    }
}
