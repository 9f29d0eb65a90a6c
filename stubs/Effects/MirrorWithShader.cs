// Stand-in for the mirror reflection effect: it holds its settings and renders nothing.
using UnityEngine;

public class MirrorWithShader : MonoBehaviour
{
	public LayerMask ReflectLayers = -1;
	public int Iterations = 1;
	public Shader Shader;
	public int TextureSize = 256;
}
