/*
 * Renders the cubemap once at start from renderFromPosition through a temporary, unrotated camera,
 * then destroys that camera immediately.
 */
using UnityEngine;

public class keepACube : MonoBehaviour {

    public Transform renderFromPosition;
    public Cubemap cubemap;

    void Start()
    {
        GameObject go = new GameObject("CubemapCamera");
        go.AddComponent<Camera>();
        go.transform.position = renderFromPosition.position;
        go.transform.rotation = Quaternion.identity;
        go.GetComponent<Camera>().RenderToCubemap(cubemap);
        DestroyImmediate(go);
    }
}
