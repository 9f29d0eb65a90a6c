using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class onOffFloorRefl : MonoBehaviour {

    /// <summary>
    /// Static so other scripts can set it; Update applies it to the mirror every frame.
    /// </summary>
    public static int reflon = 0;
    public MirrorWithShader mws;
	// Use this for initialization
	void Start () {
        // Reflections are switched on when spdunit is missing or equals 1.
        if(!ObscuredPrefs.HasKey("spdunit") || ObscuredPrefs.GetInt("spdunit") == 1)
        {
            reflon = 1;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (reflon == 1)
        {
            mws.enabled = true;
        }else
        {
            mws.enabled = false;
        }
	}
}
