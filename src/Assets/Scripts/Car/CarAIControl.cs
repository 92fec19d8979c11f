using UnityEngine;
using UnityStandardAssets.Utility;

namespace Assets.Scripts.Car
{
    /// <summary>
    /// An AI car: steers at the point of the path a little ahead of its progress, or at its target once
    /// one is set, and drives on.
    /// </summary>
    public class CarAIControl : MonoBehaviour
    {
        public float lookAhead = 10;
        private CarController m_CarController;
        private WaypointProgressTracker m_Tracker;
        private Transform m_Target;

        private void Awake()
        {
            m_CarController = GetComponent<CarController>();
            m_Tracker = GetComponent<WaypointProgressTracker>();
        }

        public void SetTarget(Transform target)
        {
            m_Target = target;
        }

        private void Update()
        {
            Vector3 aim = m_Target != null ? m_Target.position
                        : m_Tracker.circuit.GetRoutePosition(m_Tracker.progressDistance + lookAhead);
            Vector3 local = Quaternion.Inverse(transform.rotation) * (aim - transform.position);
            float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
            m_CarController.Move(Mathf.Clamp(angle / 20, -1, 1), 1, 0, 0);
        }
    }
}
