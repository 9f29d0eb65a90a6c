/*
 * Turns a single-finger tap into a level choice. A touch that ends within dragDistance of where it
 * began, on both axes, casts a ray from the CameraUI camera against layer 11 only. It then calls
 * OnLoadWithTheseValues on the GoToLevelWith of the collider that was hit.
 */
using UnityEngine;

public class SenseTheFuckingClick : MonoBehaviour {

	private Camera uicam;

	private Vector3 fp;
	private Vector3 lp;
	private float dragDistance;  //distance needed for a drag
	// Use this for initialization
	void Start () {
		uicam = GameObject.Find ("CameraUI").GetComponent<Camera> ();
		// This uses integer arithmetic: a 1080-pixel-high screen gives 162.
		dragDistance = Screen.height * 15 / 100; //dragDistance is 15% height of the screen
	}
	
	// Update is called once per frame
	void Update () {
		if (this.gameObject.activeInHierarchy)
		{
			if (Input.touchCount == 1)
			{
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Began) {
					fp = touch.position;
					lp = touch.position;
				}
				if (touch.phase == TouchPhase.Moved) {
					lp = touch.position;
				}
				if (touch.phase == TouchPhase.Ended) {
					lp = touch.position;
					// A move past the threshold on either axis counts as a drag, not a tap.
					if(Mathf.Abs(lp.x - fp.x)> dragDistance||Mathf.Abs(lp.y - fp.y) > dragDistance)
					{
						return;
					}
					Ray ray = uicam.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
				 
					if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 11))
					{
						Debug.Log(hit.collider.name );
						hit.collider.GetComponent<GoToLevelWith>().OnLoadWithTheseValues();
					    
					}
				}
			}
		}
	}
}
