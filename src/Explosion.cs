using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour {

    public GameObject explosion;
    public float thisMagnitude = 5;

    public float explosionRadius = 5.0f; 
    public float explosionPower = 10.0f;
    public float explosionDamage = 100.0f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        CheckMove();		
	}

    void CheckMove()
    {
        float tempVel = GetComponent<Rigidbody>().velocity.magnitude;
        // Explodes once speed exceeds thisMagnitude; the explosion removes this script, so it
        // fires at most once.
        if (tempVel > thisMagnitude)
            AddExplo();
    }

    //function to add particle and destroy
    public void AddExplo()
    {
        Vector3 explosionPos = transform.position;                          //take geometry point of object

        ///////////////////////////////
        //////search objs
        Collider[] colliders = Physics.OverlapSphere(explosionPos, explosionRadius);    //take object in volume
        HashSet<Transform> hitRoots = new HashSet<Transform>();

        foreach (Collider hit in colliders)                             //apply force in object list
        {
            if (!hit)
                continue;

            // Only roots tagged Player or AI are pushed and damaged, each once however many
            // colliders it has.
            if ((hit.transform.root.tag == "Player" || hit.transform.root.tag == "AI") && hitRoots.Add(hit.transform.root))       //if object is car
            {
                // Power is scaled by 10000 and upward modifier 3 lifts the car; the root must
                // carry a Rigidbody.
                hit.transform.root.GetComponent<Rigidbody>().AddExplosionForce(explosionPower * 10000, explosionPos, explosionRadius, 3.0f);

                Vector3 closestPoint = hit.transform.root.GetComponent<Rigidbody>().ClosestPointOnBounds(explosionPos);     //variable to calculate distance from enemy to me
                var distance = Vector3.Distance(closestPoint, explosionPos);    //calculate distance from enemy to me

                // The distance don't take into account the radius of the enemy collider, substract from explosion radius and distance.
                var hitDamage = 1.0 - Mathf.Clamp01(distance / explosionRadius);
                hitDamage *= explosionDamage;

                // Requires a CarInterAction on the root of every Player or AI object, or this
                // throws.
                hit.transform.root.GetComponent<CarInterAction>().ApplyDamage((float)hitDamage);
            }
        }

        Instantiate(explosion, explosionPos, Quaternion.identity);  //take ref to particle

        // Removing only this component triggers OnDestroy, which then removes the whole object
        // after the effect is spawned.
        Destroy(this);
    }

    //particle destroy
    void OnDestroy()
    {
        Destroy(gameObject);
    }
}
