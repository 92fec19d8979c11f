// Small working replacement, written for this project, of the two Standard Assets classes the game uses
// (UnityStandardAssets.Utility): a closed path through the children of its object, and a tracker of how
// far a car has come along it.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class WaypointCircuit : MonoBehaviour
    {
        private List<Vector3> Points()
        {
            var points = new List<Vector3>();
            foreach (Transform point in transform) { points.Add(point.position); }
            return points;
        }

        public float Length
        {
            get { return LengthOf(Points()); }
        }

        private static float LengthOf(List<Vector3> p)
        {
            float length = 0;
            for (int i = 0; i < p.Count; i++) { length += Vector3.Distance(p[i], p[(i + 1) % p.Count]); }
            return length;
        }

        // The segment that holds the given distance along the loop, and how far into it; any distance,
        // laps and negatives included, falls on the loop.
        private (Vector3 from, Vector3 to, float t) Segment(float distance)
        {
            List<Vector3> p = Points();
            float length = LengthOf(p);
            distance = ((distance % length) + length) % length;
            for (int i = 0; ; i++)
            {
                Vector3 a = p[i % p.Count], b = p[(i + 1) % p.Count];
                float step = Vector3.Distance(a, b);
                if (distance <= step || i >= p.Count) { return (a, b, step > 0 ? distance / step : 0); }
                distance -= step;
            }
        }

        public Vector3 GetRoutePosition(float distance)
        {
            var s = Segment(distance);
            return Vector3.Lerp(s.from, s.to, s.t);
        }

        public Vector3 GetRouteDirection(float distance)
        {
            var s = Segment(distance);
            return (s.to - s.from).normalized;
        }
    }

    public class WaypointProgressTracker : MonoBehaviour
    {
        public WaypointCircuit circuit;
        /// <summary>Distance come along the circuit, counted on across laps; it never falls back.</summary>
        public float progressDistance;

        // Moves the progress to the point of the circuit nearest the car within the next 20 units.
        private void Update()
        {
            if (circuit == null) { return; }
            float best = progressDistance;
            float nearest = (circuit.GetRoutePosition(best) - transform.position).sqrMagnitude;
            for (float ahead = progressDistance + 0.5f; ahead <= progressDistance + 20; ahead += 0.5f)
            {
                float d = (circuit.GetRoutePosition(ahead) - transform.position).sqrMagnitude;
                if (d < nearest) { nearest = d; best = ahead; }
            }
            progressDistance = best;
        }
    }
}
