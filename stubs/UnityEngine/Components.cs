// Stand-in for Unity's built-in components (UnityEngine.dll): box colliders and raycasts with no
// simulation, a perspective camera, and renderer, light, particle and audio components that only
// hold state.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			if (!enabled || !gameObject.activeInHierarchy || !Intersect(ray, out float distance) || distance > maxDistance)
				return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = this };
			return true;
		}

		internal virtual bool Intersect(Ray ray, out float distance)
		{
			distance = 0;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		Vector3 Local(Vector3 direction) =>
			Vector3.Scale(Quaternion.Inverse(transform.rotation) * direction, new Vector3(1 / transform.lossyScale.x, 1 / transform.lossyScale.y, 1 / transform.lossyScale.z));

		public override Bounds bounds {
			get {
				Vector3 s = Vector3.Scale(size, transform.lossyScale) / 2, min = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity), max = -min;
				Vector3 c = transform.position + transform.rotation * Vector3.Scale(center, transform.lossyScale);
				for (int i = 0; i < 8; i++) {
					Vector3 p = c + transform.rotation * new Vector3((i & 1) == 0 ? -s.x : s.x, (i & 2) == 0 ? -s.y : s.y, (i & 4) == 0 ? -s.z : s.z);
					min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				return new Bounds { min = min, max = max };
			}
		}

		/// <summary>
		/// Slab test in the box's own space; the ray's parameter is the world distance.
		/// </summary>
		internal override bool Intersect(Ray ray, out float distance)
		{
			Vector3 o = Local(ray.origin - transform.position) - center, d = Local(ray.direction);
			float near = 0, far = Mathf.Infinity;
			distance = 0;
			for (int axis = 0; axis < 3; axis++) {
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float half = (axis == 0 ? size.x : axis == 1 ? size.y : size.z) / 2;
				if (Math.Abs(da) < 1e-12f) {
					if (Math.Abs(oa) > half)
						return false;
					continue;
				}
				float t1 = (-half - oa) / da, t2 = (half - oa) / da;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
					return false;
			}
			// A ray that starts inside the box hits here at distance 0, whereas Unity's raycasts
			// do not detect a collider that the ray starts inside.
			distance = near;
			return true;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest hit among the enabled colliders of active objects on the mask's layers.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			bool hit = false;
			foreach (Collider c in Engine.objects.Where(o => (layerMask & (1 << o.layer)) != 0).SelectMany(o => o.GetComponents<Collider>()).ToArray())
				if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!hit || h.distance < hitInfo.distance)) {
					hitInfo = h;
					hit = true;
				}
			return hit;
		}
	}

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

	public class Rigidbody : Component
	{
		/// <summary>
		/// Only holds what is set: nothing here moves a body by its velocity, which Unity's physics
		/// does each step.
		/// </summary>
		public Vector3 velocity;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
	}

	/// <summary>
	/// What the host hands to OnCollisionEnter: the other collider.
	/// </summary>
	public class Collision
	{
		public Collision(Collider other) { collider = other; }

		public Collider collider { get; }
		public GameObject gameObject => collider.gameObject;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		Matrix4x4? projection;

		/// <summary>
		/// The enabled camera tagged MainCamera on an active object.
		/// </summary>
		public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
			.SelectMany(o => o.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);

		public Matrix4x4 projectionMatrix {
			get => projection ?? Matrix4x4.Perspective(fieldOfView, (float)Screen.width / Screen.height, nearClipPlane, farClipPlane);
			set => projection = value;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Matrix4x4 p = projectionMatrix;
			float w = p[3, 0] * v.x + p[3, 1] * v.y - p[3, 2] * v.z + p[3, 3];
			float x = (p[0, 0] * v.x + p[0, 1] * v.y - p[0, 2] * v.z + p[0, 3]) / w;
			float y = (p[1, 0] * v.x + p[1, 1] * v.y - p[1, 2] * v.z + p[1, 3]) / w;
			return new Vector3((x + 1) / 2, (y + 1) / 2, v.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Matrix4x4 p = projectionMatrix;
			float x = (2 * position.x / Screen.width - 1 + p[0, 2]) / p[0, 0];
			float y = (2 * position.y / Screen.height - 1 + p[1, 2]) / p[1, 1];
			Vector3 direction = transform.rotation * new Vector3(x, y, 1);
			return new Ray(transform.position + direction * nearClipPlane, direction);
		}

		/// <summary>
		/// No pixels: the cubemap notes where it was rendered from.
		/// </summary>
		public bool RenderToCubemap(Cubemap cubemap)
		{
			cubemap.renders++;
			cubemap.renderedFrom = transform.position;
			return true;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material[] shared = new Material[0];
		bool owned;

		public Material[] sharedMaterials { get => shared; set { shared = value; owned = false; } }

		/// <summary>
		/// The first read gives this renderer its own copies of the shared materials.
		/// </summary>
		public Material[] materials {
			get {
				if (!owned)
					shared = shared.Select(m => m == null ? null : new Material(m)).ToArray();
				owned = true;
				return shared;
			}
			set { shared = value; owned = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		readonly System.Collections.Generic.Dictionary<string, Color> colors = new System.Collections.Generic.Dictionary<string, Color>();
		public Vector2 mainTextureOffset;

		/// <summary>
		/// Unity's Material has no constructor without arguments; it takes a shader or a material
		/// to copy.
		/// </summary>
		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			colors = new System.Collections.Generic.Dictionary<string, Color>(source.colors);
			mainTextureOffset = source.mainTextureOffset;
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : default;
	}

	public class Texture : Object { }

	public class Cubemap : Texture
	{
		public int renders;
		public Vector3 renderedFrom;
	}

	public class Shader : Object { }

	public class Font : Object { }

	public class GUIStyle
	{
		public Font font;
	}

	public class Light : Behaviour
	{
		public int cullingMask = -1;
	}

	public class LensFlare : Behaviour
	{
		public float brightness = 1;
	}

	public class FlareLayer : Behaviour { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public float spatialBlend;
		public bool loop;
		public bool playOnAwake = true;

		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop; in Unity it turns false once a clip that does not loop
		/// has finished playing.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}
}
