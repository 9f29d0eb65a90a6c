using UnityEngine;

public class HandleDotPoint : MonoBehaviour {

    public GameObject itemToRadar;
    /// <summary>
    /// Template markers cloned in Start: donSimb once per donut, desSimb once per destruction, and
    /// cpSimb once for the object named "0".
    /// </summary>
    public GameObject donSimb;
    public GameObject desSimb;
    public GameObject cpSimb;
    public GameObject car;
    public GameObject[] donuts;
    public GameObject[] destructions;
    /// <summary>
    /// donSimbs[i] is the marker for donuts[i], and destrSimbs[i] is the marker for
    /// destructions[i]; the loops in Update rely on this index pairing.
    /// </summary>
    public GameObject[] donSimbs;
    public GameObject[] destr;
    public GameObject[] destrSimbs;
    public GameObject cp;
    public GameObject cpSimbs;

    // Use this for initialization
    void Start () {
        // When no object is named "0", cp is null and no checkpoint marker is created.
        cp = GameObject.Find("0");
        car = GameObject.FindWithTag("Car");
        // Targets are collected only once here, so objects that get these tags later have no
        // marker.
        donuts = GameObject.FindGameObjectsWithTag("donut");
        destructions = GameObject.FindGameObjectsWithTag("destruction");
        donSimbs = new GameObject[donuts.Length];
        destrSimbs = new GameObject[destructions.Length];

        for (int i2d = 0; i2d < donuts.Length; i2d++)
        {
            donSimbs[i2d] = Instantiate(donSimb);
            donSimbs[i2d].transform.parent = this.gameObject.transform;
            donSimbs[i2d].transform.localScale = new Vector3(1f, 1f, 1f);
        }

        for (int i2d = 0; i2d < destructions.Length; i2d++)
        {
            destrSimbs[i2d] = Instantiate(desSimb);
            destrSimbs[i2d].transform.parent = this.gameObject.transform;
            destrSimbs[i2d].transform.localScale = new Vector3(1f, 1f, 1f);
        }

        if (cp != null)
        {
            cpSimbs = Instantiate(cpSimb);
            cpSimbs.transform.parent = this.gameObject.transform;
            cpSimbs.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // Templates are hidden only after cloning, because Instantiate copies the active state and
        // hiding them first would make every clone start inactive.
        donSimb.SetActive(false);
        desSimb.SetActive(false);
        cpSimb.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {

        // The radar's roll follows the car's yaw plus 180 degrees, so the map turns as the car
        // turns.
        this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, this.transform.eulerAngles.y, car.transform.eulerAngles.y + 180);

        
        if (cp != null)
        {
            float dist1 = Vector3.Distance(car.transform.position, cp.transform.position);
            // The offset's x and z become the marker's local x and y, laying the ground plane onto
            // the radar face.
            Vector3 vv1 = car.transform.localPosition - cp.transform.position;

            if (dist1 < 50)
            {
                cpSimbs.transform.localPosition = new Vector3(vv1.x, vv1.z, 0f);
            }
            // Beyond 50 units the offset is scaled to length 50, which pins the marker to the
            // radar edge in the same direction: offset x 60, z 80 at distance 100 gives (30, 40).
            // At exactly 50, neither branch runs and the marker keeps its last position.
            if (dist1 > 50)
            {
                var x1 = vv1.x * 50f / dist1;
                var z1 = vv1.z * 50f / dist1;
                cpSimbs.transform.localPosition = new Vector3(x1, z1, 0f);
            }



        }
        else
        {
            if (cpSimbs != null)
            {
                // With no checkpoint, the marker is hidden if it was ever created.
                cpSimbs.SetActive(false);
            }
        }
        

        for (int i = 0; i < donSimbs.Length; i++)
        {

            // Destroyed donuts compare equal to null under Unity's equality check, so their
            // markers are hidden.
            if (donuts[i] == null)
            {
                donSimbs[i].SetActive(false);
                continue;
            }
            // A donut whose tag has been changed to "Untagged" is treated as gone.
            if(donuts[i].tag == "Untagged")
            {
                donSimbs[i].SetActive(false);
                continue;
            }
            var dist = Vector3.Distance(car.transform.position, donuts[i].transform.position);

            Vector3 vv = car.transform.localPosition - donuts[i].transform.position;
            if (dist < 50)
            {
                donSimbs[i].transform.localPosition = new Vector3(vv.x, vv.z, 0f);
            }
            if (dist > 50)
            {
                var x = vv.x * 50f / dist;
                var z = vv.z * 50f / dist;
                donSimbs[i].transform.localPosition = new Vector3(x, z, 0f);
            }


        }

        for (int i = 0; i < destrSimbs.Length; i++)
        {

            // Destructions are hidden only once destroyed, because their tag is not checked.
            if (destructions[i] == null)
            {
                destrSimbs[i].SetActive(false);
                continue;
            }
            var dist = Vector3.Distance(car.transform.position, destructions[i].transform.position);


            Vector3 vv = car.transform.localPosition - destructions[i].transform.position;
            if (dist < 50)
            {
                destrSimbs[i].transform.localPosition = new Vector3(vv.x, vv.z, 0f);
            }
            if (dist > 50)
            {
                var x = vv.x * 50f / dist;
                var z = vv.z * 50f / dist;
                destrSimbs[i].transform.localPosition = new Vector3(x, z, 0f);
            }


        }




    }
}
