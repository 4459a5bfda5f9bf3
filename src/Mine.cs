/*
 * When a Men-tagged collider hits it, the mine plays a sound and an explosion effect and kills
 * each Character on the Men layer within range. It then hides itself, returns the effect to the
 * pool after 0.4 seconds and destroys itself after 0.5.
 */
using UnityEngine;

/// <summary>
/// 地雷
/// </summary>
public class Mine : MonoBehaviour
{
    private Animator ani;

    public float range = 1; // 爆炸范围
    
    private PathologicalGames.SpawnPool pool;

    private void Start()
    {
        pool = PathologicalGames.PoolManager.Pools["obj"];
        // 不可以通过
        gameObject.AddComponent<CircleCollider2D>();
    }

    // 爆炸
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Men"))
        {
            AudioController.Play("Boom");
            Transform t = pool.Spawn("effect_boom", transform.position, Quaternion.identity);
            // 范围伤害
            var colls = Physics2D.OverlapCircleAll(transform.position, range, 1 << LayerMask.NameToLayer("Men"));
            foreach (var item in colls)
            {
                var character = item.transform.GetComponent<Character>();
                if (character)
                {
                    character.Dead();
                }
            }
            // Deactivating it at once stops further collisions before the delayed Destroy.
            gameObject.SetActive(false);
            pool.Despawn(t, 0.4f);
            Destroy(transform.gameObject, 0.5f);
        }
    }
}
