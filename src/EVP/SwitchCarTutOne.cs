/*
 * When a trigger is entered, logs the other object's tag and, if that object is untagged, calls
 * giraCar on TH's TutorialHandler.
 */
using UnityEngine;

namespace EVP
{
public class SwitchCarTutOne : MonoBehaviour
{
	
	public GameObject TH;
	public GameObject otherColl;
		void Start ()
		{
		}

		// Update is called once per frame
		void Update ()
		{
		
		}

		void OnTriggerEnter(Collider other)
		{
			Debug.Log (other.gameObject.tag);
			if (other.gameObject.tag == "Untagged") {
				TH.GetComponent<TutorialHandler> ().giraCar ();
			}
		}
	}
}
