/*
 * Shows and upgrades one car's stats in a garage screen and handles its paint. Start restores the
 * saved paint, the class badge and three bars, each a fraction of its absolute maximum, then adds
 * any saved upgrade levels. Each upgrade raises a bar by a fixed step: the starting gap to its max
 * bar divided by the number of prices. The new level is stored under the car number plus "up".
 * Paint buttons are cloned from one colorButton, and the chosen colour is saved under the car
 * number plus "col".
 */
using UnityEngine;

public class Statistics : MonoBehaviour {

	[Header("this car number")]
	public int carNo;
	[Header("Hide Color Chose?")]
	public bool hideCol;
	public float actualMaxSpeed;
	public float maxMaxSpeed;
	public float actualAcceleration;
	public float maxAcceleration;
	public float actualNitro;
	public float maxNitro;
	public float absoluteMaxSpeed = 400;
	public float absoluteAcceleration = 5000;
	public float absoluteNitro = 5000;
	[Header("thisCarClass: 0-B 1-A 2-S 3-Y 4-Z")]
		public int carClass;

	public UISlider maxSpeedBar;
	public UISlider currentSpeed;
	public UISlider upgradeSpeed;

	public UISlider maxAcceBar;
	public UISlider currentAcce;
	public UISlider upgradeAcce;

	public UISlider maxNitroBar;
	public UISlider currentNitro;
	public UISlider upgradeNitro;

	[HideInInspector]
	public float gainAcc;
	public float gainSpeed;
	public float gainNitro;

	[Header("upgradePrices")]
	public int[] upgradeSpeedPrices;
	public int[] upgradeAccePrices;
	public int[] upgradeNitroPrices;

	[Header("colors")]
	public Color[] paints;

	[HideInInspector]
	public GameObject colorButton;

	string up = "up";
	/// <summary>
	/// Upgrade levels for speed, acceleration and nitro; a level of 1 means no upgrade has been
	/// bought.
	/// </summary>
	int[] levelsEach = new int[3];

	/// <summary>
	/// Fixed bar step per upgrade, set once in Start from the starting bars.
	/// </summary>
	float speedValueDividendum;
	float acceValueDividendum;
	float nitroValueDividendum;

	public Material LiveryMat;
	public Material StripesMat;

	// Use this for initialization
	void Start () {
	
		string k = carNo.ToString () + "col";

		if (PlayerPrefs.HasKey(k)) {
			// Saved as r, g, b, a by onChangeColor.
			float[] c = PlayerPrefsX.GetFloatArray (k);
			LiveryMat.color = new Color (c [0], c [1], c [2], c [3]);

		}
		carClassBadge = GameObject.Find ("CarClassBadge").GetComponent<UISprite> ();
		carClassLabel = GameObject.Find ("CarClassLabel").GetComponent<UILabel> ();
		// Needs the badge and label found just above.
		ArrangeCarClassUI ();

		if (carNo == 11 || carNo == 12) {
			AdjustStripesCol ();
		}

		// One slot per cloned paint button; paint 0 reuses colorButton itself.
		delColorsButts = new GameObject[paints.Length - 1];
		colorButton = GameObject.FindWithTag ("colorButton");
		Pos = 0;
		maxSpeedBar = GameObject.Find("MaxTopSpeedBackground").GetComponent<UISlider>();
		currentSpeed = GameObject.Find ("TopSpeedBackground").GetComponent<UISlider>();
		upgradeSpeed = GameObject.Find ("UpgradeTopSpeedBackground").GetComponent<UISlider>();

		maxAcceBar = GameObject.Find("MaxAccelerationBackground").GetComponent<UISlider>();
		currentAcce = GameObject.Find ("AccelerationBackground").GetComponent<UISlider>();
		upgradeAcce = GameObject.Find ("UpgradeAccelerationBackground").GetComponent<UISlider>();

		maxNitroBar = GameObject.Find("MaxNitroBackground").GetComponent<UISlider>();
		currentNitro = GameObject.Find ("NitroBackground").GetComponent<UISlider>();
		upgradeNitro = GameObject.Find ("UpgradeNitroBackground").GetComponent<UISlider>();

		// The steps must come from the starting bars, before saved levels are added below.
		updateBarsValues ();
		// For example, max 0.9, current 0.5 and 4 prices give a step of 0.1, so four upgrades
		// bring current up to 0.9.
		speedValueDividendum = (maxSpeedBar.value - currentSpeed.value)/upgradeSpeedPrices.Length;
		acceValueDividendum = (maxAcceBar.value - currentAcce.value)/upgradeAccePrices.Length;
		nitroValueDividendum = (maxNitroBar.value - currentNitro.value)/upgradeNitroPrices.Length;
		gainSpeed = (maxSpeedBar.value - currentSpeed.value)/upgradeSpeedPrices.Length+currentSpeed.value;
		gainAcc = (maxAcceBar.value - currentAcce.value)/upgradeAccePrices.Length+currentAcce.value;
		gainNitro = (maxNitroBar.value - currentNitro.value)/upgradeNitroPrices.Length+currentNitro.value;
		string p = carNo.ToString () + up;

		// A saved level L adds L-1 steps: level 3 moves current from 0.5 to 0.7, and the next gain
		// becomes 0.8.
		if (PlayerPrefs.HasKey(p)) {
			levelsEach = PlayerPrefsX.GetIntArray (p);
			currentSpeed.value +=speedValueDividendum*(levelsEach [0]-1);
			currentAcce.value +=acceValueDividendum*(levelsEach [1]-1);
			currentNitro.value +=nitroValueDividendum*(levelsEach [2]-1);
			upgradeGainValues ();
		}

	}

