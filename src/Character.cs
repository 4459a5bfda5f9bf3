/*
 * Controls one rescue figure. Init sets its gender flag, components and standing skin. GoHome
 * walks it along a drawn path with a linear DOTween at constant speed, using the sliding skin and
 * enabling its box collider while it moves. If it starts partway along the path, GetPath trims the
 * earlier points and GetLength measures the rest again. On completion the manager's RescueMen is
 * called. Touching an object named Line calls Dead, which stops the tween, turns on gravity,
 * reports to KillMen and shows a pooled effect. Init must run before GoHome or SetSkin, because it
 * fetches the sprite renderer and the body.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using PathologicalGames;

public class Character : MonoBehaviour
{
    //画路径的tween
    private Tween tween;

    //过河时间
    private float time;

    //刚体对象
    private Rigidbody2D body;

    //标记对象是否已经画出路径
    [HideInInspector]
    public bool isOnLine;

    //标记此对象是否可以被救
    public bool isSave;

    //小人速度
    public float speed;

    //皮肤渲染器
    SpriteRenderer sprite;

    //男（1.0）女（0）标记
    float type;

    //对象池
    SpawnPool pool;


    // Start is called before the first frame update
    void Start()
    {
        // The pool named obj supplies the death effect spawned in Dead.
        pool = PoolManager.Pools["obj"];
    }

    //初始化
    public void Init(int id)
    {
        type = id;
        sprite = GetComponentInChildren<SpriteRenderer>();
        body = GetComponent<Rigidbody2D>();
        isOnLine = false;
        // The collider stays off while the figure stands, so only a walking figure can trigger the
        // collision with Line handled below.
        transform.GetComponent<BoxCollider2D>().enabled = false;
        body.gravityScale = 0;
        SetSkin(0);
    }

    //开始过河
    public void GoHome(Vector3[] path, float len, Vector3 start)
    {

        //如果开始点与路径起点不相同，则将路径切割去掉已经走过的路程，再重新计算长度
        if (start != path[0])
        {
            // If start lies within 0.5 units of no segment, the walk is abandoned and the collider
            // stays off.
            path = GetPath(path, start);
            if (path == null)
            {
                Debug.Log("未找到路径点");
                return;
            }
            len = GetLength(path);
        }

        isOnLine = true;
        SetSkin(1);
        transform.GetComponent<BoxCollider2D>().enabled = true;
        // The duration comes from the distance: a 12-unit path at speed 3 takes 4 seconds, and the
        // linear ease keeps the pace even.
        time = len / speed;
        //以time时间沿直线路径匀速到达终点，完成后切换回站立皮肤
        tween = transform.DOPath(path, time, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.Linear).OnComplete(() =>
        {
            isOnLine = false;
            Singleton<MyGameManager>.Instance.RescueMen(transform);
            SetSkin(0);
        });
    }


    //计算过河总长度
    float GetLength(Vector3[] points)
    {
        float len = 0;

        // Adds up the straight segments between consecutive points; a single point or an empty
        // array gives 0.
        for (int i = 0; i < points.Length - 1; i++)
        {
            len += Vector3.Distance(points[i], points[i + 1]);
        }

        return len;
    }

    public void Dead()
    {
        isOnLine = false;
        // Killing the tween stops the movement without firing its OnComplete, so a dead figure
        // never reaches RescueMen.
        tween.Kill();

        //开启刚体的重力，对它施加向上的力
        body.gravityScale = 1;
        // With gravity back on, the upward force makes the figure hop before it falls.
        body.AddForce(Vector2.up * 100);

        //失活刚体碰撞器
        transform.GetComponent<BoxCollider2D>().enabled = false;

        //调用管理器的Men死亡函数进行后续操作
        Singleton<MyGameManager>.Instance.KillMen(transform);

        //从对象池生成死亡特效effect_x，位置为小人位置，无旋转，父对象为小人自身
        Transform c = pool.Spawn("effect_x", transform.position, Quaternion.identity, transform);

        //0.5秒后回收特效对象
        pool.Despawn(c, 0.5f);
    }

    //停止移动，无特效
    public void Stop()
    {
        isOnLine = false;
        tween.Kill();
    }

    //切换皮肤函数，根据站立或滑行状态以及男女选择皮肤
    public void SetSkin(int i)
    {
        if (i == 0)
        {
            // A type of 0 picks the women's skin arrays and any other value the men's; both are
            // indexed by the current skin from MyGameInfo.
            if (type == 0)
            {
                sprite.sprite = Singleton<MyGameInfo>.Instance.skinsStandWomen[Singleton<MyGameInfo>.Instance.currSkin];  
            }
            else
            {
                sprite.sprite = Singleton<MyGameInfo>.Instance.skinsStandMen[Singleton<MyGameInfo>.Instance.currSkin];
            }
        }
        else
        {
            if (type == 0)
            {
                sprite.sprite = Singleton<MyGameInfo>.Instance.skinsSlingWomen[Singleton<MyGameInfo>.Instance.currSkin];
            }
            else
            {
                sprite.sprite = Singleton<MyGameInfo>.Instance.skinsSlingMen[Singleton<MyGameInfo>.Instance.currSkin];
            }
        }
    }

    //绘画出路线后碰撞绳子，则死亡
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // The check matches on the object's name, so any collider named Line kills the figure.
        if (collision.collider.name == "Line")
        {
            Dead();
        }
    }

    //切割绘画好的路线，找到点p所在的线段，返回从p开始的剩余路径
    Vector3[] GetPath(Vector3[] path, Vector3 p)
    {
        // The first segment within range is used, so where the path doubles back, p is placed on
        // the earliest match.
        for (int i = 0; i < path.Length - 1; i++)
        {
            if (GetPointIsInLine(p, path[i], path[i + 1], 0.5f))
            {
                // path2 holds p followed by every point after segment i. For a 5-point path with p
                // on segment 1, it holds p, path[2], path[3] and path[4].
                Vector3[] path2 = new Vector3[path.Length - i];
                path2[0] = p;
                for (int j = 1; j < path.Length - i; j++)
                {
                    path2[j] = path[i + j];
                }
                return path2;
            }
        }

        return null;
    }

    //求点到线段的距离
    //点pf投影落在线段p1p2之内且距离不超过range时返回true
    public static bool GetPointIsInLine(Vector3 pf, Vector3 p1, Vector3 p2, float range)
    {
        // r is the dot product of the segment with p1→pf; zero or below means the projection falls
        // at or before p1.
        double r = (p2.x - p1.x) * (pf.x - p1.x) + (p2.y - p1.y) * (pf.y - p1.y);
        if (r <= 0)
        {
            return false;
        }

        double distance = (p2.x - p1.x) * (p2.x - p1.x) + (p2.y - p1.y) * (p2.y - p1.y);
        // distance holds the squared segment length; r at or above it means the projection falls
        // at or past p2.
        if (r >= distance)
        {
            return false;
        }

        // r2, between 0 and 1, is how far along the segment the foot of the perpendicular lies;
        // 0.25 means a quarter of the way.
        double r2 = r / distance;

        double x = p1.x + (p2.x - p1.x) * r2;
        double y = p1.y + (p2.y - p1.y) * r2;

        // Only x and y are used, so the z of the points is ignored.
        return System.Math.Sqrt((pf.x - x) * (pf.x - x) + (y - pf.y) * (y - pf.y)) <= range;
    }
}
