using UnityEngine;
using System.Collections;
using PathologicalGames;

public class DeleteAndCreateInSameFrame : MonoBehaviour {
	
	public SpawnPool poolPrefab;

	void Start(){
		StartCoroutine( DoIt() );
	}
	

	/// <summary>
	/// Each pass creates a pool, recreates it in the same frame two seconds later, then clears
	/// every pool after two more seconds.
	/// </summary>
	IEnumerator DoIt(){
		while(true){
			// If pool use a different scene the rest of the script will break.
			// See the instructions in the 'The Basics' scene.

			// Delete and Create the pool
			SpawnPool pool = Instantiate(poolPrefab);
        	yield return new WaitForSeconds(2);				// Enough time to view it

			// Delete and spawn in the same frame.  Any gameobjects that are still 
			// in pool.groups because the delete has not happened yet are simply  
			// regrouped under pool.group.
			PoolManager.Pools.Destroy(pool.poolName);	
			pool = Instantiate(poolPrefab);

			// Delete after two seconds
        	yield return new WaitForSeconds(2);				// Enough time to view it
			PoolManager.Pools.DestroyAll();
		}
	}

}
