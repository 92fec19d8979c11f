using UnityEngine;
using Assets.Scripts.Car;
using UnityStandardAssets.Utility;

/// <summary>
/// Life, race state and cash of one car; sits on the car's root beside its CarController and finds its
/// parts itself, so that they can be used right after Instantiate.
/// </summary>
public class CarInterAction : MonoBehaviour
{
    public int life = 100;
    public int cash;
    /// <summary>
    /// True while the car is alive.
    /// </summary>
    internal bool state = true;
    internal bool endRace;
    internal WaypointProgressTracker carTracker;
    internal CarController carController;
    internal AudioSource carToWater;

    private void Awake()
    {
        carTracker = GetComponent<WaypointProgressTracker>();
        carController = GetComponent<CarController>();
        carToWater = GetComponentInChildren<AudioSource>();
        // No car moves before the start light calls SetStartRace.
        carController.enabled = false;
    }

    public void SetLife(int value)
    {
        life = value;
    }

    public void ApplyDamage(float damage)
    {
        if (!state) { return; }
        life -= (int)damage;
        if (life <= 0)
        {
            life = 0;
            state = false;
            carController.enabled = false;
        }
    }

    public void SetStartRace()
    {
        carController.enabled = state && !endRace;
    }

    public void SetEndRace()
    {
        endRace = true;
        carController.enabled = false;
    }

    //Back on the path at the car's progress, facing along it, stopped
    public void Respawn()
    {
        transform.position = carTracker.circuit.GetRoutePosition(carTracker.progressDistance);
        transform.rotation = Quaternion.LookRotation(carTracker.circuit.GetRouteDirection(carTracker.progressDistance));
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    //The car that drives into another deals damage by its speed towards it, and earns that much cash
    private void OnCollisionEnter(Collision other)
    {
        CarInterAction target = other.transform.root.GetComponent<CarInterAction>();
        if (target == null || !state || !target.state) { return; }
        Vector3 toTarget = (other.transform.position - transform.position).normalized;
        int impact = (int)Vector3.Dot(GetComponent<Rigidbody>().velocity, toTarget);
        if (impact <= 0) { return; }
        target.ApplyDamage(impact);
        cash += impact;
    }
}
