/*
 * Passes race start calls on to the SceneControl component on the object named "SceneControl".
 */
using UnityEngine;

public class StartRace : MonoBehaviour
{
    SceneControl sControl;

    private void Start()
    {
        // SetStart and SetStartSignal need this lookup to have run first.
        sControl = GameObject.Find("SceneControl").GetComponent<SceneControl>();
    }

    public void SetStart()
    {
        sControl.StartRace();
    }

    public void SetStartSignal()
    {
        sControl.StartSignal();
    }
}
