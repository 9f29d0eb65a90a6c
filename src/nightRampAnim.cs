/*
 * Switches the material's texture offset between 0 and 0.1 in v every 0.3 seconds.
 */
using UnityEngine;

public class nightRampAnim : MonoBehaviour {


    Material thisRamp;
    float Cont;
    bool switching;
	// Use this for initialization
	void Start () {
        thisRamp = GetComponent<MeshRenderer>().materials[0];
	}
	
	// Update is called once per frame
	void Update () {
        Cont += Time.deltaTime;
        // Each state holds for about 0.3 s, so a full flicker cycle takes about 0.6 s.
        if(Cont > 0.3f)
        {
            Cont = 0;
            switching = !switching;
        }
        if (switching)
        {
            thisRamp.mainTextureOffset = new Vector2(0 , 0);
        }else
        {
             thisRamp.mainTextureOffset = new Vector2(0, 0.1f);
        }
    }
}
