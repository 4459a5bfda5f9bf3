/*
 * SetStart must run first: it sets the start and follower and builds the line through SetLine,
 * which Update, InEnd, OutEnd and SetGray all use. While drawing, Update lerps the follower toward
 * the pointer and asks PolyNav for a path from the line's second-to-last point, one request at a
 * time via isFinding. SetPath turns the path into the tip plus new corners, and SetPath2 drops a
 * corner once the follower doubles back past it. Outside code calls InEnd, SetEnd and OutEnd to
 * mark reaching the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using PolyNav;
/// <summary>
/// Parameterless callback type used for StartDraw and StartGoOn.
/// </summary>
public delegate void DrawingDelegate();
/// <summary>
/// Dragging from the head pulls the follower. The line bends around obstacles using PolyNav paths.
/// After reaching the end, a new press switches to sending, and holding sends one every goInterval
/// seconds.
/// </summary>
public class PolyNavDrawing : MonoBehaviour
{
    public Texture2D lineTex; //线的贴图
    public Texture2D texGreen;
    public Texture2D texGray;
    public VectorLine line;
    public Rigidbody2D follower;
    public float lineWidth = 4;
    public float speed = 5;
    public Transform startPoint;
    public bool canDraw = true;

    public PolyNav2D polyNav
    {
        get { return PolyNav2D.current; }
    }

    private bool drawing, canGo;
    private float goInterval = 0.1f;
    private RaycastHit2D hit;

    /// <summary>
    /// Total line length, set only by SetLength when sending starts.
    /// </summary>
    public float lineLen;

    public event DrawingDelegate StartDraw;
    public event DrawingDelegate StartGoOn;

    /// <summary>
    /// Length of the free last segment; compared with lastFreeLength to pick the texture scroll
    /// direction.
    /// </summary>
    private float freeLength;
    private float lastFreeLength;
    private List<Vector3> posNormal;
    private List<float> posAngle;
    private Rigidbody2D rig;
    void Start()
    {
    }
    void SetLine()
    {
        VectorLine.Destroy(ref line);
        // posNormal runs parallel to points3, holding one direction per point.
        posNormal = new List<Vector3>();
        line = new VectorLine("Line", new List<Vector3>(), lineTex, Singleton<MyGameInfo>.Instance.lineWidth, LineType.Continuous, Joins.Fill);
        line.layer = 1;
        line.textureScale = 8;
        line.points3.Add(startPoint.position); line.points3.Add(follower.position);
        // The tip is pulled 0.1 back toward the previous point and offset by Vector3.back, so it
        // stops just short of the follower.
        line.points3[line.points3.Count - 1] = (Vector3)follower.position + Vector3.back + (line.points3[line.points3.Count - 2] - line.points3[line.points3.Count - 1]).normalized * 0.1f;
        posNormal.Add(Vector3.zero);
        posNormal.Add(((Vector3)follower.position - startPoint.position).normalized);
        line.Draw3D(); goTime = goInterval;

        isEnd = false;
        drawing = false;
        canGo = false;
        canDraw = true;

        StartCoroutine(Nav());

    }

    /// <summary>
    /// Waits half a second before regenerating the navigation data.
    /// </summary>
    IEnumerator Nav()
    {
        yield return new WaitForSeconds(0.5f);
        polyNav.UpdataRegenerate();
    }
    private bool isEnd;
    private Vector3 endP;
    private float goTime;
    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            // Presses over FairyGUI UI are ignored, and the rest of Update is skipped for that
            // frame.
            if (FairyGUI.Stage.isTouchOnUI)
            {
                return;
            }
            // StartDraw fires on every press not over UI, even when canDraw is false.
            StartDraw?.Invoke();
            if (canDraw)
            {
                // A zero-direction raycast tests only the point under the pointer against the Head
                // layer.
                hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, Mathf.Infinity, 1 << LayerMask.NameToLayer("Head"));
                if (hit.collider != null && hit.collider.CompareTag("Head"))
                {

                    drawing = true;
                    canGo = false;
                }
                else if (isEnd)
                {
                    // A press away from the head after reaching the end switches to sending and
                    // locks further drawing.
                    canGo = true;
                    canDraw = false;
                    SetLength();
                    MyGameManager.Instance.SetGoInfo();
                    // goTime starts at goInterval, so the first one goes out on this same press.
                    goTime = goInterval;
                }
            }
        }
        if (Input.GetMouseButton(0))
        {
            if (FairyGUI.Stage.isTouchOnUI)
            {
                return;
            }
            if (canGo)
            {
                goTime += Time.deltaTime;
                if (goTime > goInterval)
                {
                    goTime = 0;
                    MyGameManager.Instance.GoOne();
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Once sending has begun, release changes nothing.
            if (!canDraw)
                return;
            drawing = false;
            if (isEnd)
            {
                StartGoOn?.Invoke();
                // Releasing inside the end snaps the follower to the point stored by SetEnd.
                follower.position = endP;
            }
            if (line.points3.Count >= 2)
            {
                line.points3[line.points3.Count - 1] = (Vector3)follower.position + Vector3.back + (line.points3[line.points3.Count - 2] - line.points3[line.points3.Count - 1]).normalized * 0.1f;
                line.Draw3D();
            }
        }
        if (!drawing)
            return;
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (follower.position != mousePos)
        {
            // Each frame covers speed * deltaTime of the remaining gap: speed 5 at 60 fps closes
            // about 8% per frame.
            follower.MovePosition(Vector3.Lerp(follower.transform.position, mousePos, speed * Time.deltaTime));
            currNormal = (mousePos - follower.position).normalized;
        }
        else
        {
            // Once the follower sits exactly on the pointer it is stopped and the line is not
            // redrawn this frame.
            follower.velocity = Vector2.zero;
            return;
        }

        if (line.points3.Count >= 2)
        {
            if (!isFinding)
            {
                isFinding = true;
                // SetPath clears isFinding when the result arrives; until then no new request is
                // made.
                polyNav.FindPath(line.points3[line.points3.Count - 2], follower.transform.position, SetPath);
            }
            freeLength = Vector3.Distance(line.points3[line.points3.Count - 2], follower.transform.position);
            // The texture scrolls one way while the free segment shortens and the other way while
            // it lengthens, cycling every half second.
            if (lastFreeLength > freeLength)
            {
                line.textureOffset = (Time.time * 2) % 1;
            }
            else if (lastFreeLength < freeLength)
            {
                line.textureOffset = -(Time.time * 2) % 1;
            }
            lastFreeLength = freeLength;
        }
        line.points3[line.points3.Count - 1] = (Vector3)follower.position + Vector3.back + (line.points3[line.points3.Count - 2] - line.points3[line.points3.Count - 1]).normalized * 0.1f;
        line.Draw3D();
    }
    private Vector3 currNormal;
    private float currAngle;
    bool IsBack()
    {
        var index = line.points3.LastIndexOf(line.points3[line.points3.Count - 2]);
        if (posAngle[index] > 0 && currAngle < 0)
        {
            return true;
        }
        else if (posAngle[index] < 0 && currAngle > 0)
        {
            return true;
        }
        return false;
    }
    private void SetPath(Vector2[] path)
    {
        // A null or empty path leaves the line unchanged.
        if (path == null || path.Length == 0)
        {
            isFinding = false;
            return;
        }
        // A two-point path has no corner; if an earlier corner exists, a second query from the
        // point before it lets SetPath2 decide whether that corner is still needed.
        if (path.Length == 2)
        {
            if (line.points3.Count > 2)
                polyNav.FindPath(line.points3[line.points3.Count - 3], follower.transform.position, SetPath2);
            else
                isFinding = false;
            return;
        }
        // path[0] is the last fixed point already in the line, so it's skipped; path[1] overwrites
        // the tip and the rest are appended, each stamped with currNormal. E.g. four points
        // replace the tip and add two more.
        for (int i = 1; i < path.Length; i++)
        {
            if (i == 1)
            {
                line.points3[line.points3.Count - 1] = path[i];
                posNormal[line.points3.Count - 1] = currNormal;
            }
            else
            {
                line.points3.Add(path[i]);
                posNormal.Add(currNormal);
            }
        }
        isFinding = false;
    }

    private bool isFinding;
    private float fangx;
    public void SetPath2(Vector2[] path)
    {
        if (path == null || path.Length < 2)
        { isFinding = false; return; }
        if (path.Length == 2)
        {
            // Index of the last corner, shared by both parallel lists.
            var index = line.points3.LastIndexOf(line.points3[line.points3.Count - 2]);
            // The corner is dropped when the current heading turns more than 90 degrees from the
            // heading stored when it was added.
            if (Vector3.Angle(currNormal, posNormal[index]) > 90)
            {
                line.points3.RemoveAt(index);
                posNormal.RemoveAt(index);
            }
        }
        isFinding = false;
    }


    /// <summary>
    /// Sums segment lengths: points (0,0), (3,0), (3,4) give lineLen 7.
    /// </summary>
    private void SetLength()
    {
        lineLen = 0;
        for (int i = 0; i < line.points3.Count - 1; i++)
        {
            lineLen += Vector3.Distance(line.points3[i], line.points3[i + 1]);
        }
    }

    public void SetStart(Transform point, Transform foll)
    {
        startPoint = point;
        follower = foll.GetComponent<Rigidbody2D>();
        SetLine();
    }


    /// <summary>
    /// Turns the line green and re-enables drawing; OutEnd restores lineTex.
    /// </summary>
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

    /// <summary>
    /// Only the texture changes; a later InEnd or OutEnd overwrites it.
    /// </summary>
    public void SetGray()
    {
        line.texture = texGray;
    }
}
