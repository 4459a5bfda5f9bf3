/*
 * Turns a 2D collider into an obstacle a rope can bend around. Start reads the circle radius, or
 * the polygon vertices with the object's scale applied, once. GetPoint then returns the point on
 * that shape where the rope should bend. For a polygon it picks the vertex nearest the hit point,
 * moves it to world space and pushes it out along the normal. For a circle it finds the two
 * tangent points from p2 and returns the one nearer p. An optional endless DOTween rotation spins
 * the barrier, and GetPoint reads transform.rotation on each call, so its result follows the spin.
 */
using UnityEngine;
using DG.Tweening;

//障碍物类，可自定义形状和大小
public class Barrier : MonoBehaviour
{
    //自身形状：圆形或多边形
    public Form form;
    //设置是否旋转
    public bool isRotate;
    //如果需要旋转，自身旋转角度设置
    public float angle;

    PolygonCollider2D PolygonCol; //多边形碰撞器
    CircleCollider2D CircleCol;   //圆形碰撞器

    Vector2[] points; //多边形顶点

    float radius;  //半径
    bool isPoly;   //此对象是多边形
    bool isCircle; //此对象是圆形
    bool isHit;    //鼠标点在此对象

    Vector2 hitP;     //绳子的起点
    Vector2 rightTangent;  //绳子的终点，右侧切点
    Vector2 leftTangent;   //绳子的终点，左侧切点

    //旋转图形放大的倍数
    float xs;
    float ys;


    void Start()
    {
        if (form == Form.circle)
        {
            //是圆形，获取circlecollider中的半径，乘以此对象放大的倍数，再加上0.05
            CircleCol = gameObject.GetComponent<CircleCollider2D>();
            // Only the x scale is used, so the circle is treated as uniformly scaled; the extra
            // 0.05 keeps the tangent points just outside the collider.
            radius = CircleCol.radius * transform.localScale.x + 0.05f;
            isCircle = true;
        }

        if (form == Form.polygon)
        {
            //是多边形，获取此对象的多边形顶点，再将对象形状放大倍数算入顶点中
            PolygonCol = gameObject.GetComponent<PolygonCollider2D>();
            points = PolygonCol.points;
            isPoly = true;

            for (int i = 0; i < points.Length; i++)
            {
                // Scale is applied once here; GetPoint adds the rotation and the position to these vertices.
                points[i] = new Vector2(points[i].x * transform.localScale.x, points[i].y * transform.localScale.y);
            }
        }

        // Here angle is degrees per second: one full turn takes 360/angle seconds, so angle 90
        // gives a 4-second loop, added to the current rotation and repeated forever.
        if (isRotate)
        {
            //旋转
            transform.DOLocalRotate(new Vector3(0, 0, 360), 360 / angle, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear);
        }
    }


    //返回碰撞点p2，外壁切点p1，法向量normal关联的点
    public Vector2 GetPoint(Vector2 p, Vector2 p2, Vector2 normal)
    {
        if (isPoly)
        {
            //如果是多边形，找到与碰撞点相邻最近的顶点
            float min = 10f;
            // min starts at 10, so vertices 10 or more units from p are never picked and vertex 0
            // is the fallback.
            int index = 0;

            for (int i = 0; i < points.Length; i++)
            {
                // The stored vertices are only scaled, so each one is rotated and offset by the
                // current transform before measuring; this keeps the choice correct while the
                // barrier spins.
                float distance = Vector2.Distance((Vector2)(transform.rotation * points[i]) + (Vector2)transform.position, p);
                if (min > distance)
                {
                    min = distance;
                    index = i;
                }
            }

            //获得顶点，并加上法向量方向的修正量
            Vector2 point = (Vector2)(transform.rotation * points[index]) + (Vector2)transform.position + normal * 0.05f;

            hitP = p2;
            rightTangent = point;
            return point;
        }
        else if (isCircle)
        {
            //如果是圆形，以目标对象坐标为圆心，半径为radius作圆
            //求出从p2引向该圆的两个切点
            Vector2 v = p2 - (Vector2)transform.position;
            Vector2 v2 = v.normalized * radius;
            // This is the angle between v and each tangent direction, with cos(angle) = radius /
            // distance. With radius 1 and p2 2 units away, acos(0.5) gives 60°, so the tangent
            // points sit at ±60° from the direction toward p2.
            float angle = Mathf.Acos(radius / v.magnitude) * Mathf.Rad2Deg;
            rightTangent = transform.position + Quaternion.Euler(0, 0, angle) * v2;
            leftTangent = transform.position + Quaternion.Euler(0, 0, -angle) * v2;

            //选择一个与碰撞点最近的切点返回
            float distanceR = Vector2.Distance(rightTangent, p);
            float distanceL = Vector2.Distance(leftTangent, p);
            // When both distances are equal, the right tangent is returned.
            if (distanceR > distanceL)
            {
                return leftTangent;
            }
            else
            {
                return rightTangent;
            }
        }
        else
        {
            // Zero is returned when the form matched neither case in Start.
            return Vector2.zero;
        }
    }
}
