/*
 * Spawns audio sources from the SpawnPool on this same GameObject. One loop spawns the prefab
 * every spawnInterval seconds at a random pitch, and an optional sequence spawns the music prefab
 * three times.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ReallySimpleAudioSpawner : MonoBehaviour {
	
	public AudioSource prefab;
	public AudioSource musicPrefab;
	private SpawnPool pool;

	public float spawnInterval = 2f;

	void Start(){
		pool = GetComponent<SpawnPool>();
		StartCoroutine( Spawner() );
		if( musicPrefab != null )
			StartCoroutine(MusicSpawner());
	}

	IEnumerator MusicSpawner()
	{
		AudioSource music = pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2.0f);
		// Only the first music instance is despawned; the later two are only stopped, never
		// despawned here.
		pool.Despawn(music.transform);
		yield return new WaitForSeconds(1.0f);
		music = pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2.0f);
		music.Stop();
		yield return new WaitForSeconds(1.0f);
		music = pool.Spawn(musicPrefab);
		yield return new WaitForSeconds(2.0f);
		music.Stop();
	}
	
	IEnumerator Spawner(){
		while(true){ 
			AudioSource sound = pool.Spawn(prefab, transform.position, transform.rotation);
			sound.pitch = Random.Range(0.7f, 1.4f);
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
