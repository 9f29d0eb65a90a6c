/*
 * When forward is set, moves this object along z from 107.6 toward -125 at moveSpeed units per
 * second. Once it is past -125, it jumps back to 107.6 as soon as no checker lies inside the main
 * camera's viewport.
 */
using UnityEngine;

public class moveContainer : MonoBehaviour {

    public bool forward ;
    public float moveSpeed;
    public float maxDistance;
    float moving;
    public GameObject[] checkers;

	// Use this for initialization
	void Start () {

        if (forward) {

            transform.position = new Vector3(transform.position.x, transform.position.y, 107.6f);
            // moving holds the z value, and each frame's position is rebuilt from it.
            moving = 107.6f;
        }
	}
	
	// Update is called once per frame
	void Update () {

        if (forward)
        {
            if (transform.position.z > -125f)
            {
                moving -= Time.deltaTime * moveSpeed;
                transform.position = new Vector3(transform.position.x, transform.position.y, moving);
            }

            if (transform.position.z <= -125f)
            {
                bool visible = true;

                // Stops at the first checker that falls strictly inside 0 to 1 in both x and y.
                // With an empty checkers array visible stays true, so no reset happens.
                for (int i = 0; i < checkers.Length; i++)
                {
                    Vector3 viewportPoint = Camera.main.WorldToViewportPoint(checkers[i].transform.position);
                    visible = viewportPoint.x > 0 && viewportPoint.x < 1 && viewportPoint.y > 0 && viewportPoint.y < 1;

                    if (visible)
                        break;
                }

                if (!visible)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, 107.6f);
                    moving = 107.6f;
                }
            }
        }
	}
}
