/*
 * Drives a flame effect from the object's speed: once its Rigidbody moves faster than
 * thisMagnitude, the child particle systems, audio and light switch on for flameTime seconds, then
 * off, and the timer resets so a later fast move restarts it. Update runs CheckMove before
 * WorkFlame each frame, and setting active keeps the flame on regardless of speed.
 */
using UnityEngine;

public class Flame : MonoBehaviour {

    public UnityEngine.Light light;

    public int flameTime = 30;
    public bool active = false;
    public float thisMagnitude = 5;

    /// <summary>
    /// Seconds burned so far; with flameTime 30 the flame goes off on the first frame the count
    /// passes 30.
    /// </summary>
    private float flameTimeCount =0;

    private bool inAction = false;
    ParticleSystem[] systems;
    AudioSource sound;
	// Use this for initialization
	void Start () {
        systems = GetComponentsInChildren<ParticleSystem>();        //particle
        sound = GetComponentInChildren<AudioSource>();

        // Start must fill systems and sound before StopFlame or StartFlame can run.
        StopFlame();
    }
	
	// Update is called once per frame
	void Update () {

        CheckMove();
        WorkFlame();
	}

    void StopFlame()
    {
        foreach (ParticleSystem p in systems)
        {
            p.enableEmission = false;
        }

        if (sound.isPlaying)
            sound.Stop();

        light.enabled = false;
    }

    void StartFlame()
    {
        foreach (ParticleSystem p in systems)
        {
            p.enableEmission = true;
        }

        if (!sound.isPlaying)
            sound.Play();

        light.enabled = true;
    }

    void CheckMove()
    {
        if (!active)                                                    
        {               
                                        
            float tempVel = GetComponent<Rigidbody>().velocity.magnitude;

            if (tempVel > thisMagnitude)
            {
                // Only raises the flag; WorkFlame turns the flame on and times it in the same
                // frame.
                inAction = true;        
            }
        }

        else
            StartFlame();

    }


    void WorkFlame()
    {
        if (inAction)
        {
            flameTimeCount += Time.deltaTime;

            if (flameTimeCount <= flameTime)
            {
                StartFlame();
            }
            else
            {
                inAction = false;
                flameTimeCount = 0;
                StopFlame();
            }
        }
    }
}
