using UnityEngine;

namespace Assets.Scripts.Car
{
    /// <summary>
    /// The player's car: arrow keys steer and drive, space brakes.
    /// </summary>
    public class CarUserControl : MonoBehaviour
    {
        private CarController m_Car;

        private void Awake()
        {
            m_Car = GetComponent<CarController>();
        }

        private void Update()
        {
            float h = Input.GetAxis("Horizontal");
            float v = Input.GetAxis("Vertical");
            m_Car.Move(h, v, v, Input.GetKey(KeyCode.Space) ? 1 : 0);
        }
    }
}
