// Stand-in for the vehicle package (namespace EVP): the controller's settings, input and raycasts,
// the audio hooks, the view settings and the camera controller that drives a CameraMode. There
// is no physics simulation.
using System.Collections;
using System.Linq;
using UnityEngine;

namespace EVP
{
	public class VehicleController : MonoBehaviour
	{
		public float maxSpeedForward = 27.78f;
		public float maxDriveForce = 2000;
		public float throttleInput;

		/// <summary>
		/// Distance to the first collider that is not the vehicle's own, else maxDistance; a ray
		/// stands in for the sphere.
		/// </summary>
		public float SphereRaycastOthers(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask) =>
			CastOthers(new Ray(origin, direction), maxDistance, layerMask, out RaycastHit hit) ? hit.distance : maxDistance;

		/// <summary>
		/// The first point between from and to on a collider that is not the vehicle's own, else to.
		/// </summary>
		public Vector3 RaycastOthers(Vector3 origin, Vector3 end, int layerMask) =>
			CastOthers(new Ray(origin, end - origin), Vector3.Distance(origin, end), layerMask, out RaycastHit hit) ? hit.point : end;

		bool CastOthers(Ray ray, float maxDistance, int layerMask, out RaycastHit hit)
		{
			Collider[] own = GetComponentsInChildren<Collider>().Where(c => c.enabled).ToArray();
			foreach (Collider c in own)
				c.enabled = false;
			bool found = Physics.Raycast(ray, out hit, maxDistance, layerMask);
			foreach (Collider c in own)
				c.enabled = true;
			return found;
		}
	}

	/// <summary>
	/// While its controls are on, hands the "Vertical" input axis to the vehicle's throttle each frame.
	/// </summary>
	public class VehicleStandardInput : MonoBehaviour
	{
		bool controlsOn = true;

		void Update()
		{
			if (controlsOn)
				GetComponent<VehicleController>().throttleInput = Input.GetAxis("Vertical");
		}

		public void overrideControls()
		{
			controlsOn = false;
		}

		public void enableControls()
		{
			controlsOn = true;
		}
	}

	public class VehicleAudio : MonoBehaviour
	{
		/// <summary>
		/// Seconds since the last gear change.
		/// </summary>
		public float gearChangeTiming;
		public AudioSource backfire;

		void Update()
		{
			gearChangeTiming += Time.deltaTime;
		}

		public IEnumerator DoBackFire()
		{
			backfire.Play();
			yield break;
		}
	}

	public class EngineAudio : MonoBehaviour
	{
	}

	public class VehicleViewConfig : MonoBehaviour
	{
		public float viewDistance = 10;
		public float viewHeight = 3.5f;
		public float viewDamping = 3;
	}

	[System.Serializable]
	public abstract class CameraMode
	{
		[System.NonSerialized] public VehicleCameraController controller;

		public virtual void SetViewConfig(VehicleViewConfig viewConfig) { }
		public virtual void Initialize(Transform self) { }
		public virtual void Reset(Transform self, Transform target, Vector3 targetOffset) { }
		public virtual void Update(Transform self, Transform target, Vector3 targetOffset) { }
	}

	/// <summary>
	/// Drives its CameraSmoothFollow: set up when enabled, updated each LateUpdate.
	/// </summary>
	public class VehicleCameraController : MonoBehaviour
	{
		public Transform target;
		public bool cameraCollisions = true;
		public LayerMask collisionMask = -1;
		public float maxDist = 2;
		public CameraSmoothFollow smoothFollow = new CameraSmoothFollow();
		bool initialized;

		void OnEnable()
		{
			smoothFollow.controller = this;
			if (!initialized) {
				smoothFollow.Initialize(transform);
				initialized = true;
			}
			VehicleViewConfig viewConfig = target == null ? null : target.GetComponent<VehicleViewConfig>();
			if (viewConfig != null)
				smoothFollow.SetViewConfig(viewConfig);
			smoothFollow.Reset(transform, target, Vector3.zero);
		}

		void LateUpdate()
		{
			smoothFollow.Update(transform, target, Vector3.zero);
		}
	}
}
