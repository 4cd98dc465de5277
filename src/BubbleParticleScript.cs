using UnityEngine;
using System.Collections;

public class BubbleParticleScript : MonoBehaviour
{
	private Vector3 newPosition;

	public float BubbleLifeTime = 1.0f;
	public float minXPos = -30f;
	public float maxXPos = 30f;
	public float minYPos = -15f;
	public float maxYPos = 15f;

	// Use this for initialization
	void Start ()
	{

		//Stops the particle system
		this.gameObject.GetComponent<ParticleSystem>().Stop();
		// Only x and y are randomised below, so the bubble keeps its original depth.
		newPosition = this.gameObject.transform.position;
		
		//Generates a new position
		newPosition.x = Random.Range(minXPos, maxXPos);
		newPosition.y = Random.Range(minYPos, maxYPos);
		
		//Sets the new position
		this.gameObject.transform.position = newPosition;
		// The coroutine restarts itself after each wait, so bubbles keep moving every
		// BubbleLifeTime seconds for as long as this object is enabled.
		StartCoroutine(generateParticle(BubbleLifeTime));
		
		//Starts the particle
		this.gameObject.GetComponent<ParticleSystem>().Play();
	}	

	IEnumerator generateParticle(float duration)
	{
		// With a duration of 0 this still waits one frame per cycle rather than looping within a
		// single frame.
		yield return new WaitForSeconds(duration);
		
		//Stops the existing particle
		this.gameObject.GetComponent<ParticleSystem>().Stop();
		
		//Generates a new random position
		newPosition.x = Random.Range(minXPos, maxXPos);
		newPosition.y = Random.Range(minYPos, maxYPos);
		
		//Sets that position for the particle
		this.gameObject.transform.position = newPosition;
		
		//Starts the new particle
		this.gameObject.GetComponent<ParticleSystem>().Play();
		
		//Recursive call to generate Particles
		StartCoroutine(generateParticle(BubbleLifeTime));
	}
}
