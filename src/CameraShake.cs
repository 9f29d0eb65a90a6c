using UnityEngine;

/// <summary>
/// Shakes the camera within shakeAmount around its rest local position. Unless overridden,
/// shakeAmount follows multiplier.
/// </summary>
public class CameraShake : MonoBehaviour {

	public bool overridingShake;
	public float shakeAmount;
	public float multiplier;
	Vector3 restPosition;

	void Start ()
	{
		restPosition = transform.localPosition;
	}

	void Update ()
	{
		if (!overridingShake) {
			shakeAmount = multiplier;
		}
		transform.localPosition = restPosition + new Vector3 (Random.value * 2 - 1, Random.value * 2 - 1, Random.value * 2 - 1) * shakeAmount;
	}
}
