// Stand-in for UnityEngine.Rigidbody: forces change the velocity by ForceMode, and each fixed step moves
// non-kinematic bodies by velocity and gravity (with drag and constraints); the only collision response is that a body
// with a solid capsule comes to rest on the solid colliders below it.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2, ContinuousSpeculative = 3 }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        Vector3 vel, angVel;
        float massValue = 1f;
        bool sleeping;

        public Vector3 velocity { get => vel; set { vel = value; sleeping = false; } }
        public Vector3 angularVelocity { get => angVel; set { angVel = value; sleeping = false; } }
        public float mass { get => massValue; set => massValue = Mathf.Max(value, 1e-7f); }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public float maxAngularVelocity { get; set; } = 7f;
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }
        /// <summary>
        /// These two settings are only stored and never read by this stub, whereas Unity uses them
        /// to smooth how the body is drawn and to choose how fast-moving bodies are checked for
        /// hits.
        /// </summary>
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        /// <summary>
        /// Defaults to zero unless set, whereas Unity works it out from the attached colliders.
        /// </summary>
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>
        /// Sets the transform at once, whereas Unity applies the move during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
        public void Sleep() { sleeping = true; vel = angVel = Vector3.zero; }
        public void WakeUp() => sleeping = false;
        public bool IsSleeping() => sleeping;

        static Vector3 Change(Vector3 f, ForceMode mode, float m) => mode switch
        {
            ForceMode.Force => f * Time.fixedDeltaTime / m,
            ForceMode.Acceleration => f * Time.fixedDeltaTime,
            ForceMode.Impulse => f / m,
            _ => f,
        };
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // The velocity changes at the call, whereas Unity applies added forces during the next
            // physics step, so there the velocity reads unchanged until then.
            velocity += Change(force, mode, massValue);
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        // Inertia is taken as the mass (a unit-sized body).
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            angularVelocity += Change(torque, mode, massValue);
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        // Lifts the body onto the highest solid collider (not its own) between the capsule's centre before the step and its bottom after it.
        void RestOnGround(CapsuleCollider cap, Vector3 from)
        {
            float bottom = cap.transform.TransformPoint(cap.center).y - cap.height * 0.5f * Mathf.Abs(cap.transform.lossyScale.y);
            if (from.y <= bottom) return;
            float ground = float.NegativeInfinity;
            foreach (var h in Physics.RaycastAll(from, Vector3.down, from.y - bottom, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
                if (h.collider.attachedRigidbody != this && h.point.y > ground) ground = h.point.y;
            if (float.IsNegativeInfinity(ground)) return;
            transform.position += Vector3.up * (ground - bottom);
            vel.y = 0;
        }

        internal void Integrate(float dt)
        {
            if (isKinematic || sleeping || !gameObject.activeInHierarchy) return;
            var v = vel;
            if (useGravity) v += Physics.gravity * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            var w = angVel * Mathf.Clamp01(1f - angularDrag * dt);
            var c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            vel = v; angVel = w;
            var cap = GetComponent<CapsuleCollider>();
            Vector3 top = cap != null ? cap.transform.TransformPoint(cap.center) : Vector3.zero;
            if (v != Vector3.zero) transform.position += v * dt;
            if (cap != null && cap.enabled && !cap.isTrigger && v.y <= 0) RestOnGround(cap, top);
            if (w != Vector3.zero) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }
    }
}
