/*
 * Lays out the starting crowd. Init spawns originNumber "Men" from the "obj" pool, places them in
 * rows of ten relative to this transform, and adds each Character to
 * MyGameManager.Instance.originMen. SetHead swaps the head sprite among three choices.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using PathologicalGames;
public class Origin : MonoBehaviour
{
    [Tooltip("初始位置偏移")]
    public float initialOffset = 0.8f;
    public Sprite tex1;
    public Sprite tex2;
    public Sprite tex3;
    public Transform head;
    public Transform handPoint;
    [Tooltip("小人间隔偏移")]
    public float offset;
    private SpriteRenderer headRenderer;
    private SpawnPool pool;
    private Transform pref;
    /// <summary>
    /// Must run before SetHead, since headRenderer is set here.
    /// </summary>
    public void Init()
    {
        headRenderer = head.GetComponent<SpriteRenderer>();
        pool = PoolManager.Pools["obj"];
        pref = pool.prefabs["Men"];
        for (int i = 0; i < MyGameManager.Instance.currLevelConfig.originNumber; i++)
        {
            LoadMen(i);
        }
    }

    public void SetHead(int i)
    {
        // Values other than 1, 2 or 3 leave the sprite unchanged.
        switch (i)
        {
            case 1: headRenderer.sprite = tex1; break;
            case 2: headRenderer.sprite = tex2; break;
            case 3: headRenderer.sprite = tex3; break;
        }
    }

    private void LoadMen(int i)
    {
        Transform clone = pool.Spawn(pref, Vector3.zero,Quaternion.identity);
        Character men = clone.GetComponent<Character>();
        clone.GetComponent<BoxCollider2D>().enabled = false;
        // Column i % 10 steps by offset; each row (i / 10) shifts 0.05 right and up and 0.01 in z.
        // E.g. i = 23, offset 0.2: x = pos.x + 0.6 - initialOffset + 0.1, y = pos.y + 0.4, z =
        // 0.02.
        clone.localPosition = new Vector3(transform.position.x + i % 10 * offset - initialOffset + Mathf.Floor(i / 10) * 0.05f,
                                          transform.position.y + Mathf.Floor(i / 10) * 0.05f + 0.3f,
                                          Mathf.Floor(i / 10) * 0.01f);
        // Passes 0 or 1, alternating by index.
        men.Init(i % 2);
        MyGameManager.Instance.originMen.Add(men);
    }

}
