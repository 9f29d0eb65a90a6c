/*
 * Moves this object with iTween along scene objects named LandingPhase (0) onward over 200
 * seconds, facing along the path. It pulses the alpha of three tint materials in red, green and
 * white.
 */
using UnityEngine;


public class moveLandingPlane : MonoBehaviour {

    public int pathLenght;
    public Transform[] movingPath;

    public Material[] flashlights;

    float[] counter = new float[3];
    float[] alpha = new float[3];

    // Use this for initialization
    void Start () {
        iTween.Init(gameObject);
        movingPath = new Transform[pathLenght];

        for (int i = 0; i < pathLenght; i++)
        {
            // Looks up LandingPhase (0) through LandingPhase (pathLenght - 1) by name, in order.
            movingPath[i] = GameObject.Find("LandingPhase (" + i + ")").GetComponent<Transform>();

        }

        iTween.MoveTo(gameObject, iTween.Hash("path", movingPath, "time",  200, "orientToPath", true, "lookahead", 0.01f, "lookTime", 0.01f));
	}
	
	// Update is called once per frame
	void Update () {

        // Once a light's counter passes 1 s, its alpha rises to 1 over about a second and the
        // counter resets. While the counter is under 1, alpha fades. All three start at zero, so
        // they pulse in step, about every 2 s.
        for (int i = 0; i < 3; i++)
        {
            counter[i] += Time.deltaTime;

            if (counter[i] > 1)
            {
                alpha[i] += Time.deltaTime;
                alpha[i] = Mathf.Clamp(alpha[i], 0, 1);
                if (alpha[i] == 1)
                {
                    counter[i] = 0;
                }
            }
            if (counter[i] < 1)
            {
                alpha[i] -= Time.deltaTime;
                alpha[i] = Mathf.Clamp(alpha[i], 0, 1);
            }
        }
        flashlights[0].SetColor("_TintColor", new Color(1, 0, 0, alpha[0]));
        flashlights[1].SetColor("_TintColor", new Color(0, 1, 0, alpha[1]));
        flashlights[2].SetColor("_TintColor", new Color(1, 1, 1, alpha[2]));
	}
}
