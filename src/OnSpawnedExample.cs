/*
 * Logs this object's name and its pool's name whenever its OnSpawned or OnDespawned handler runs,
 * one message per handler.
 */
using UnityEngine;
using PathologicalGames;

public class OnSpawnedExample : MonoBehaviour {
	
	void OnSpawned(SpawnPool pool) {
		Debug.Log(string.Format("OnSpawnedExample | OnSpawned running for '{0}' in pool '{1}'.", name, pool.poolName));
	}
	
	void OnDespawned(SpawnPool pool) {
		Debug.Log(string.Format("OnSpawnedExample | OnDespawned unning for '{0}' in pool '{1}'.", name, pool.poolName));
	}
}
