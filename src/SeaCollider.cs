/*
 * Plays a car's water sound while any of its colliders stays inside this trigger.
 */
using UnityEngine;

public class SeaCollider : MonoBehaviour
{
    private CarInterAction carInterAction;

    private void OnTriggerStay(Collider other)
    {
        // The tag is read from the root, so a child collider of a car still counts.
        Transform parent = other.transform.root;
        string tag = parent.tag;
        if (tag == "Player" || tag == "AI")
        {
            carInterAction = parent.GetComponent<CarInterAction>();
            // The isPlaying check keeps the sound from restarting on every physics step.
            if (!carInterAction.carToWater.isPlaying)
            {
                carInterAction.carToWater.Play();
            }
        }
    }
}
