/*
 * Scatters copies of bush over this object's collider at start. It places half of bushesCount, or
 * 800 on the lowest quality level. Each placement casts a vertical ray from high above at a
 * jittered point of a 100 by 100 grid and keeps only rays that hit this collider. Grid sweeps
 * repeat until the count is reached, and each bush gets a random scale, plus a height offset and
 * turn chosen by the loaded level.
 */
using UnityEngine;


public class PopulateField : MonoBehaviour
{
	public GameObject bush;

    public int bushesCount = 10000;

    private void Start()
    {



		// Integer halving: 10000 gives 5000. The quality-level check below overrides this value.
		bushesCount = Mathf.RoundToInt (bushesCount/2);

		if (QualitySettings.GetQualityLevel () == 0) {
			bushesCount = 800;

		}


		genTurboBushes ();

    }




    private void genTurboBushes()
    {
        // Rays start 100000 units up and reach twice that far down, so they find any surface of
        // this collider between y = -100000 and y = 100000.
        Vector3 pos = new Vector3(0,100000  ,0);
        float rayLen = Mathf.Abs(pos.y) * 2;

        Ray ray;
        ray = new Ray();

        ray.direction = -Vector3.up;

        RaycastHit hit;


        Vector3 boundMin = GetComponent<Collider>().bounds.min;
        Vector3 boundMax = GetComponent<Collider>().bounds.max;

        int bushesToGenerate = bushesCount;

        int slice = 100; //x and Z nmumber of rays

        // The cell size is the x extent divided by 100, and it is used for z as well. For example,
        // 200 units wide gives cells of 2, so the jitter spans 4.
        float kernelConst = (boundMax.x - boundMin.x) / slice;

        float kernelSize = kernelConst * 2;

        float[,] weights = new float[slice, slice];
        float[,] weightsKernel = new float[slice, slice];


        for (int i = 0; i < slice; i++)
        {
            for (int j = 0; j < slice; j++)
            {
                weights[i, j] = 0.5f;

                pos.x = boundMin.x + i * kernelConst;
                pos.z = boundMin.z + j * kernelConst;
                ray.origin = pos;

                if (GetComponent<Collider>().Raycast(ray, out hit, rayLen))
                {
                    weights[i, j] = 1;
                    if (Random.value < 0.3f) 
                    {
                        weights[i, j] = Random.value * 0.5f;
                    }                  
                }
            }
        }


        for (int e = 0; e < 4; e++) //blur iter
        {
            for (int i = 0; i < slice; i++)
            {
                for (int j = 0; j < slice; j++)
                {
                    weightsKernel[i, j] = 0;
                    for (int k = -1; k < 2; k++)
                    {
                        for (int l = -1; l < 2; l++)
                        {
                            weightsKernel[i, j] += weights[Clamp(i + k, slice), Clamp(j + l, slice)]; 
                        }
                    }
                    weightsKernel[i, j] /= 9; //Kernel size   
                }
            }


            for (int i = 0; i < slice; i++)
            {
                for (int j = 0; j < slice; j++)
                {
                    weights[i, j] = weightsKernel[i, j]; // duplicating
                }
            }
        }


        // Sweeps go on until bushesCount bushes stand. The loop ends only after enough rays have
        // hit.
        while (bushesToGenerate > 0) // infinite fail
        {
            for (int i = 0; i < slice && bushesToGenerate > 0; i++)
            {
                for (int j = 0; j < slice && bushesToGenerate > 0; j++)
                {
                    // Each ray falls at a random point within one cell either side of its grid
                    // point. With cell size 2 and i = 0, x lies in [min-2, min+2). Rays that fall
                    // off the collider miss and are not counted.
                    pos.x = boundMin.x + i * kernelConst - kernelConst + Random.value * kernelSize;
                    pos.z = boundMin.z + j * kernelConst - kernelConst + Random.value * kernelSize;

                    ray.origin = pos;

                    if (GetComponent<Collider>().Raycast(ray, out hit, rayLen))
                    {

                        float rnd = Random.value;

						// In build levels 13 to 18, bushes sit 0.4 below the hit and scale from 1
						// to 1.5. Elsewhere they sit 0.4 above, scale from 1 to 2, and turn about
						// y by the same random value times 360, so larger bushes also turn
						// further.
						if (Application.loadedLevel > 12 && Application.loadedLevel < 19) {
							GameObject b = Instantiate (bush, new Vector3 (pos.x, hit.point.y-0.4f, pos.z), bush.transform.rotation);
							rnd *= 0.5f;
							b.transform.localScale = new Vector3 (rnd + 1, rnd + 1, rnd + 1);
						} else {
							GameObject b = Instantiate (bush, new Vector3 (pos.x, hit.point.y+ 0.4f, pos.z), bush.transform.rotation);

							b.transform.localScale = new Vector3 (rnd + 1, rnd + 1, rnd + 1);
							b.transform.eulerAngles = new Vector3 (b.transform.eulerAngles.x, rnd * 360, b.transform.eulerAngles.z);
						}
                        bushesToGenerate--;

                    }
                }
            }
        }
    }

    /// <summary>
    /// Wraps an index once around the grid rather than clamping it: with size 100, -1 gives 99 and
    /// 100 gives 0.
    /// </summary>
    int Clamp(int v, int size)
    {
        if (v < 0)
        {
            return v + size;
        }
        else if (v >= size)
        {
            return v - size;
        }
        return v;
    }
}
