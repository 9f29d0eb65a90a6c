using UnityEngine;

/// <summary>
/// Camera fly-through: walks movePathAll two transforms at a time, fading a black overlay out at
/// the start of each segment and back in near its end.
/// </summary>
public class itweenAnimatorMenu : MonoBehaviour
{
    
    public Transform[] movePath; // An array of transforms for the camera to move on
    public Transform[] lookPath; // An array of transforms for the camera to look at
    public Transform lookTarget; // The transform for the camera to look at
    // storage for swapping//

    public Transform[] movePathAll; // An array of transforms for the camera to move on
    public Transform[] lookTargetAll; // An array of transforms for the camera to look in
    int pathProgressive;
    int lookProgressive;
    
    public float[] speeds; // How fast will the camera progress trougth paths//
    public float speed;
    public float percentage;
    public Renderer transition;

    bool fade;
    float transientValue = 1f;

    void Start()
    {
        iTween.Init(gameObject);
        // The first pair of movePathAll is the first segment, so movePathAll needs at least two
        // entries.
        movePath = new Transform[2] { movePathAll[0], movePathAll[1] };
        speed = speeds[0];
        
    }
    
    /// <summary>
    /// While the segment is below 90%, alpha drops by about one per second, so the overlay clears
    /// in roughly a second.
    /// </summary>
    void doTransition()
    {
        if (transientValue > 0 && percentage < 0.9f)
            transientValue -= Time.deltaTime;
        transientValue = Mathf.Clamp(transientValue, 0, 1);

        Color transientColor = new Color(0, 0, 0, transientValue);
        transition.materials[0].SetColor("_TintColor", transientColor);
    }

    /// <summary>
    /// Each enable starts fully black and fades in from there.
    /// </summary>
    void OnEnable()
    {
        transientValue = 1;
        doTransition();

    }

    // Update is called once per frame
    void Update()
    {
        doTransition();

        if (transientValue > 0)
        {
            transition.gameObject.GetComponent<Collider>().enabled = true;
        }
        else
        {
            transition.gameObject.GetComponent<Collider>().enabled = false;
        }

        //We are using the iTween.PutOnPath function. It lets us specify where on the entire paths do we want our object placed on.
        //Percentage is the amount of the path completed so far, hence should vary from 0-1  
        if (percentage > 0.9f && pathProgressive < movePathAll.Length - 2)
            transientValue += Time.deltaTime;

        // The fade-in past 90% is skipped on the last segment, so the wrap back to the first pair
        // happens without a fade.
        transientValue = Mathf.Clamp(transientValue, 0, 1);




        // A finished segment advances by two; with six entries segments start at 0, 2, 4, then
        // wrap to 0, always at speeds[0].
        if (percentage >1)
        {
            
            if (pathProgressive < movePathAll.Length-2)
            {
                pathProgressive += 2;

                lookProgressive++;

                speed = speeds[0];
                movePath = new Transform[2] { movePathAll[pathProgressive], movePathAll[pathProgressive + 1] };
                
                percentage = 0;
               
                
            }

            else
            {
                percentage = 0;
                movePath = new Transform[2] { movePathAll[0], movePathAll[1] };
                speed = speeds[0];
                pathProgressive = 0;
            }
        }
       
        else
            percentage += Time.deltaTime * speed;

        
        iTween.PutOnPath(gameObject, movePath, percentage);
        transform.LookAt(lookTarget);
    }

    /// <summary>
    /// Clears the overlay at once and hands over to CamMouseOrbit; disabling this stops path
    /// motion.
    /// </summary>
    public void SwitchToOrbitMode()
    {
        Color transientColor = new Color(0, 0, 0, 0);
        transition.materials[0].SetColor("_TintColor", transientColor);
        GetComponent<CamMouseOrbit>().enabled = true;
        enabled = false;
    }

}
