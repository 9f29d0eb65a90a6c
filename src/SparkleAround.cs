/*
 * Plays the sparkles while this trigger touches anything tagged other than cp, FinishLine, Car,
 * destruction, lightsOff or edge, as long as the parent's Rigidbody moves faster than 40 km/h. In
 * every other case, and on leaving any trigger, it stops them.
 */
using UnityEngine;

public class SparkleAround : MonoBehaviour {
	public ParticleSystem sparkles;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	void OnTriggerStay(Collider other)
	{
		if (other.tag != "cp") {
			if (other.tag != "FinishLine") {
				if (other.tag != "Car") {
					if (other.tag != "destruction") {
						if (other.tag != "lightsOff") {
							// Multiplying metres per second by 3.6 gives km/h: 12 m/s is 43.2
							// km/h, which plays the sparkles.
							if (transform.parent.GetComponent<Rigidbody> ().velocity.magnitude * 3.6f > 40) {
								if (other.tag != "edge") {
									
									sparkles.Play ();
								} else {
								
									sparkles.Stop ();
								}
							} else {
								
								sparkles.Stop ();
							}
						} else {
							
							sparkles.Stop ();
						}
					} else {
						
						sparkles.Stop ();
					}
				} else {
					
					sparkles.Stop ();
				}
			} else {
				
				sparkles.Stop ();
			}
		} else {
			
			sparkles.Stop ();
		}
	}
	void OnTriggerExit()
	{
		
		sparkles.Stop ();

	}

}
