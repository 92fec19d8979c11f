using UnityEngine;

public class DestroyTimer : MonoBehaviour
{
    private float timer;
    public float destroyAfter = 1;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        timer += Time.deltaTime;
        // Uses <= so a destroyAfter of zero or less removes the object on its first frame.
        if (destroyAfter <= timer)
            Destroy(gameObject);
		
	}

    void setTime(float dTime)
    {
        destroyAfter = dTime;
    }
}
