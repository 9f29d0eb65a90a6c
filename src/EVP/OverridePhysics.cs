/*
 * Adds nitro boost, bonus scoring and recovery behaviour on top of the VehicleController. While
 * nitroing, Update drains currentNitro and raises drive force, top speed, camera distance, flames,
 * flares and a looping sound; otherwise it restores them. Trigger callbacks award destruction and
 * edge-run points, and those points turn into nitro once their labels time out. Update also rights
 * an upside-down, slow car, eases the nitro bar and fails the level when the car falls below a
 * height. The destruction label timer and the flip-recovery timer share the same counter field.
 */
using UnityEngine;

namespace EVP
{
	[RequireComponent(typeof(VehicleController))]
	public class OverridePhysics : MonoBehaviour
	{

		/// <summary>
		/// Tuning pair read in Awake: element 0 sets the base drain reduction and the gap to
		/// element 1 sets the reduction per upgrade level.
		/// </summary>
		public float[] nitroMaths;
		/// <summary>
		/// Scales nitro drain in Update; lower values make a full tank last longer.
		/// </summary>
		public float nitroModifier;

		float counter;
		float currentSkidRatio;
		VehicleController m_vehicle;
		/// <summary>
		/// Count of bonus labels now on screen, raised when a label opens and lowered when it
		/// starts closing.
		/// </summary>
		public int ShowingBonuses;

		
		public bool hasHitDestr;
		bool hasPlayedAnimation;
		bool hasPlayedEdgeAnimation;

		float edgeCounter;
		float edgePoints;
		public float GlobalEdgePoints;
		/// <summary>
		/// Running sum of frame-to-frame changes in the car's Y euler angle.
		/// </summary>
		float senseRotation;
		float prevRot;
		public float nitroTankMax;
		float cumulatedNitro;
		public float currentNitro;
		public UISlider NitroBar;
		public LensFlare[] lensflares;
		public ParticleSystem[] flames;
		public GameObject destrLabel, edgeLabel;
		public bool nitroing;
		/// <summary>
		/// Fade level from 0 to 1 that drives lens flare brightness and decides when the flames
		/// start.
		/// </summary>
		float haloDim;
	    /// <summary>
	    /// Points of the current destruction hit, turned into nitro when the label closes; each hit
	    /// sets it to 500 rather than adding.
	    /// </summary>
	    float destrPoints;
		public int globalDestrPoint;
		float boostDriveForce;
		float boostMaxSpeed;
		float originalDriveForce;
		float originalMaxSpeed;

		//nitro FX
		AudioSource nitroFX;
		public AudioClip nitroSound;
		float nitroPitch;
		float nitroVolume;

		AudioSource nitroStartSound;
		public AudioClip nitroStart;
		bool hasPlayedNS=false;

		GameObject camControl;
		public GameObject lightScene;
		public bool obscuring=false;
		public bool inWater;
		public LevelController LC;

		bool canShutEdgeRun;

		/// <summary>
		/// Sum shown on the destruction label for hits made while it is open, cleared when it
		/// closes.
		/// </summary>
		int destrToShow= 0;

		/// <summary>
		/// Stored effects volume, 0.5 if none is saved, which scales the nitro loop volume.
		/// </summary>
		float fxVolRedux;

