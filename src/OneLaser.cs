/*
 * Drives one pooled laser bolt. Show starts a linear tween carrying the object 20 units along dir
 * and draws a red, collider-enabled line of length l ahead of it. Each Update in which the
 * transform has moved or turned casts a 2D ray against the Collider layer. The first hit spawns an
 * impact effect, swaps the tween for one that stops at the hit point, and pins the line's tip
 * there. When either tween completes, the object goes back to the "obj" pool and the line is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using DG.Tweening;
public class OneLaser : MonoBehaviour
{
    private float laserLong;
    private float laserSpeed;
    private Vector2 lastHitPoint;
    private VectorLine line;
    private Vector3 dir;
    private bool isHit;
    private PathologicalGames.SpawnPool pool;
    private Vector3 pos;
    private Vector3 rot;
    private Tween tween;
    private void Start()
    {
        pool = PathologicalGames.PoolManager.Pools["obj"];
        pos = transform.position;
        rot = transform.eulerAngles;
    }

    public void Show(float l,float speed,Vector3 d)
    {
        laserLong = l; laserSpeed = speed; dir = d;
        isHit = false;
        lastHitPoint = Vector2.zero;
        // Duration is distance over speed: at speed 10 the 20-unit trip takes 2 seconds.
        tween = transform.DOMove(transform.position + dir * 20, 20 / laserSpeed).SetEase(Ease.Linear).OnComplete(() =>
          {
              if(gameObject.activeSelf)
                  pool.Despawn(transform);
              VectorLine.Destroy(ref line);
          });
        line = new VectorLine("Line", new List<Vector3>(), 8, LineType.Continuous, Joins.Fill);
        line.color = Color.red;
        line.layer = 12;
        line.collider = true;
        line.points3.Add(transform.position);
        line.points3.Add(transform.position + dir * laserLong);
        line.Draw3D();
    }

    void Update()
    {
        // Skips the frame while the transform hasn't moved or rotated since the last recorded pos
        // and rot, which Start seeds from the spawn pose.
        if (transform.position == pos && transform.eulerAngles == rot)
            return;
        pos = transform.position;
        rot = transform.eulerAngles;
        // The ray reaches only half the laser length ahead of the transform.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, laserLong / 2, 1 << LayerMask.NameToLayer("Collider"));
        // Comparing with lastHitPoint skips rewriting the tip when the contact point is unchanged.
        if (hit.collider != null && hit.point != lastHitPoint)
        {
            lastHitPoint = hit.point;
            line.points3[line.points3.Count - 1] = hit.point;
            if (!isHit)
            {
                isHit = true;
                Transform clone = pool.Spawn("effect_jiguangjianshe", hit.point, Quaternion.identity);

                tween.Kill();
                // New duration is laserLong / laserSpeed, e.g. length 4 at speed 8 gives 0.5
                // seconds; the effect clone is despawned after that same delay.
                tween = transform.DOMove(hit.point, laserLong / laserSpeed).SetEase(Ease.Linear).OnComplete(() =>
                  {
                      if (gameObject.activeSelf)
                          pool.Despawn(transform);
                      VectorLine.Destroy(ref line);
                  });
                pool.Despawn(clone, laserLong / laserSpeed);
            }
        }
        else
        {
            // After a hit, the tip stays at the last hit point while only the tail keeps following
            // the transform.
            if(!isHit)
                line.points3[line.points3.Count - 1] = transform.position + dir * laserLong;
        }
        // Second-to-last point is the tail, kept at the transform on every moving frame.
        line.points3[line.points3.Count - 2] = transform.position;
        line.Draw3D();
    }

    private void OnDisable()
    {
        if (gameObject.activeSelf)
            pool.Despawn(transform);
        VectorLine.Destroy(ref line);
    }
}
