/*
 * Plays a camera flythrough while the car waits, then hands over to gameplay. Start takes away the
 * car's controls and engine sound and hides the UI. Update moves the camera with iTween along
 * two-point segments of movePathAll, facing the matching lookTargetAll entry, and hides each cut
 * behind a black fade. Reaching look index 5, directly or through a touch skip, runs playNow.
 * playNow gives back the controls, the UI and the gameplay camera, then disables this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EVP
{
public class CameraController : MonoBehaviour
{
	public Transform[] movePath;
	public Transform[] lookPath;
	public Transform lookTarget;

	public Transform[] movePathAll;
	public Transform[] lookTargetAll;
	/// <summary>
	/// Index of the first point of the current segment in movePathAll. It grows by 2 per segment,
	/// in step with lookProgressive, which indexes lookTargetAll and speeds.
	/// </summary>
	int pathProgressive;
	int lookProgressive;
	public float[] speeds;

	float redPosition = .16f;
	float bluePosition = .53f;
	float greenPosition = 1f;

	public float speed;
	public float percentage;
	[Range(0,1)]
	public float stillPoint;
	public Font font;

	GUIStyle style = new GUIStyle();

	bool stopCarrellata;

	public Renderer transition;
	/// <summary>
	/// Alpha of the black tint on transition: 1 is fully black and 0 is clear. It starts at 1, so
	/// the intro fades in.
	/// </summary>
	float transientValue = 1;
	bool fade;

	public GameObject car;

	VehicleAudio VA;
	public AudioClip revSound;
	AudioSource revS;
	float engVolRedux;

	public CameraShake cS;

	public GameObject UIRoot;
	public MirrorWithShader mws;

	public GameObject titleLand;

	FlareLayer[] lays;

	void Start()
	{
		if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey ("engVol")) {
			engVolRedux = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat ("engVol");
		} else {
			engVolRedux = 0.5f;
		}

		lays = GetComponentsInChildren<FlareLayer> ();
		for (int i = 0; i < lays.Length; i++) {
			lays [i].enabled = false;
		}
		revS = this.gameObject.AddComponent<AudioSource> ();
		revS.spatialBlend = 1f;
		revS.volume = 1*engVolRedux;
		revS.loop = false;
		revS.playOnAwake = false;
		revS.clip = revSound;
		car = GameObject.FindWithTag ("Car");
		VA = car.GetComponent<VehicleAudio> ();
		car.GetComponent<VehicleStandardInput> ().overrideControls ();
		car.GetComponent<EngineAudio> ().enabled = false;
		if (SceneManager.GetActiveScene ().buildIndex == 3) {
			halos = GameObject.FindGameObjectsWithTag ("halo");
		}


		style.font = font;
		GameObject.Find ("UI Root").SetActive (false);
		movePath = new Transform[]{ movePathAll [0], movePathAll [1] };
		lookTarget = lookTargetAll [0];
		speed = speeds[0];
	}

	IEnumerator sfiamma()
	{
		StartCoroutine (VA.DoBackFire ());
		yield return new WaitForSeconds (1f);
		StartCoroutine (VA.DoBackFire ());
	}

	/// <summary>
	/// Clears the tint by one unit per second while the segment is below 90%, so a fade from full
	/// black takes about one second. Update darkens it again past 90%.
	/// </summary>
	void doTransition()
	{
		if (transientValue > 0 && percentage<.9f)
		{
			transientValue -= Time.deltaTime;
		}
	
		transientValue = Mathf.Clamp(transientValue,0,1);
		Color c = new Color(0,0,0,transientValue);
		transition.materials[0].SetColor("_TintColor",c);
	}

	/// <summary>
	/// Timeline: the rev sound plays after 8 s, the shake is raised and lowered in steps, and after
	/// 18.1 s in all the level timer, gameplay camera, car controls, engine audio and UI start.
	/// </summary>
	IEnumerator playNow()
	{
		if (SceneManager.GetActiveScene ().buildIndex == 1) {
			mws.ReflectLayers = 0;
			mws.Iterations = 1;
			mws.Shader = null;
			mws.TextureSize = 64;
		}
		FlareLayer[] lays = GetComponentsInChildren<FlareLayer> ();
		for (int i = 0; i < lays.Length; i++) {
			lays [i].enabled = true;
		}
		yield return new WaitForSeconds (8f);
		revS.Play ();
		yield return new WaitForSeconds (1f);
		cS.overridingShake = true;
		// Each shake change is scaled by one frame's Time.deltaTime and clamped to 0..0.1; at 60
		// fps this first step adds about 0.0033.
		cS.shakeAmount += .1f * Time.deltaTime * 2f;
		cS.shakeAmount = Mathf.Clamp (cS.shakeAmount, 0, 0.1f);
		yield return new WaitForSeconds (2f);
		cS.shakeAmount -= .5f * Time.deltaTime * 2f;
		cS.shakeAmount = Mathf.Clamp (cS.shakeAmount, 0, 0.1f);
		yield return new WaitForSeconds (2.5f);
		cS.overridingShake = true;
		cS.shakeAmount += .3f* Time.deltaTime * 2f;
		cS.shakeAmount = Mathf.Clamp (cS.shakeAmount, 0, 0.1f);
		yield return new WaitForSeconds (3.6f);
		cS.shakeAmount -= .5f* Time.deltaTime * 2f;
		cS.shakeAmount = Mathf.Clamp (cS.shakeAmount, 0, 0.1f);
		yield return new WaitForSeconds (1f);
		GameObject.FindWithTag ("LevelController").GetComponent<LevelController>().StartTime();
		GetComponent<VehicleCameraController> ().enabled = true;
		car.GetComponent<VehicleStandardInput> ().enableControls ();
		car.GetComponent<EngineAudio> ().enabled = true;
		cS.overridingShake = false;
		UIRoot.SetActive (true);
		this.enabled = false;
	}
	GameObject[] halos;

	void Update()
	{
		// In build scene 3 the halos are hidden while the tint is more than half dark, and shown
		// otherwise.
		if (SceneManager.GetActiveScene ().buildIndex == 3) {
			if (transientValue > .5f) {
				for (int i = 0; i < halos.Length; i++) {
					halos [i].SetActive (false);
				}
			} else {
				for (int i = 0; i < halos.Length; i++) {
					halos [i].SetActive (true);
				}
			}
		}
		// Any touch before look index 4 skips ahead. The next advance then lands on
		// pathProgressive 10 and look index 5, which starts playNow; that needs at least 12 move
		// points.
		for (var ind =0 ;ind< Input.touchCount; ind++)
		{
			if (lookProgressive < 4) {
				lookProgressive = 4;
				pathProgressive = 8;
				percentage = .95f;
			}
		}
		doTransition ();
		if (!stopCarrellata)
		{
			// Past 90% of any segment but the last, the tint darkens toward black, so the jump to
			// the next segment happens while the screen is dark.
			if (percentage > .9f) {
				if (pathProgressive < movePathAll.Length - 2) {
					transientValue += Time.deltaTime;
				} 
			} 
			transientValue = Mathf.Clamp(transientValue,0,1);
				
				
			// When a segment ends, both indices advance, the next pair of points loads and
			// percentage restarts at 0. For example, with 12 move points, pathProgressive goes
			// from 8 to 10, using points 10 and 11 with look index 5.
			if (percentage > 1) {
				if (titleLand != null) {
					GameObject.Destroy (titleLand);
				}
				if (pathProgressive < movePathAll.Length - 2) {
					pathProgressive += 2 ;
					lookProgressive += 1;
					lookTarget = lookTargetAll[lookProgressive];
					speed = speeds [lookProgressive];
					movePath = new Transform[]{movePathAll [pathProgressive], movePathAll [pathProgressive + 1] };


					percentage = 0.0f;

					if (lookProgressive == 5) {
						StartCoroutine (playNow ());
					}
				} else {
				
					// With no segment left, the flythrough stops for good and two backfires play
					// one second apart.
					stopCarrellata = true;

					StartCoroutine (sfiamma ());
				}
			} else {
			
				// A segment takes about 1/speed seconds: a speed of 0.2 gives 5 s.
				percentage += Time.deltaTime * speed;

			}

			iTween.PutOnPath (this.gameObject, movePath, percentage);
			transform.LookAt (lookTarget);
		}
	
	}


	/// <summary>
	/// Eases percentage from its current value to position over 2 s; iTween calls SlidePercentage
	/// by name on each step.
	/// </summary>
	void SlideTo(float position)
	{
		iTween.Stop (this.gameObject);
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"from", percentage,
			"to", position,
			"time", 2,
			"easetype",iTween.EaseType.easeInOutCubic,
			"onupdate","SlidePercentage"));
	}

	void SlidePercentage(float p)
	{
		percentage = p;
	}
}
}
