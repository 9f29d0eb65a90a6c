/*
 * Moves the camera along movePoints by iTween path percentage, looking at lookTarget, from the
 * point nearest it when enabled. After onBackToWhereIWas the camera runs back to that start point
 * and hands control to CamMouseOrbit.
 */
using UnityEngine;

public class moveToTuningPoint : MonoBehaviour {

    public Transform[] movePoints;

    public Transform lookTarget;
    float percentage = 0;
    float precDist = 999999;
    float dist;
    int startFromThis;

    bool goBack;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if(!goBack)
        { 
            if (percentage < 1f)
            {
                // percentage gains one unit per second, so a whole path takes about a second;
                // movement stops once it reaches 1.
                percentage += Time.deltaTime;
                iTween.PutOnPath(gameObject, movePoints, percentage);
                transform.LookAt(lookTarget);
            }
        }else
        {
            // Reaching the start fraction turns on orbit and disables this script. Its OnDisable
            // then clears percentage, precDist and goBack for the next enable.
            if (percentage  > (float)startFromThis / (movePoints.Length - 1) )
            {
                percentage -= Time.deltaTime;
                iTween.PutOnPath(gameObject, movePoints, percentage);
                transform.LookAt(lookTarget);
            }else
            {
                GetComponent<CamMouseOrbit>().enabled = true;
                enabled = false;
            }
        }
    }
    void OnDisable()
    {
        percentage = 0;
        precDist = 999999;
        goBack = false;
    }

    public void onBackToWhereIWas()
    {
        goBack = true;
    }
    /// <summary>
    /// Starts from the nearest point, excluding the last, at its own fraction i/(Length - 1); nearest
    /// point 2 of 5 starts at 0.5.
    /// </summary>
    void OnEnable()
    {
        for (int i = 0; i < movePoints.Length - 1; i++)
        {
            // precDist must start large so the first point wins; OnDisable restores it for later
            // searches.
            if ( precDist > Vector3.Distance(transform.position, movePoints[i].position))
            {
                startFromThis = i;
                dist = Vector3.Distance(transform.position, movePoints[i].position);
                precDist = dist;
            }
        }
        percentage = (float)startFromThis / (movePoints.Length - 1) ;
    }
}
