// Stand-in for the Unity engine's physics, just enough: Rigidbody integration (mass 1, gravity on, as
// Unity's defaults) and sphere triggers (the step itself is in Engine.PhysicsStep).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 m_Velocity, m_AngularVelocity, m_Force, m_Torque;

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public Vector3 angularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = value; }

        public void AddForce(Vector3 force) { m_Force += force; }

        // The inertia is taken as the mass (a unit body).
        public void AddTorque(Vector3 torque) { m_Torque += torque; }

        internal void Step(float dt)
        {
            m_Velocity += (m_Force + new Vector3(0, -9.81f, 0)) * dt;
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
        public float radius = 0.5f;
    }
}
