/*
 * Keeps yaw and pitch as its own state, seeded from the camera's rotation when enabled, adds each
 * frame's drag to them and rebuilds rotation and position from them; last remembers the previous
 * touch.
 */
using UnityEngine;

/// <summary>
/// A one-finger drag orbits the camera around target at its current distance, looking at it.
/// </summary>
public class CamMouseOrbit : MonoBehaviour {

	public Transform target;
	[Header("degrees per pixel dragged")]
	public float xSpeed = 0.2f;
	public float ySpeed = 0.2f;
	public float minPitch = -20;
	public float maxPitch = 80;
	float yaw;
	float pitch;
	Vector2 last;

	void OnEnable ()
	{
		yaw = transform.eulerAngles.y;
		// Folds the angle into -180..180, so 350 becomes -10 and the pitch limits can apply.
		pitch = Mathf.Repeat (transform.eulerAngles.x + 180, 360) - 180;
	}

	void Update ()
	{
		if (Input.touchCount != 1) {
			return;
		}
		Touch touch = Input.GetTouch (0);
		if (touch.phase == TouchPhase.Moved) {
			float distance = Vector3.Distance (transform.position, target.position);
			yaw += (touch.position.x - last.x) * xSpeed;
			pitch = Mathf.Clamp (pitch - (touch.position.y - last.y) * ySpeed, minPitch, maxPitch);
			transform.rotation = Quaternion.Euler (pitch, yaw, 0);
			transform.position = target.position - transform.rotation * Vector3.forward * distance;
		}
		last = touch.position;
	}
}
