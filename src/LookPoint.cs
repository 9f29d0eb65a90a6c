/*
 * Marks this point in the editor with a cyan wire sphere of radius 0.25.
 */
using UnityEngine;

public class LookPoint : MonoBehaviour {

	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere (transform.position, 0.25f);
	}

}
