/*
 * Makes a floating score sprite spin about 50 degrees a second around Y and rise 2 units a second,
 * then removes itself after destroyTime seconds.
 */
using UnityEngine;

public class ScoreSpriteControl : MonoBehaviour
{
    public float destroyTime = 3f;

    private float count;

    void Start()
    {
	}
	
	void Update()
    {
        count += Time.deltaTime;
        transform.Rotate(0, Time.deltaTime * 50, 0);
        transform.Translate(0, Time.deltaTime * 2, 0);
        if (count >= destroyTime)
        {
            // Only this component is destroyed here; OnDestroy then takes the whole GameObject
            // with it.
            Destroy(this);
        }
    }

    private void OnDestroy()
    {
        Destroy(gameObject);
    }
}
