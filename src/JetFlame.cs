/*
 * Once the parent rigidbody moves faster than thisMagnitude, this turns on a flame emitter and its
 * sound and keeps them running for flameTime seconds. After that it calls the parent's Explosion
 * component.
 */
using UnityStandardAssets.Utility;
using UnityEngine;

public class JetFlame : MonoBehaviour {
	
	public float thisMagnitude=5;
	public int flameTime=15; 
	public ParticleEmitter flame;
	
	GameObject explosion;
	AudioSource sound;	
	bool inAction=false;   
	float flameTimeCount=0;

	
	private void Start(){
		sound=GetComponentInChildren<AudioSource>();		
	}
	
	
	private void Update(){
		
		CheckMove();
		
		WorkFlame();		
	}	
	
	private void WorkFlame(){
		if(inAction){
			// With flameTime 15 the flame runs for about 15 seconds. If the speed is still above
			// the threshold, CheckMove sets inAction again on the next frame.
			flameTimeCount+=Time.deltaTime;
			if(flameTimeCount<=flameTime){
				StartFlame();
			}
			else{
				inAction=false;
				flameTimeCount=0;
				StopFlame();
			}					
		}
	}		
	
	private void OnCollisionEnter(Collision other){
		if (other.transform.tag!="Terrain"){
			
		}
	}	

	private void StartFlame(){
		flame.emit=true;
		if (sound.isPlaying!=true){
			sound.Play();
		}
	}
	
	private void StopFlame(){
		GetComponentInParent<Explosion>().AddExplo();	
	}		
		

	private void CheckMove(){

		float thisSpeed=GetComponentInParent<Rigidbody>().velocity.magnitude;

		if (thisSpeed>thisMagnitude){
			inAction=true;
		}		

	}

}
