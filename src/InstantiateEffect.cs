using TordeRel;
using UnityEngine;

public class InstantiateEffect : MonoBehaviour 
{
	public GameObject ParticlePrefab;
	public GameObject ParticlePrefab2;
	
	private GameObject emitter;
	private GameObject emitter2;

	void  Start (){

	}
	
	void  Update (){
	    
		// Destroyed objects compare equal to null afterwards, so each emitter is destroyed only
		// once.
		if (emitter != null && !emitter.GetComponent<ParticleSystem>().IsAlive()) // If the particle system is not alive
		{
			Destroy(emitter); // Destroy the particle system
		}
		
		if (emitter2 != null && !emitter2.GetComponent<ParticleSystem>().IsAlive()) // If the particle system is not alive
		{
			Destroy(emitter2); // Destroy the particle system
		}
	}

	public void InstatiateNow()
	{
		// Calling this again replaces both references, and only the newest pair is cleaned up
		// here.
		emitter = Instantiate(ParticlePrefab, transform.position, transform.rotation);
		emitter.transform.parent = transform; // Make the particle systems parent the box
		
		emitter2 = Instantiate(ParticlePrefab2, transform.position, transform.rotation);
		emitter2.transform.parent = transform; // Make the particle systems parent the box
	}
	
	public void OnDisable()
	{
		// Disabling this object removes any effects still running.
		if (emitter)
		{
			Destroy(emitter); // Destroy the particle system
		}
		
		if (emitter2)
		{
			Destroy(emitter2); // Destroy the particle system
		}
	}
}
