/*
 * Repeatedly spawns a particle system from a named pool and waits for it to finish, then spawns
 * one more with a delayed despawn and another after that, to exercise the pool.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ParticleWaitTest : MonoBehaviour {
	
	public string particlesPoolName;
	public ParticleSystem particleSystemPrefab;
	
	public float spawnInterval = 0.25f;

	IEnumerator Start(){
		SpawnPool particlesPool = PoolManager.Pools[particlesPoolName];
		
		ParticleSystem prefab = particleSystemPrefab;
		// Every spawn reuses the prefab's own position and rotation, read once here before the
		// loop.
		Vector3 prefabXform = particleSystemPrefab.transform.position;
		Quaternion prefabRot = particleSystemPrefab.transform.rotation;
		
		while(true){
			yield return new WaitForSeconds(spawnInterval);
			
			ParticleSystem emitter = particlesPool.Spawn(prefab, prefabXform, prefabRot);
			
			// Wait for the ParticleSystem to die
			while(emitter.IsAlive(withChildren:true)){
				// Polling every 3 seconds means the loop may resume up to 3 seconds after the
				// particles die.
				yield return new WaitForSeconds(3.0f);
			}

			// Add in some more spawns and despawns to the test
			ParticleSystem immortal = particlesPool.Spawn(prefab, prefabXform, prefabRot);
			particlesPool.Despawn(immortal.transform, 2.0f);
			yield return new WaitForSeconds(2.0f);
			particlesPool.Spawn(prefab, prefabXform, prefabRot);
		}
	}
}
