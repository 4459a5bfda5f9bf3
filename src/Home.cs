/*
 * Stacks spawned Men in a grid beside the parent and shows a hint while a Head-tagged collider is
 * inside the trigger. Entering and leaving the trigger scale the hint over 0.3 seconds and call
 * InEnd (with this position) or OutEnd on MyGameManager. StartMen spawns num Men from the obj pool
 * and places each through AddMen, which advances the shared menCount.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Home : MonoBehaviour
{
    public Transform hint;

    [Tooltip("小人间隔偏移")]
    public float offset;
    [Tooltip("初始位置偏移")]
    public float initialOffset = 0.8f;

    private TextMeshPro text;
    public TextMeshPro Text
    {
        get 
        {
            if (text == null)
            {
                // Found on first access as the child named Text under the parent, then cached.
                text = transform.parent.Find("Text").GetComponent<TextMeshPro>();
            }
            return text;
        }
    }

    private int menCount;
    private PathologicalGames.SpawnPool pool;
    private Transform pref;

    private void Start()
    {
        menCount = 0;
        // Starts at zero scale so entering the trigger can grow it to 1.
        hint.localScale = new Vector3(0, 0);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Head"))
        {
            hint.DOScale(1, 0.3f);
            Singleton<MyGameManager>.Instance.InEnd(transform.position);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Head"))
        {
            hint.DOScale(0, 0.3f);
            Singleton<MyGameManager>.Instance.OutEnd();
        }
    }

    public void HideHint()
    {
        hint.DOScale(0, 0.3f);
    }

    public void AddMen(Transform t)
    {
        // Rows of ten: menCount % 10 picks the column, menCount / 10 the row. Each row shifts 0.05
        // right and up and 0.01 in depth. Example: menCount = 23 gives column 3, row 2.
        t.localPosition = new Vector3(transform.parent.position.x + menCount % 10 * offset - initialOffset + Mathf.Floor(menCount / 10) * 0.05f, transform.parent.position.y + Mathf.Floor(menCount / 10) * 0.05f + 0.05f, Mathf.Floor(menCount / 10) * 0.01f);
        t.localEulerAngles = Vector3.zero;

        menCount++;

        // A placed man stops colliding once it sits in the grid.
        t.GetComponent<BoxCollider2D>().enabled = false;
    }

    public void StartMen(int num)
    {
        pool = PathologicalGames.PoolManager.Pools["obj"];
        pref = pool.prefabs["Men"];
        for (int i = 0; i < num; i++)
        {
            Transform t = pool.Spawn(pref, Vector3.zero, Quaternion.identity);
            // i % 2 alternates the Init argument 0, 1, 0, 1 across the spawned men.
            t.GetComponent<Character>().Init(i % 2);
            AddMen(t);
        }
    }
}
