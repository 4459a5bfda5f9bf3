/*
 * Fires a laser from point in the direction from this transform to point, either as a continuous
 * Vectrosity line or as pooled segments. Start builds the continuous line and its hit effect and
 * may start an endless rotation. A coroutine allows shooting after delay seconds. Each Update of a
 * continuous laser raycasts 50 units against the Collider layer to end the line and effect at the
 * hit, and may blink them every continuousInterval seconds; a subsection laser spawns a laserImg
 * every laserInterval seconds. Men touching the laser's own collider die.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 激光
/// </summary>
public class Laser : MonoBehaviour
{
    public Transform point;

    [Header("激光类型")]
    public LaserType type;
    [Header("发射延时")]
    public float delay;

    [Header("片段激光长度，类型为continuous时不用赋值")]
    public float laserLong;
    [Header("片段激光发射间隔，类型为continuous时不用赋值")]
    public float laserInterval;
    [Header("片段激光速度，类型为continuous时不用赋值")]
    public float laserSpeed;

    [Header("连续激光发射间隔")]
    public float continuousInterval;


    private Vector2 lastHitPoint;

    private Vectrosity.VectorLine line;

    private Vector3 pos;
    private Vector3 rot;

    [Header("是否旋转")]
    public bool isRotate;
    [Header("旋转速率(角度每秒)")]
    public float angle;

    private PathologicalGames.SpawnPool pool;
    private Transform effect; // 特效

    private float curIntervalTime;

    private bool canShoot;

    void Start()
    {
        lastHitPoint = Vector2.zero;

        pool = PathologicalGames.PoolManager.Pools["obj"];
        canShoot = false;

        if (type == LaserType.continuous)
        {
            // Only the continuous type builds a line and effect, and Update uses both for that
            // type.
            line = new Vectrosity.VectorLine("Line", new List<Vector3>(), 8, Vectrosity.LineType.Continuous, Vectrosity.Joins.Fill);
            line.color = Color.red;
            line.layer = 12;
            line.collider = true;

            Vector3 dir = point.position - transform.position;

            line.points3.Add(point.position);
            // The end starts dir * 50 past point, the same position Update uses when the raycast
            // misses.
            line.points3.Add(point.position + dir * 50);
            effect = pool.Spawn("effect_jiguangjianshe", point.position, point.rotation);
            effect.position = point.position + dir * 50;
        }


        if (isRotate)
        {
            // The duration is 360 / angle seconds per full turn; for example, angle = 90 gives 4
            // seconds.
            transform.DOLocalRotate(new Vector3(0, 0, 360), 360 / angle, RotateMode.WorldAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
        }

        StartCoroutine(Delay());
    }

    private IEnumerator Delay()
    {
        yield return new WaitForSeconds(delay);
        canShoot = true;
    }

    void Update()
    {
        if (!canShoot)
            return;


        if (type == LaserType.continuous)
        {
            // A zero interval keeps the line shown all the time; otherwise its visibility flips
            // each time the timer reaches the interval.
            if (continuousInterval != 0)
            {
                curIntervalTime += Time.deltaTime;
                if (curIntervalTime >= continuousInterval)
                {
                    if (line.rectTransform.gameObject.activeSelf)
                    {
                        line.rectTransform.gameObject.SetActive(false);
                        effect.gameObject.SetActive(false);
                    }
                    else
                    {
                        line.rectTransform.gameObject.SetActive(true);
                        effect.gameObject.SetActive(true);
                    }

                    curIntervalTime = 0;
                    pos = Vector3.zero;
                    rot = Vector3.zero;
                }
            }

            var dir = point.position - transform.position;

            // Only the Collider layer stops the beam; the last point and the effect move to the
            // hit point or to the miss position.
            var hit = Physics2D.Raycast(point.position, dir, 50f, 1 << LayerMask.NameToLayer("Collider"));

            if (hit.collider != null)
            {
                lastHitPoint = hit.point;
                line.points3[line.points3.Count - 1] = hit.point;
                effect.transform.position = hit.point;
            }
            else
            {
                line.points3[line.points3.Count - 1] = point.position + dir * 50;
                effect.transform.position = point.position + dir * 50;
            }
            // The start is rewritten every frame too, so the line follows point as the laser
            // rotates.
            line.points3[line.points3.Count - 2] = point.position;
            line.Draw3D();
        }

        if (type == LaserType.subsection)
        {
            curIntervalTime += Time.deltaTime;
            if (curIntervalTime >= laserInterval)
            {
                curIntervalTime = 0;

                var dir = point.position - transform.position;
                // Each segment takes this transform's rotation, and OneLaser.Show moves it with
                // the length, speed and direction.
                var t = pool.Spawn("laserImg", point.position, transform.rotation);
                t.GetComponent<OneLaser>().Show(laserLong, laserSpeed, dir);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Men"))
        {
            collision.transform.GetComponent<Character>().Dead();
        }
    }

    private void OnDestroy()
    {
        Vectrosity.VectorLine.Destroy(ref line);
    }
}
