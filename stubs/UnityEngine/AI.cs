// Stand-in for UnityEngine.AI.NavMeshAgent: walks straight to its destination at its speed (no navigation mesh).
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool updateRotation = true;
        bool m_HasPath, m_Stopped;
        Vector3 m_Destination, m_Velocity;

        public void Stop() => m_Stopped = true;
        public void Resume() => m_Stopped = false;
        public Vector3 velocity => isActiveAndEnabled && !m_Stopped ? m_Velocity : Vector3.zero;
        /// <summary>
        /// Gives the straight-line distance with height ignored, while Unity measures along the
        /// computed path.
        /// </summary>
        public float remainingDistance { get { if (!m_HasPath) return 0; var d = m_Destination - transform.position; d.y = 0; return d.magnitude; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        internal static void MoveAll()
        {
            foreach (var a in Runtime.agents.ToArray()) if (!a.destroyed) a.Move(Time.deltaTime);
        }

        void Move(float dt)
        {
            m_Velocity = Vector3.zero;
            if (!isActiveAndEnabled || m_Stopped || !m_HasPath || dt <= 0) return;
            var p = transform.position;
            var to = m_Destination - p;
            to.y = 0;
            var dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-4f) return;
            var move = to / dist * Math.Min(speed * dt, dist - stoppingDistance);
            transform.position = p + move;
            m_Velocity = move / dt;
            if (updateRotation && move.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(move);
        }
    }
}