		void Awake() {
			
			// At the lowest quality level the color effect on the main camera is removed.
			if(QualitySettings.GetQualityLevel() == 0){
				Destroy(Camera.main.gameObject.GetComponent<AmplifyColorEffect>());
				tooLowForIt = true;
				
			}
			
			// The upgrade key is the car number plus "up"; the stored int array holds the speed,
			// acceleration and nitro levels, and nitro level 1 is no upgrade.
			string upgradeKey = gameObject.GetComponent<RaceColorChanger>().thisCarNumber.ToString() + "up";
				
			// Nitro drain factor drops linearly with upgrade level. Example: nitroMaths 2000 and
			// 5000 give diff 0.1 per level, so nitro level 3 gives 1 - 0.2 - 0.2 = 0.6.
			float diff = (nitroMaths[1]-nitroMaths[0])/30000;
		
			// Without a stored upgrade entry the car gets the base modifier, the same as nitro
			// level 1.
			if(PlayerPrefs.HasKey(upgradeKey)){
				int[] upgradeLevels = PlayerPrefsX.GetIntArray(upgradeKey);
					if(upgradeLevels[2] !=1){
							nitroModifier = 1-nitroMaths[0]/10000-((upgradeLevels[2]-1)*diff);
					}
					else{
						nitroModifier = 1-nitroMaths[0]/10000;
					}
					
			}
		
			else{
				nitroModifier = 1-nitroMaths[0]/10000;
			
			}

		}

		void Start()
		{


			if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("fxvol")){
				fxVolRedux = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("fxvol");
			}
			else{
				fxVolRedux = 0.5f;
			}
			// These tag lookups must succeed, because Update and the trigger callbacks use the
			// results without null checks.
			LC = GameObject.FindWithTag("LevelController").GetComponent<LevelController>();
			lightScene = GameObject.FindWithTag("directionalLight");
			camControl = GameObject.FindWithTag ("cameraController");

			nitroStartSound = gameObject.AddComponent<AudioSource>();
			nitroStartSound.volume = 1;
			nitroStartSound.clip = nitroStart;
			nitroStartSound.spatialBlend = 0;
			nitroStartSound.loop = false;

			nitroFX = gameObject.AddComponent<AudioSource>();
			nitroFX.clip = nitroSound;
			nitroFX.volume=0;
			nitroFX.loop = true;
			nitroFX.spatialBlend = 0;
			nitroFX.pitch = 0;

			NitroBar = GameObject.FindWithTag("nitroBar").GetComponent<UISlider>();
			NitroBar.value=0;
		
			m_vehicle = GetComponent<VehicleController>();

			destrLabel = GameObject.FindGameObjectWithTag ("Slot2");
			edgeLabel = GameObject.FindWithTag ("slot4");

			// Both bonus labels start hidden and are shown again by the trigger callbacks.
			edgeLabel.SetActive (false);
			destrLabel.SetActive (false);
				

			// The unboosted values are kept so Update can put them back every frame that nitro is
			// off.
			originalMaxSpeed = GetComponent<VehicleController>().maxSpeedForward;
			originalDriveForce = GetComponent<VehicleController>().maxDriveForce;

			// Boost is 24% more drive force and 10% more top speed; for example a drive force of
			// 1000 becomes 1240.
			boostDriveForce = originalDriveForce + (originalDriveForce *(0.24f));
			boostMaxSpeed = originalMaxSpeed + (originalMaxSpeed *(0.1f));

		
		}

		bool tooLowForIt;
		
