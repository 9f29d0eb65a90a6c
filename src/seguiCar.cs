using UnityEngine;

public class seguiCar : MonoBehaviour {

    public GameObject targetOb;

    Transform target;

	// Use this for initialization
	void Start () {

        // Needs an object tagged Car in the scene or Start throws; only position is followed, not
        // rotation.
        targetOb = GameObject.FindGameObjectWithTag("Car");

        target = targetOb.transform;
        transform.localScale = new Vector3(4, 4, 4);
	
	}

    // Update is called once per frame
    void Update()
    {
        transform.position = target.position;
    }
}
