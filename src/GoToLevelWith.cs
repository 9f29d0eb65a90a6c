/*
 * A menu entry for one challenge level. On start it finds the class badge sprite and label under
 * its parent's "SpaceforCat" child, sets the badge letter, colour and rewards from raceClass,
 * shows the first objective's name, and lights stars saved in PlayerPrefs under the level number.
 * OnLoadWithTheseValues hands the configured values to MenuUIAnimator.OnGoToRace, sets
 * CarsMenuHandler.classToShow and plays a click.
 */
using UnityEngine;

public class GoToLevelWith : MonoBehaviour {

	[Header("raceClass" ,order = 6)]
	public int raceClass  = 0;
	[Header("whichSceneToLoad" ,order = 5)]
	public int sceneNumber;
	[Header("thisLevelNumber" ,order = 4)]
	public int levelNumber;
	[Header("obTp: 0 Hl,1 Dr,2 ER, 3 Ds, 4 Dn, 5 Air, 6 None" ,order = 3)]
	public int[] objectiveTypes;
	public int[] rewards;
	public int[] pointsTargets;
	public float availableTime;
	[Header("target time hotlap" ,order = 0)]
	public float[] targetTime ;//objective time for hotlap

	public UISprite[] myStars;
	public UILabel thisChallenge;
	private UISprite spaceForColor;
	public UILabel classLabel;
	private string[] targetType = {"  Hotlap", "  Drift", "  Edge Run", "  Destruction", "  Donuts", "  Airborne"};
	public GameObject clicks;


	
	/// <summary>
	/// Replaces any inspector rewards for classes 0–4; e.g. raceClass 1 shows "A" in green with
	/// rewards 5143, 1000, 1000. Classes 2–4 share rewards and differ only in letter and colour,
	/// and other values change nothing.
	/// </summary>
	void ArChalClass()
	{

		if(raceClass==0)
		{
			classLabel.text = "B";
			spaceForColor.color = new Color(0,1,1,1);
			rewards = new int[]{1620,380,380};
		}
		if(raceClass==1)
		{
			classLabel.text = "A";
			spaceForColor.color = new Color(0,1,0,1);
			rewards = new int[]{5143,1000,1000};
		}
		if(raceClass==2)
		{
			classLabel.text = "S";
			spaceForColor.color = new Color(1,1,0,1);
			rewards = new int[]{15809,4000,4000};
		}
		if(raceClass==3)
		{
			classLabel.text = "Y";
			spaceForColor.color = new Color(178/255f,0,197/255f,1);
			rewards = new int[]{15809,4000,4000};

		}
		if(raceClass==4)
		{
			classLabel.text = "Z";
			spaceForColor.color = new Color(1,0,0,1);
			rewards = new int[]{15809,4000,4000};
		}


	}

	void Start () 
	{
		clicks=GameObject.Find ("ClickSoundFx");
		// Must precede ArChalClass, which colours spaceForColor.
		spaceForColor = transform.parent.Find("SpaceforCat").GetComponent<UISprite>();
		classLabel = transform.parent.Find("SpaceforCat").GetChild(0).GetComponent<UILabel>();
		ArChalClass();
		// Index follows the header codes, e.g. objectiveTypes[0] = 2 shows "  Edge Run".
		thisChallenge.text = targetType[objectiveTypes[0]];

		if(PlayerPrefs.HasKey(levelNumber.ToString()))
		{
			// Each saved entry is a star flag; a 1 turns that star white, and only the first three
			// are read.
			int[] stars = PlayerPrefsX.GetIntArray(levelNumber.ToString());
			for(int i=0 ; i<3 ;i++ )
			{
				if(stars[i]==1)
				{
					myStars[i].color = Color.white;
				}
			}
		}
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	public void OnLoadWithTheseValues()
	{
		GameObject.Find("UI Root").GetComponent<MenuUIAnimator>().OnGoToRace(sceneNumber,levelNumber,objectiveTypes,rewards,pointsTargets,availableTime,targetTime);
		// Shifted by one, so raceClass 0 becomes 1.
		CarsMenuHandler.classToShow = raceClass+1;
		clicks.GetComponent<PlayClick> ().onPlay ();
	}

}
