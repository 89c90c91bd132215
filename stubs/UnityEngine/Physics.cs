// Stand-in for the Unity engine's physics, just enough: Rigidbody integration and sphere triggers
// (the step itself is in Engine.PhysicsStep).
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true, isKinematic;
        Vector3 m_Velocity, m_AngularVelocity, m_Force, m_Torque;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) m_Force += force / mass;
            else if (mode == ForceMode.Acceleration) m_Force += force;
            else m_Velocity += mode == ForceMode.Impulse ? force / mass : force;
        }

        // The inertia is taken as the mass (a unit body).
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) m_Torque += torque / mass;
            else if (mode == ForceMode.Acceleration) m_Torque += torque;
            else m_AngularVelocity += mode == ForceMode.Impulse ? torque / mass : torque;
        }

        internal void Step(float dt)
        {
            if (isKinematic) { m_Force = m_Torque = Vector3.zero; return; }
            m_Velocity += (m_Force + (useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero)) * dt;
            m_AngularVelocity += m_Torque * dt;
            m_Force = m_Torque = Vector3.zero;
            Transform t = transform;
            t.position += m_Velocity * dt;
            float w = m_AngularVelocity.magnitude;
            if (w > 0) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_AngularVelocity / w) * t.rotation;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }
}