	[HideInInspector]
	public UISprite carClassBadge;
	public UILabel carClassLabel;

	/// <summary>
	/// Classes 0 to 4 set the letter and the badge colour; any other value leaves both unchanged.
	/// </summary>
	void ArrangeCarClassUI()
	{
		Debug.Log ("Arranging...");
		if (carClass == 0) {
			carClassLabel.text = "B";
			carClassBadge.color = new Color(0, 1,1, 1);
		}
		if (carClass == 1) {
			carClassLabel.text = "A";
			carClassBadge.color = new Color(0, 1,0, 1);
	
		}
		if (carClass == 2) {
			carClassLabel.text = "S";
			carClassBadge.color = new Color(1, 1,0, 1);

		}
		if (carClass == 3) {
			carClassLabel.text = "Y";
			carClassBadge.color = new Color(178/255f, 0,197/255f, 1);

		}
		if (carClass == 4) {
			carClassLabel.text = "Z";
			carClassBadge.color = new Color(1, 0,0, 1);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
	void updateBarsValues()
	{
		// Every bar is scaled to its absolute maximum.
		maxSpeedBar.value =  maxMaxSpeed/absoluteMaxSpeed;
		currentSpeed.value = actualMaxSpeed/absoluteMaxSpeed;
		// The upgrade bars start level with the current bars.
		upgradeSpeed.value = actualMaxSpeed/absoluteMaxSpeed;

		maxAcceBar.value =  maxAcceleration/ absoluteAcceleration;
		currentAcce.value = actualAcceleration/absoluteAcceleration;
		upgradeAcce.value =actualAcceleration/absoluteAcceleration;

		maxNitroBar.value =  maxNitro/absoluteNitro;
		currentNitro.value =actualNitro/absoluteNitro;
		upgradeNitro.value =actualNitro/absoluteNitro;

	}
	void upgradeGainValues()
	{
		// The next upgrade adds the one step that Start uses. With max 0.8, current 0.56 and 5
		// prices: 0.06+0.56 = 0.62.
		gainSpeed = speedValueDividendum+currentSpeed.value;
		gainAcc = acceValueDividendum+currentAcce.value;
		gainNitro = nitroValueDividendum+currentNitro.value;

	}
	//levelsEach[0] = speed, 1 = acceleration, 2, nitro

	public void improveSpeed()
	{
		// Saves the level first, then sets the bar to the precomputed gain, since adding gain
		// minus current leaves exactly gain. It then prepares the next gain; the acceleration and
		// nitro methods follow the same order.
		improveValues (0);
		currentSpeed.value += gainSpeed-currentSpeed.value;

		upgradeGainValues ();
	}
	public void improveAcceleration()
	{
		improveValues (1);
		currentAcce.value += gainAcc-currentAcce.value;

		upgradeGainValues ();

	}
	public void improveNitro()
	{
		improveValues (2);
		currentNitro.value += gainNitro-currentNitro.value ;

		upgradeGainValues ();

	}
	/// <summary>
	/// Reads the levels fresh from PlayerPrefs, or starts all three at 1 when the key is absent. It
	/// then adds one to the chosen field and saves: with no key, field 1 stores [1, 2, 1].
	/// </summary>
	void improveValues(int whichField)
	{
		string p = carNo.ToString () + up;
		int[] levelsEach = new int[3];

		if (PlayerPrefs.HasKey(p)) {
			levelsEach = PlayerPrefsX.GetIntArray (p);
		} else {
			levelsEach [0] = 1;
			levelsEach [1] = 1;
			levelsEach [2] = 1;
		}
		levelsEach [whichField] += 1;
		PlayerPrefsX.SetIntArray (p, levelsEach);
	}

	/// <summary>
	/// Clones made by onOpenColorButtons, kept so onCloseColor can destroy them.
	/// </summary>
	GameObject[] delColorsButts;
	[HideInInspector]
	private float Pos;
	public void onOpenColorButtons()
	{
		Pos = 0;
		// The original button stands for paint 0. Each clone below sits 120 units further along x
		// in its parent's local space and carries its paint index in colorChanger.
		colorButton.GetComponentInChildren<UISprite> ().color = paints [0];
		colorButton.GetComponent<colorChanger> ().colorNumber = 0;



		for (int i = 1; i < paints.Length; i++) {
			Pos += 120;
			GameObject go = Instantiate (colorButton, new Vector3(colorButton.transform.localPosition.x,colorButton.transform.localPosition.y,colorButton.transform.localPosition.z), colorButton.transform.rotation,colorButton.transform.parent);
			go.transform.localPosition = new Vector3 (colorButton.transform.localPosition.x + Pos, colorButton.transform.localPosition.y, colorButton.transform.localPosition.z);
			go.GetComponentInChildren<UISprite> ().color = paints [i];
			go.GetComponent<colorChanger> ().colorNumber = i;
			delColorsButts [i - 1] = go;
		}
	}

	/// <summary>
	/// Applies and saves the paint so Start restores it next time; cars 11 and 12 also recolour
	/// their stripes.
	/// </summary>
	public void onChangeColor(int whichColor)
	{
		this.LiveryMat.color = paints [whichColor];
		string k = carNo.ToString () + "col";
		float[] cols = new float[]{ paints [whichColor].r, paints [whichColor].g, paints [whichColor].b, paints [whichColor].a };
		PlayerPrefsX.SetFloatArray (k, cols);
		for (int i = 0; i < cols.Length; i++) {
			if (carNo == 11 || carNo == 12) {
				AdjustStripesCol ();
			}
		}
	}

	/// <summary>
	/// Picks a stripe colour by matching only the livery's red channel, within 0.01, against listed
	/// values. If nothing matches, the stripes keep their colour; if several blocks match, the
	/// later one wins.
	/// </summary>
	private void AdjustStripesCol()
	{
		if (carNo == 11) {
			if (Mathf.Abs (207 / 255f - LiveryMat.color.r) < 0.01f || Mathf.Abs (117 / 255f - LiveryMat.color.r) < 0.01f || Mathf.Abs (99 / 255f - LiveryMat.color.r) < 0.01f) {
				StripesMat.color = new Color (45 / 255f, 45 / 255f, 45 / 255f, 1);

			}
			if (Mathf.Abs( 225/255f - LiveryMat.color.r) < 0.01f || Mathf.Abs(12/255f-LiveryMat.color.r)<0.01f) {
				StripesMat.color = new Color (33 / 255f, 48 / 255f, 122 / 255f, 1);

			}
			if (Mathf.Abs( 33/255f - LiveryMat.color.r) < 0.01f) {
				StripesMat.color = new Color (225 / 255f, 222 / 255f, 222/255f, 1);

			}
		}

		if (carNo == 12) {
			if (Mathf.Abs(161 / 255f - LiveryMat.color.r)<0.01f||Mathf.Abs( 221 / 255f - LiveryMat.color.r) < 0.01f || Mathf.Abs(83 / 255f - LiveryMat.color.r) < 0.01f || Mathf.Abs(4 / 255f - LiveryMat.color.r) < 0.01f|| Mathf.Abs(215 / 255f - LiveryMat.color.r) < 0.01f) {
				StripesMat.color = new Color (15 / 255f, 12 / 255f, 14 / 255f, 1);

			}
			if (Mathf.Abs(23/255f-LiveryMat.color.r)<0.01f||Mathf.Abs(15/255f-LiveryMat.color.r)<0.01f) {
				StripesMat.color = new Color (221 / 255f, 221 / 255f, 221 / 255f, 1);

			}
		}
	}
	/// <summary>
	/// Destroys the clones, which Unity removes at the end of the frame; car 11 also rechecks its
	/// stripes.
	/// </summary>
	public void onCloseColor()
	{
	Debug.Log ("here");
		for (int i = 0; i < delColorsButts.Length; i++) {
			Destroy (delColorsButts [i]);
			if (carNo == 11) {
				AdjustStripesCol ();
			}
		}
	}
}
