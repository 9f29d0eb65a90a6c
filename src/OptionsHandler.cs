/*
 * Options menu volume handling: OnEnable loads the three sliders from obscured prefs, with
 * defaults of 0.5 for engine and effects and 1 for music. The change callbacks save each slider
 * back, and the effects and music callbacks also set the volume of sound objects that Start finds
 * by name. Those callbacks depend on Start having found these objects.
 */
using UnityEngine;

public class OptionsHandler : MonoBehaviour
{

	public UISlider engineAudio;
	public UISlider fxAudio;
	public UISlider musicAudio;
	public GameObject ncs, cssfx, ssf,usf,mds;

	void OnEnable(){

		if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey ("engVol")) {
			engineAudio.value = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat ("engVol");
		} else {
			engineAudio.value = 0.5f;
		}
		if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey ("fxvol")) {
			fxAudio.value = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat ("fxvol");
		} else {
			fxAudio.value = 0.5f;
		}
		if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey ("musvol")) {
			musicAudio.value = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat ("musvol");
		} else {
			musicAudio.value = 1;
		}
	
	}

	void Start ()
	{
		ncs = GameObject.Find ("NewCarSound");
		cssfx = GameObject.Find ("ClickSoundFx");
		ssf = GameObject.Find ("SpraySoundFx");
		usf = GameObject.Find ("UpgradeSoundFx");
		mds = GameObject.Find ("MusicaDiSottofondo");
	}

	void Update ()
	{
	}

	/// <summary>
	/// Saves the value only; the engine volume is applied where it is read back.
	/// </summary>
	public void OnEngineAudioValueChange ()
	{

		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat ("engVol", engineAudio.value);
		Debug.Log ("changingEngVolume");
	}

	public void OnfxAudioValueChange ()
	{
	
	
		// The same saved key is read by PlayClick, PlaySpray and the nitro sound.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat ("fxvol", fxAudio.value);
		ncs.GetComponent<AudioSource> ().volume = fxAudio.value;
		cssfx.GetComponent<AudioSource> ().volume = fxAudio.value;
		ssf.GetComponent<AudioSource> ().volume = fxAudio.value;
		usf.GetComponent<AudioSource> ().volume = fxAudio.value;
	}

	public void OnMusicAudioValueChange ()
	{

		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetFloat ("musvol", musicAudio.value);

		mds.GetComponent<AudioSource>().volume = musicAudio.value;
	}
}
