/*
 * The player draws a line from startPoint by dragging a follower rigidbody that starts from the
 * Head collider. Each frame, a ray from the last fixed point toward the follower finds CantDraw
 * barriers. The line then bends around them through Barrier.GetPoint, and swinging back off a
 * barrier removes the bend. InEnd and OutEnd mark whether the follower is in the end zone.
 * Clicking off the head while in the zone measures the line and starts going, and holding the
 * button then calls GoOne at intervals.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyDrawing : MonoBehaviour
{
    //画线相关
    public Texture2D lineTex;//线条纹理
    public Texture2D texGreen;
    public Texture2D texGray;
    public float lineWidth = 4;//线条宽度
    public float speed = 5;//跟随点跟随速度
    public bool canDraw = true;//是否可以进行绘制
    public Vectrosity.VectorLine line;//使用vector所绘制的能产生碰撞体的线
    public Rigidbody2D follower;//拖尾跟随物体
    public Transform startPoint;//起始点
    private bool drawing;//是否正在绘制
    private bool canGo = false;
    private RaycastHit2D hit;
    private float freeLength = 0;
    private float lastFreeLength = 0;
    public float lineLen;

    private Barrier curColliderObj; // 当前碰撞物
    private List<Vector3> hitPos;//碰撞点

    private float goInterval = 0.1f;
    void Start()
    {
        SetLine();
    }

    void SetLine()
    {
        // The old line is destroyed first, so SetStart can rebuild the line for a new start and
        // follower; the bend list is reset with it.
        Vectrosity.VectorLine.Destroy(ref line);
        hitPos = new List<Vector3>();

        line = new Vectrosity.VectorLine("Line", new List<Vector3>(), lineTex, lineWidth, Vectrosity.LineType.Continuous, Vectrosity.Joins.Fill);

        line.layer = 0;
        line.textureScale = 8;
        // The line keeps at least two points: the last one tracks the follower, and any points in
        // between are bends around barriers.
        line.points3.Add(startPoint.position);
        line.points3.Add(follower.position);
        line.Draw3D();
        // Setting goTime to the interval makes GoOne fire on the first held frame after going
        // starts.
        goTime = goInterval;
    }

    Rigidbody2D rig;
    bool isEnd;

    Vector3 endP;

    private float goTime;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && canDraw)
        {
            hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, Mathf.Infinity);
            if (hit.collider != null && hit.collider.CompareTag("Head"))
            {
                drawing = true;
                canGo = false;
            }
            else if (isEnd)
            {
                canGo = true;
                canDraw = false;
                SetLength();
                Singleton<MyGameManager>.Instance.SetGoInfo();
            }
        }

        if (Input.GetMouseButton(0) && canGo)
        {
            goTime += Time.deltaTime;
            // GoOne runs about every 0.1 seconds while the button is held; releasing the button
            // pauses it without resetting goTime.
            if (goTime > goInterval)
            {
                goTime = 0;
                Singleton<MyGameManager>.Instance.GoOne();
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Once going starts, canDraw is false, so a release leaves Update before the drawing
            // code.
            if (!canDraw)
                return;

            drawing = false;

            // 小人已经跳到终点
            if (isEnd)
            {
                follower.position = endP;
            }

            if (line.points3.Count >= 2)
            {
                line.points3[line.points3.Count - 1] = follower.position;
                line.Draw3D();
            }
        }

        if (!drawing) return;


        var mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (follower.position != (Vector2)mPos)
        {
            follower.MovePosition(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }
        else
            follower.velocity = Vector3.zero;

        if (line.points3.Count >= 2)
        {
            freeLength = Vector3.Distance(line.points3[line.points3.Count - 2], follower.transform.position);
            var lDir = follower.transform.position - line.points3[line.points3.Count - 2];
            Vector2 curDir = lDir.normalized;
            Debug.DrawLine(line.points3[line.points3.Count - 2], follower.transform.position, Color.red);

            // The ray is cast from the last fixed point for exactly the free length, so only
            // barriers between that point and the follower count.
            RaycastHit2D hit = Physics2D.Raycast(line.points3[line.points3.Count - 2], curDir, freeLength, 1 << LayerMask.NameToLayer("Collider"));


            if (hit.collider == null)
            {
                Debug.DrawLine(line.points3[line.points3.Count - 2], line.points3[line.points3.Count - 2] + new Vector3(-curDir.x, -curDir.y)*0.2f, Color.red);
                // A short ray backwards finds when the line has swung back off its last bend; that
                // bend is then removed, but never the start, since Count must exceed two.
                RaycastHit2D hit2 = Physics2D.Raycast(line.points3[line.points3.Count - 2], -curDir, 0.2f, 1 << LayerMask.NameToLayer("Collider"));
                
                if (hit2.collider != null && line.points3.Count > 2)
                {
                    if (hit2.collider.CompareTag("CantDraw"))
                    {
                        for (int i = 0; i < hitPos.Count; i++)
                        {
                            if (line.points3[line.points3.Count - 2] == hitPos[i])
                            {
                                curColliderObj = null;
                                hitPos.Remove(hitPos[i]);
                            }
                        }

                        line.points3.Remove(line.points3[line.points3.Count - 2]);
                    }
                }
            }

            if (hit.collider != null)
            {
                if (hit.collider.CompareTag("CantDraw"))
                {
                    var barrier = hit.transform.GetComponent<Barrier>();

                    // For a new barrier, GetPoint places the bend; hitting the same barrier again
                    // puts the bend 0.05 off the surface along the normal.
                    if (curColliderObj == null || curColliderObj != barrier)
                    {
                        curColliderObj = barrier;
                        Vector2 p = curColliderObj.GetPoint(hit.point, line.points3[line.points3.Count - 2],hit.normal);
                        line.points3[line.points3.Count - 1] = p;
                        hitPos.Add(p);
                    }
                    else
                    {
                        line.points3[line.points3.Count - 1] = hit.normal * 0.05f + hit.point;
                    }
                    
                    // The follower becomes the new last point, so the next frame casts from the
                    // new bend.
                    line.points3.Add(follower.position);
                }
            }
            // The texture scrolls one way when the free length shrinks and the other way when it
            // grows.
            if (lastFreeLength > freeLength)
            {
                line.textureOffset = Time.time * 2 % 1;
            }
            else if (lastFreeLength < freeLength)
            {
                line.textureOffset = -Time.time * 2 % 1;
            }

            lastFreeLength = freeLength;
        }
        line.points3[line.points3.Count - 1] = follower.position;
        line.Draw3D();
    }


    void SetLength()
    {
        lineLen = 0;
        for (int i = 0; i < line.points3.Count - 1; i++)
        {
            // Adds up the segment lengths; for example, points (0,0), (3,0), (3,4) give lineLen 7.
            lineLen += Vector3.Distance(line.points3[i], line.points3[i + 1]);
        }
    }

    private void FixedUpdate()
    {
    }

    public void SetStart(Transform point,Transform foll)
    {
        startPoint = point;
        follower = foll.GetComponent<Rigidbody2D>();
        SetLine();
    }

    public void InEnd()
    {
        isEnd = true;
        canDraw = true;
        line.texture = texGreen;
    }

    public void SetEnd(Vector3 endp)
    {
        endP = endp;
    }

    public void OutEnd()
    {
        isEnd = false;
        line.texture = lineTex;
    }

    // 设置成不可绘制
    public void SetGray()
    {
        line.texture = texGray;
    }
}
