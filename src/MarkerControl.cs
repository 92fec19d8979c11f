/*
 * Keeps a marker floating above markObj and facing the main camera. With the defaults it bobs
 * between 1 and 2 units above the target.
 */
using UnityEngine;


public class MarkerControl : MonoBehaviour {

	public Transform markObj;
	public float markUp=1.5f;
	public float amplitude=0.5f;
	public float speed=5.0f;
	
	void Start () {
		
	}
	
	void Update () {
		transform.LookAt(Camera.main.transform.position, Vector3.up);
		transform.position = new Vector3(markObj.position.x,
                      markUp+ markObj.position.y + amplitude * Mathf.Sin(speed * Time.time),
                      markObj.position.z);
	}

}