		void Update()
		{

			
			// Edge-run close timer: it only runs while canShutEdgeRun is set, and OnTriggerStay
			// resets it while the car is still on an edge at speed.
			if (canShutEdgeRun) {edgeCounter += Time.deltaTime;}
			if (edgeCounter > 2) {closeEdgeRun();}
		



			// Clamping here keeps nitro picked up from bonuses within the tank before it is
			// drained.
			currentNitro = Mathf.Clamp(currentNitro,0,nitroTankMax);

			// Nitro only works while there is fuel; at zero the else branch clears nitroing and
			// undoes the boost.
			if (nitroing && currentNitro > 0) {
			
				// Camera distance grows 10 units per second and is clamped to 2..4.
				camControl.GetComponent<VehicleCameraController>().maxDist +=Time.deltaTime*10;
				camControl.GetComponent<VehicleCameraController>().maxDist = Mathf.Clamp(camControl.GetComponent<VehicleCameraController>().maxDist, 2,4);
				Camera.main.gameObject.GetComponent<CameraShake>().multiplier = 0.1f;
			
				// Drain is 2 units per second times the modifier; a modifier of 0.6 burns 1.2
				// units per second.
				currentNitro -= Time.deltaTime * 2 *nitroModifier;
			
				cumulatedNitro = currentNitro/10;

				// The start sound plays once per burst, and hasPlayedNS is cleared again in the
				// else branch.
				if(!hasPlayedNS){
					nitroStartSound.Play();
					hasPlayedNS =true;
				}

				// Volume and pitch jump straight to 1 when a burst starts, then pitch creeps up
				// 0.1 per second to at most 3.
				if(nitroVolume <1){ nitroVolume =1;}
				if(nitroPitch <1){nitroPitch = 1;}
			
				nitroPitch +=0.1f*Time.deltaTime;
				nitroVolume += 0.1f*Time.deltaTime;

				nitroVolume = Mathf.Clamp(nitroVolume,0,1);
				nitroPitch = Mathf.Clamp(nitroPitch,0,3);

				GetComponent<VehicleController> ().maxDriveForce = boostDriveForce;
				GetComponent<VehicleController> ().maxSpeedForward = boostMaxSpeed;
			
				haloDim = Mathf.MoveTowards (haloDim, 1, Time.deltaTime*5);
				
				// The flames start once the fade passes 0.5; checking only flames[1] means this
				// array needs at least two entries.
				if (haloDim>0.5f &&!flames[1].isPlaying) {
					for(int i=0;i<flames.Length;i++){
					flames [i].Play ();
					flames[i].gameObject.SetActive(true);
						}

					
				}

				
				for (int j = 0; j<lensflares.Length;j++) {
					lensflares[j].brightness = haloDim;

				}
			}
		
			else {
			
				nitroing = false;
				// Out of nitro, the camera pulls back in at 10 units per second, and pitch and
				// volume fall by 1 per second to 0.
				camControl.GetComponent<VehicleCameraController>().maxDist -=Time.deltaTime*10;
				camControl.GetComponent<VehicleCameraController>().maxDist = Mathf.Clamp(camControl.GetComponent<VehicleCameraController>().maxDist, 2,4);
				Camera.main.gameObject.GetComponent<CameraShake>().multiplier = 0.002f;
				nitroPitch -= Time.deltaTime;
				nitroVolume -= Time.deltaTime;

				nitroVolume = Mathf.Clamp(nitroVolume,0,1);
				nitroPitch = Mathf.Clamp(nitroPitch,0,3);

				hasPlayedNS =false;
				GetComponent<VehicleController> ().maxDriveForce = originalDriveForce;
				GetComponent<VehicleController> ().maxSpeedForward = originalMaxSpeed;
				haloDim = Mathf.MoveTowards (haloDim, 0, Time.deltaTime*5);
				
				// haloDim moves toward 0 here, so the flames are stopped and hidden on every frame
				// of this branch once it drops under 1.
				if (haloDim<1) {
					for(int i=0;i<flames.Length;i++){
						flames [i].Stop ();
						flames[i].gameObject.SetActive (false);
					}
					
				
				}

				for (int j = 0; j<lensflares.Length;j++) {
					lensflares[j].brightness = haloDim;
				}
			}

			// The loop starts when its scaled volume first becomes non-zero.
			nitroFX.volume=nitroVolume*fxVolRedux;
			nitroFX.pitch = nitroPitch;

			if (nitroFX.volume != 0 && !nitroFX.isPlaying) {
				nitroFX.Play();
			}


			senseRotation += transform.eulerAngles.y - prevRot;
			prevRot = transform.eulerAngles.y;

			// Destruction label sequence: the first frame shows it, and after 2 seconds it adds
			// destrPoints/1000 to nitro, so a 500 point hit gives 0.5.
			if (hasHitDestr) {

				if (!hasPlayedAnimation) {
					ShowingBonuses++;
					counter=0;
					destrLabel.SetActive(true);

					destrLabel.GetComponent<UILabel> ().alpha =1;

					destrLabel.transform.localScale = new Vector3 (0, 0, 0);

					// Tweeners 0 and 1 play the label in, and 3 is disabled so it cannot run
					// during that part.
					destrLabel.GetComponents<UITweener> () [0].ResetToBeginning ();
					destrLabel.GetComponents<UITweener> () [1].ResetToBeginning ();
					destrLabel.GetComponents<UITweener> () [3].enabled = false;
				
					destrLabel.GetComponents<UITweener> () [0].PlayForward ();
					destrLabel.GetComponents<UITweener> () [1].PlayForward ();

					hasPlayedAnimation = true;
					

				} else {
					counter += Time.deltaTime;

					if (counter > 2 && hasPlayedAnimation) {
						destrToShow=0;
						hasHitDestr = false;
						hasPlayedAnimation = false;
						currentNitro += destrPoints/1000;
						destrPoints = 0;
						
						// Tweeners 2 and 3 play the label out; the GameObject itself stays active.
						destrLabel.GetComponents<UITweener> () [2].enabled = true;
						destrLabel.GetComponents<UITweener> () [3].enabled = true;
						destrLabel.GetComponents<UITweener> () [2].ResetToBeginning ();
						destrLabel.GetComponents<UITweener> () [3].ResetToBeginning ();
						destrLabel.GetComponents<UITweener> () [2].PlayForward ();
						destrLabel.GetComponents<UITweener> () [3].PlayForward ();
						ShowingBonuses--;
					}
				}
			

			



			}

			// Roll between 160 and 200 degrees means the car is upside down; after the counter
			// passes 2 seconds below 20 km/h (speed in m/s times 3.6), the roll is set to 0.
			if (transform.eulerAngles.z > 160) {
				if (transform.eulerAngles.z < 200) {
					counter += Time.deltaTime;
					if (counter > 2) {
						if (GetComponent<Rigidbody>().velocity.magnitude * 3.6f < 20f) {
							// Making the body kinematic around the rotation change keeps physics
							// from acting while it is set.
							GetComponent<Rigidbody>().isKinematic = true;
							transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, 0);
							counter = 0;
							GetComponent<Rigidbody>().isKinematic = false;
						}
					}
				}
			}

