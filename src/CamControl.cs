using UnityEngine;

/// <summary>
/// Main camera: follows the player's car from one of a few views.
/// </summary>
public class CamControl : MonoBehaviour
{
    //Camera offsets in the car's own axes: behind, far behind, on the bonnet
    private readonly Vector3[] views = { new Vector3(0, 3, -8), new Vector3(0, 6, -14), new Vector3(0, 1.5f, 0.5f) };
    private int view;
    private Transform car;

    public void SetCar(Transform target)
    {
        car = target;
    }

    public void ExchangePosCamera()
    {
        view = (view + 1) % views.Length;
    }

    private void LateUpdate()
    {
        if (car == null) { return; }
        transform.position = car.position + car.rotation * views[view];
        transform.LookAt(car.position + car.forward * 10, Vector3.up);
    }
}
