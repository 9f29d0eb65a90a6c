/*
 * Positions a chase camera behind a vehicle each frame. Reset seeds the smoothed position,
 * velocity, heading and height from the target. Update then eases the camera's yaw toward the
 * horizontal travel direction (or the target's own yaw) and eases its height. It places the camera
 * distance behind the target, looking at a point above it. The follow distance shrinks during gear
 * changes and grows at full throttle, capped by a ceiling that rises under nitro. When tilt mode
 * is set, an average of accelerometer samples rolls the camera, so Initialize must fill that
 * sample queue first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace EVP
{

    [System.Serializable]
    public class CameraSmoothFollow : CameraMode
    {

        private VehicleController m_vehicle;
        private Camera m_camera;

        /// <summary>
        /// Yaw in degrees the camera turns toward, taken from the smoothed velocity or from the
        /// target's yaw.
        /// </summary>
        private float m_smoothTargetAngle = 0;
        private float m_selfRotationAngle = 0;
        private float m_selfHeight = 0;
        /// <summary>
        /// Written into the main camera's projection matrix on every Update; zero in both leaves
        /// the projection unskewed.
        /// </summary>
        public float HorizOb = 0f;
        public float VertiOb = 0f;
        /// <summary>
        /// Upper clamp for distance; it moves halfway toward 6 each frame under nitro and toward 5
        /// otherwise, e.g. 5, 5.5, 5.75.
        /// </summary>
        private float adaptiveDistance;
        private float moreLerping;
        /// <summary>
        /// Static, so every instance shares one tilt mode.
        /// </summary>
        public static int ActiveTiltControl = 0;
        private float oldRot;
        public float distance = 10;
        public float height = 5;
        public float viewHeightRatio = 0.5f;
        [Space(5)]
        public float heightDamping = 2;
        public float rotationDamping = 3;
        [Space(5)]
        public bool followVelocity = true;
        public float velocityDamping = 5;
        private Vector3 m_smoothLastPos = Vector3.zero;
        private Vector3 m_smoothVelocity = Vector3.zero;
        //Filter
        protected Queue<Vector3> filterDataQueue = new Queue<Vector3>();
        public int filterLength = 20;

        public override void SetViewConfig(VehicleViewConfig viewConfig)
        {
            distance = viewConfig.viewDistance;
            height = viewConfig.viewHeight;
            rotationDamping = viewConfig.viewDamping;
        }

        public override void Initialize(Transform self)
        {
            m_camera = self.GetComponentInChildren<Camera>();

            // Prefilling means the first average already spans a full window.
            for (int i = 0; i < filterLength; i++)
            {
                filterDataQueue.Enqueue(Input.acceleration);
            }
        }

        public override void Reset(Transform self, Transform target, Vector3 targetOffset)
        {
            if (target == null)
                return;

            m_vehicle = target.GetComponent<VehicleController>();

            // Seeding the last position here keeps the first Update from measuring a jump from the
            // origin.
            m_smoothLastPos = target.position + targetOffset;
            // A small forward velocity gives a heading before the target starts moving.
            m_smoothVelocity = target.forward * 2;
            m_smoothTargetAngle = target.eulerAngles.y;
            m_selfRotationAngle = self.eulerAngles.y;
            m_selfHeight = self.position.y;
        }
        private void SetObliqueness(float horizObl, float vertObl)
        {
            Matrix4x4 mat = Camera.main.projectionMatrix;
            mat[0, 2] = horizObl;
            mat[1, 2] = vertObl;
            Camera.main.projectionMatrix = mat;
        }
        public override void Update(Transform self, Transform target, Vector3 targetOffset)
        {

            SetObliqueness(HorizOb, VertiOb);
            if (target == null)
                return;
            if (target.GetComponent<OverridePhysics>().nitroing)
            {
                adaptiveDistance = Mathf.Lerp(adaptiveDistance, 6, 0.5f);
                moreLerping = 2.0f;
            }
            else
            {
                adaptiveDistance = Mathf.Lerp(adaptiveDistance, 5, 0.5f);
                moreLerping = 1.0f;
            }
            // Distance changes only in these two cases and otherwise holds. At 50 fps under nitro,
            // 0.02 × 0.5 × 2 = 0.02 units per frame.
            if (target.GetComponent<VehicleAudio>().gearChangeTiming < 0.5f)
            {
                distance -= Time.deltaTime * 0.5f * moreLerping;
                // After any change, distance lands in 4..adaptiveDistance, even if SetViewConfig
                // set a larger value.
                distance = Mathf.Clamp(distance, 4, adaptiveDistance);
            }
            else if (target.GetComponent<VehicleController>().throttleInput == 1f)
            {
                distance += Time.deltaTime * 0.5f * moreLerping;
                distance = Mathf.Clamp(distance, 4, adaptiveDistance);
            }
            // Velocity comes from the frame's position delta; y is dropped so climbing does not
            // change the heading.
            Vector3 velocity = (target.position + targetOffset - m_smoothLastPos) / Time.deltaTime;
            m_smoothLastPos = target.position + targetOffset;
            velocity.y = 0;

            // Below 1 unit per second the heading is held, so a stopped car does not turn the
            // camera on noise.
            if (velocity.magnitude > 1.0f)
            {
                m_smoothVelocity = Vector3.Lerp(m_smoothVelocity, velocity, velocityDamping * Time.deltaTime);
                // Atan2(x, z) gives yaw measured from +Z, the same convention as eulerAngles.y.
                m_smoothTargetAngle = Mathf.Atan2(m_smoothVelocity.x, m_smoothVelocity.z) * Mathf.Rad2Deg;
            }

            if (!followVelocity)
            {
                m_smoothTargetAngle = target.eulerAngles.y;
            }

            //Angle
            float targetHeight = target.position.y + targetOffset.y + height;
            m_selfRotationAngle = Mathf.LerpAngle(m_selfRotationAngle, m_smoothTargetAngle, rotationDamping * Time.deltaTime);
            m_selfHeight = Mathf.Lerp(m_selfHeight, targetHeight, heightDamping * Time.deltaTime);

            // A NaN angle would carry into every later lerp, so the state is reseeded from the
            // target.
            if (float.IsNaN(m_selfRotationAngle))
            {
                Reset(self, target, targetOffset);
            }

            //Calculate target and view position
            Quaternion qRotation = Quaternion.Euler(0, m_selfRotationAngle, 0);

            Vector3 desiredTargetPos = target.position + targetOffset;
            // Steps back distance along the smoothed yaw, then replaces the height with the eased
            // height.
            Vector3 desiredViewPos = desiredTargetPos - (qRotation * Vector3.forward * distance);
            desiredViewPos.y = m_selfHeight;
            Vector3 desiredObjectPos = target.position + targetOffset + Vector3.up * height * viewHeightRatio;

            //Check obstacles between target and view
            if (m_vehicle != null && controller.cameraCollisions)
            {
                if (m_camera != null)
                {
                    Vector3 position = desiredObjectPos;
                    Vector3 posToCamera = desiredViewPos - desiredObjectPos;
                    Vector3 direction = posToCamera.normalized;
                    // Subtracting the near clip distance stops the cast short of the camera's near
                    // plane.
                    float distToCamera = posToCamera.magnitude - m_camera.nearClipPlane;
                    // The radius covers half the near plane's height plus 0.1; near 0.3 and FOV 60
                    // give 0.3 × tan 30° + 0.1 ≈ 0.27.
                    float radius = m_camera.nearClipPlane * Mathf.Tan(m_camera.fieldOfView * 0.5f * Mathf.Deg2Rad) + 0.1f;
                    // The returned value is used as a distance along the direction from the look
                    // point.
                    desiredViewPos = position + direction * m_vehicle.SphereRaycastOthers(position, direction, radius, distToCamera, (int)controller.collisionMask);
                }
                else
                {
                    desiredViewPos = m_vehicle.RaycastOthers(desiredObjectPos, desiredViewPos, (int)controller.collisionMask);
                }
            }

            //Update Position
            self.position = desiredViewPos;
            self.LookAt(desiredObjectPos);
            // Roll is set after LookAt, which would otherwise overwrite it.
            if (ActiveTiltControl == 1 || ActiveTiltControl == 3)
            {
                float newRot = 0;
                float tilt = LowPassAccelerometer().x;
                if (tilt < .6f || tilt > -.6f)
                { // linear interpolation
                    // Tilt maps linearly to roll: tilt 0.3 gives -20 / 0.6 × 0.3 = -10 degrees.
                    newRot = -20 / .6f * tilt;
                }
                // fixed angles
                if (tilt >= .6f)
                    newRot = -20;
                if (tilt <= -.6f)
                    newRot = 20;
                self.eulerAngles = new Vector3(self.eulerAngles.x, self.eulerAngles.y, newRot);
            }
        }
        //Making filters for acceleration and original readings
        public Vector3 LowPassAccelerometer()
        {
            // With no window, the raw reading is returned and the queue is left untouched.
            if (filterLength <= 0)
            {
                return (Input.acceleration);
            }
            else
            {
                filterDataQueue.Enqueue(Input.acceleration);
                filterDataQueue.Dequeue();
            }

            Vector3 lowPassValue = Vector3.zero;
            foreach (Vector3 acc in filterDataQueue)
            {
                lowPassValue += acc;
            }
            // Averages the window: with filterLength 20, the sum of the last 20 samples divided by
            // 20.
            lowPassValue /= filterLength;

            return lowPassValue;
        }

        //For Changing between Tilt Control and without
        public void CameraChangedNoTilt()
        {
            ActiveTiltControl = 0;
        }
        public void CameraChangedTilt()
        {
            ActiveTiltControl = 1;
        }
        
    }
}