			// The bar shows currentNitro/10 but moves at most 1 unit per second toward it, so
			// bonuses and drain appear gradually.
			NitroBar.value = Mathf.MoveTowards(cumulatedNitro, currentNitro/10,Time.deltaTime);
			cumulatedNitro =NitroBar.value;

			// The inWater flag makes the failure run only once.
			if (transform.position.y < -7 && !inWater) {
				carInWater ();
			}
		}

		void carInWater (){
			GetComponent<VehicleStandardInput>().enabled = false;
			camControl.GetComponent<VehicleCameraController>().enabled = false;
			GameObject.FindWithTag("LevelController").GetComponent<LevelController>().FailInWater();
			inWater = true;
			
		}
	
		void OnTriggerEnter(Collider other){
        if(other.tag == "lightsOff"){
          
				// Removes the "car" layer from the directional light's culling mask; OnTriggerExit
				// puts it back.
				lightScene.GetComponent<Light>().cullingMask &=~ (1 << LayerMask.NameToLayer("car"));
				obscuring = true;
			}

			if(other.tag=="FinishLine"){
				LC.EndGame();
			}

			// Each destruction trigger adds 500 to the shown total and the global score and
			// restarts the label sequence in Update.
			if (other.gameObject.tag == "destruction") {
				hasHitDestr = true;
				destrPoints = 500;
				destrToShow +=500;
				globalDestrPoint += (int)destrPoints;
				destrLabel.transform.GetChild(0).gameObject.GetComponent<UILabel>().text = destrToShow.ToString();
			}
		}

		void OnTriggerStay(Collider Other){
			// Edge points only count above 60 km/h; any other trigger stay, or a slower one,
			// allows the run to close.
			if (Other.tag == "edge" && GetComponent<Rigidbody>().velocity.magnitude*3.6f>60f) {

				canShutEdgeRun = false;
				edgeCounter = 0;

				// The first qualifying frame shows the label, and each later frame adds 5 points,
				// so 40 more frames give 200 points.
				if (!hasPlayedEdgeAnimation){

				hasPlayedEdgeAnimation = true;
				ShowingBonuses++;
				counter=0;
				edgeLabel.SetActive(true);

				edgeLabel.GetComponent<UILabel> ().alpha =1;
				
				edgeLabel.transform.localScale = new Vector3 (0, 0, 0);
				
				edgeLabel.GetComponents<UITweener> () [0].ResetToBeginning ();
				edgeLabel.GetComponents<UITweener> () [1].ResetToBeginning ();
				edgeLabel.GetComponents<UITweener> () [3].enabled = false;
				
				edgeLabel.GetComponents<UITweener> () [0].PlayForward ();
				edgeLabel.GetComponents<UITweener> () [1].PlayForward ();

					}else{
						edgePoints +=5;
						exposeEdgePoints = edgePoints;
						edgeLabel.transform.GetChild(0).gameObject.GetComponent<UILabel>().text = edgePoints.ToString();
					}
			
			}else{
				canShutEdgeRun = true;
			}
		}

		/// <summary>
		/// Called from Update once edgeCounter passes 2; it pays edgePoints/1000 into nitro, so 200
		/// points add 0.2, adds them to GlobalEdgePoints and plays the label out.
		/// </summary>
		void closeEdgeRun(){
			edgeCounter += Time.deltaTime;
			if (edgeCounter > 2 && hasPlayedEdgeAnimation) {
				
				hasPlayedEdgeAnimation = false;
				currentNitro += edgePoints/1000;
				GlobalEdgePoints +=edgePoints;
				edgePoints = 0;
				
				edgeLabel.GetComponents<UITweener> () [2].enabled = true;
				edgeLabel.GetComponents<UITweener> () [3].enabled = true;
				edgeLabel.GetComponents<UITweener> () [2].ResetToBeginning ();
				edgeLabel.GetComponents<UITweener> () [3].ResetToBeginning ();
				edgeLabel.GetComponents<UITweener> () [2].PlayForward ();
				edgeLabel.GetComponents<UITweener> () [3].PlayForward ();
				ShowingBonuses--;
			}
						
			
			
		}

		
		void OnTriggerExit(Collider other){
			if(other.tag == "lightsOff"){
				
				lightScene.GetComponent<Light>().cullingMask |= 1 << LayerMask.NameToLayer("car");
				obscuring = false;
			}
			// Leaving any trigger while an edge run is shown starts the close timer.
			if (hasPlayedEdgeAnimation) {
				canShutEdgeRun = true;
			}


			// Leaving a ramp above 60 km/h locks X and Z rotation for the jump; the next collision
			// clears it in OnCollisionEnter.
			if (other.tag == "rampa") {
				if (GetComponent<Rigidbody>().velocity.magnitude * 3.6f > 60f) {
						GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
				}
			
			}
			
		}
		public float exposeAirbPoints;
		public float exposeEdgePoints;
		
		void OnCollisionEnter(Collision other){
			
			// Touching anything on layer 27 fails the level.
			if(other.gameObject.layer == 27){
				GameObject.FindWithTag("LevelController").GetComponent<LevelController>().FailWithPlane();
			}

			GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

			if(other.gameObject.tag == "cone"){
				// The cone is retagged so the same cone cannot give a second penalty.
				other.gameObject.tag = "Untagged";
				LC.addTwoSecondsPenalty();
			}
	
		}

	}
}
