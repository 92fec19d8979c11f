/*
 * Each Move call advances the car by one frame: it takes the Rigidbody's forward speed, changes it
 * by throttle, brakes or coasting scaled by Time.deltaTime, clamps it, yaws the transform by it
 * and writes it back as velocity along the new forward.
 */
using UnityEngine;

namespace Assets.Scripts.Car
{
    /// <summary>
    /// A plain arcade car: turns by the steering on a fixed turning circle and sets its Rigidbody's
    /// velocity along its forward direction, never above MaxSpeed. It moves only while enabled.
    /// </summary>
    public class CarController : MonoBehaviour
    {
        public float topSpeed = 100;
        public float acceleration = 10;
        public float turnRadius = 30;
        internal SpeedType speedType = SpeedType.KPH;
        private Rigidbody body;

        private void Awake()
        {
            body = GetComponent<Rigidbody>();
        }

        private float UnitsPerMetre
        {
            get { return speedType == SpeedType.MPH ? 2.23693629f : 3.6f; }
        }

        public float MaxSpeed
        {
            get { return topSpeed; }
        }

        public float CurrentSpeed
        {
            get { return body.velocity.magnitude * UnitsPerMetre; }
        }

        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            if (!enabled)
            {
                body.velocity = Vector3.zero;
                return;
            }
            float speed = Vector3.Dot(body.velocity, transform.forward);
            float drive = Mathf.Clamp(accel, 0, 1) + Mathf.Clamp(footbrake, -1, 0);
            if (handbrake > 0) { speed = Mathf.MoveTowards(speed, 0, 2 * acceleration * Time.deltaTime); }
            else if (drive == 0) { speed = Mathf.MoveTowards(speed, 0, acceleration / 2 * Time.deltaTime); }
            else { speed += drive * acceleration * Time.deltaTime; }
            float maxSpeed = topSpeed / UnitsPerMetre;
            // Speed here is in metres per second, so with topSpeed 100 in KPH the cap is 27.8
            // forward and 6.9 in reverse.
            speed = Mathf.Clamp(speed, -maxSpeed / 4, maxSpeed);
            // Yaw is speed over turnRadius in radians a second, so a stopped car cannot turn; 10
            // m/s at radius 30 turns about 19 degrees a second.
            transform.Rotate(0, Mathf.Clamp(steering, -1, 1) * speed * Time.deltaTime / turnRadius * Mathf.Rad2Deg, 0);
            body.velocity = transform.forward * speed;
        }
    }
}
