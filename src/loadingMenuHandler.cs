/*
 * Builds a level briefing from the static data in MenuUIAnimator while loading the level's scene
 * in the background. Start fills the title, description, star goals, saved star colours and
 * location picture through OnGoToRace. It then runs a coroutine that loads a scene by build index
 * and moves the load bar each frame. Scene 7 is shown as a tutorial, and level number 111 as a
 * free run that has no goals.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class loadingMenuHandler : MonoBehaviour {

    /// <summary>
    /// Indexed by objective type, in the same order as CTDString below; only index 0 is paired with
    /// a time, and the others with a number.
    /// </summary>
    private string[] ChalTypeString = new string[] { "Hotlap", "Drift", "EdgeRun", "Destruction", "Donuts", "Airborne" };
    private string[] CTDString = new string[] { "Complete the challenge in less than ", "Drift points to score: ", "EdgeRun points to score: ", "Destruction points to score: ", "Donuts to complete: ", "Airborne points to score: " };
    /// <summary>
    /// Prefixes for the second and third star times when the objective type is 0.
    /// </summary>
    private string[] secStarLaps = new string[] { "Ace Lap ", "Master Lap " };

    public UILabel ChalType;
    public UILabel ChalTypeDescription;
    public UILabel secondStarType;
    public UILabel thirdStarType;

    public UISprite[] starsGained;
    public UITexture locText;
    public Texture[] locationTexture;
    
    [HideInInspector]
    int whichSceneL;
    int levelNumberL;
    

    /// <summary>
    /// Overwritten with MenuUIAnimator's values in OnGoToRace before they are read.
    /// </summary>
    int[] objectiveTypesL = new int[3];
    int[] moneyPrizesL = new int[3];
    int[] pointsToReachL = new int[3];
    float withinTimeL;
    float[] goalTimeL = new float[3];

    public UISlider loadBar;

    public UILabel infTime;
    public UILabel infRank;

    public GameObject labelsContainer;
    
    // Use this for initialization
    void Start () {

        // Labels are filled first; the scene load then continues as a coroutine over later frames.
        OnGoToRace();
        StartCoroutine(LoadNewScene());

        infTime.text = MenuUIAnimator.infoTime;
        infRank.text = MenuUIAnimator.infoRank;
    }
	
	// Update is called once per frame
	void Update () {

        Debug.Log(MenuUIAnimator.levelNumber);
	}

    IEnumerator LoadNewScene()
    {
        // Loads the scene after the chosen one by build index, so whichScene 2 loads index 3.
        AsyncOperation async = SceneManager.LoadSceneAsync(MenuUIAnimator.whichScene + 1);
        while (!async.isDone)
        {
            // The bar follows the operation's progress every frame until it reports done.
            loadBar.value = async.progress;
            yield return null;
        }
    }

    //LEVELS DESCRIPTION///////////////////////
    public void OnGoToRace()
    {
        

        whichSceneL = MenuUIAnimator.whichScene;
        levelNumberL = MenuUIAnimator.levelNumber;
        //label types and actions
        objectiveTypesL = MenuUIAnimator.objectiveTypes;
        moneyPrizesL = MenuUIAnimator.moneyPrizes;
        pointsToReachL = MenuUIAnimator.pointsToReach;

        withinTimeL = MenuUIAnimator.withinTime;
        goalTimeL = MenuUIAnimator.goalTime;

            // Scenes up to 3 use locationTexture[whichScene - 1], so scene 2 shows element 1; this
            // expects whichScene to be at least 1. Higher scenes keep the current texture.
            if (whichSceneL <= 3)
            {
                locText.mainTexture = locationTexture[whichSceneL - 1];
            }

        // Together with the next two checks this sets exactly one title: Tutorial for scene 7
        // (even with level 111), Free run for level 111 elsewhere, otherwise the name of the first
        // objective type.
        if (whichSceneL != 7 && levelNumberL!= 111)
        {
            ChalType.text = ChalTypeString[MenuUIAnimator.objectiveTypes[0]];
        }

        if(whichSceneL == 7)
        {
            ChalType.text = "Tutorial";
        }

        if (whichSceneL != 7 && levelNumberL == 111)
        {
            ChalType.text ="Free run";
        }
        // Saved stars are an int array keyed by the level number, with at least three entries. A 1
        // shows white and anything else shows black, so {1,0,1} lights the first and third stars.
        if (PlayerPrefs.HasKey(MenuUIAnimator.levelNumber.ToString()))
        {
            int[] stars = PlayerPrefsX.GetIntArray(MenuUIAnimator.levelNumber.ToString());

            for (int i = 0; i < 3; i++)
            {
                if (stars[i] == 1)
                {
                    starsGained[i].color = Color.white;
                }
                else
                {
                    starsGained[i].color = Color.black;
                }
            }

        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                starsGained[i].color = Color.black;
            }

        }
        
        
        // Type 0 is a timed lap, so all three goals are shown as times from goalTime. Otherwise
        // each star line shows its own objective text and target.
        if(MenuUIAnimator.objectiveTypes[0] == 0)
        {
            ChalTypeDescription.text = CTDString[MenuUIAnimator.objectiveTypes[0]] + FormatTime(goalTimeL[0]);

            secondStarType.text = secStarLaps[0] + FormatTime(goalTimeL[1]);

            thirdStarType.text = secStarLaps[1] + FormatTime(goalTimeL[2]);
        }
        else
        {
            ChalTypeDescription.text = CTDString[MenuUIAnimator.objectiveTypes[0]] + MenuUIAnimator.pointsToReach[0];

            secondStarType.text = CTDString[MenuUIAnimator.objectiveTypes[1]] + MenuUIAnimator.pointsToReach[1];

            thirdStarType.text = CTDString[MenuUIAnimator.objectiveTypes[2]] + MenuUIAnimator.pointsToReach[2];
        }

        // Runs last, so for level 111 it replaces the texts set above and hides the stars and
        // every label under labelsContainer.
        if(MenuUIAnimator.levelNumber == 111)
        {
            ChalTypeDescription.text = "Drive without pressure" ;
            secondStarType.text = " ";
            thirdStarType.text = " ";

            for(int i = 0; i < starsGained.Length; i++)
            {
                starsGained[i].gameObject.SetActive(false);
            }

            UILabel[] labels = labelsContainer.GetComponentsInChildren<UILabel>();
            
            for(int i = 0; i < labels.Length; i++)
            {
                labels[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Formats seconds as mm:ss:fff: 75.25 gives minutes 1, seconds 15 and (int)75250 % 1000 = 250,
    /// so 01:15:250. Minutes can grow past two digits.
    /// </summary>
    private string FormatTime(float time)
    {
        int intTime = (int)time;
        int minutes = intTime / 60;
        int seconds = intTime % 60;
        int milliseconds = (int)(time * 1000) ;
        milliseconds = milliseconds % 1000;
        string timeText = string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, milliseconds);

        return timeText;
    }
}
