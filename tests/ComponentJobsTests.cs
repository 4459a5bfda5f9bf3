/*
 * Each test builds its objects from scratch with Go, then drives the project's component scripts
 * through the simulated engine: Step advances one frame, Host presses, moves and waits, and
 * asserts read object state or the inherited log text. Helpers at the top are shared by every
 * test; Cam must run first wherever a script reads Camera.main.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FairyGUI;
using PathologicalGames;
using PolyNav;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Xunit;

public class ComponentJobsTests : GameTest
{
    /// <summary>
    /// The position is set before SetActive, so an object made with on: false can get components
    /// and fields filled in before it is activated.
    /// </summary>
    static GameObject Go(string n, float x = 0, float y = 0, bool on = true)
    {
        var g = new GameObject(n) { transform = { position = new Vector3(x, y) } };
        g.SetActive(on);
        return g;
    }
    /// <summary>
    /// Putting the camera at z -10 and tagging it MainCamera lets Camera.main find it, so screen
    /// and world points convert for the drawing and drag scripts.
    /// </summary>
    static void Cam() { var c = Go("Cam"); c.transform.position = new Vector3(0, 0, -10); c.tag = "MainCamera"; c.AddComponent<Camera>(); }
    /// <summary>
    /// One frame at 60 Hz.
    /// </summary>
    static void Step() => Engine.Step(1 / 60f);
    static void Near(Vector2 a, Vector2 b) => Assert.True((a - b).magnitude < .01f, a + " " + b);
    /// <summary>
    /// Counts the log lines that contain every given substring; for example, Logs("OnSpawned r",
    /// "'A'") counts only lines holding both texts.
    /// </summary>
    int Logs(params string[] s) => log.ToString().Split('\n').Count(l => s.All(l.Contains));

    // Job 18: MyDrawing bends at Barrier.GetPoint and unwinds, keeping its start; MyLineEvent logs what it hits.
    [Fact]
    public void Job18_MyDrawingBendsAndUnwinds()
    {
        Cam();
        var h = Go("Head", 0, -3);
        h.tag = "Head";
        // Kinematic, so gravity leaves the head where the drawing puts it.
        h.AddComponent<Rigidbody2D>().isKinematic = true;
        h.AddComponent<CircleCollider2D>().radius = .3f;
        h.AddComponent<MyLineEvent>();
        var w = Go("Wall");
        w.tag = "CantDraw";
        w.layer = 8;
        w.AddComponent<CircleCollider2D>();
        var b = w.AddComponent<Barrier>();
        var back = Go("Back", 0, -4.15f);
        back.tag = "CantDraw";
        back.layer = 8;
        back.AddComponent<CircleCollider2D>().radius = .04f;
        var d = Go("Drawing").AddComponent<MyDrawing>();
        d.lineTex = new Texture2D(1, 1);
        d.startPoint = Go("Start", 0, -4).transform;
        d.follower = h.GetComponent<Rigidbody2D>();
        // The press is on the head at (0, -3), so the line starts with two points: the start at
        // (0, -4) and the head.
        Host.Press(0, -3);
        var p = d.line.points3;
        Assert.Equal(2, p.Count);
        // Dragging to (0.3, 3) takes the head past Wall at the origin, so one bend point is added
        // between the two ends.
        Host.Move(.3f, 3);
        Host.Wait(.1f);
        Assert.Equal(3, p.Count);
        // The bend must sit where Barrier.GetPoint puts it when seen from the start point (0, -4).
        Near(p[1], b.GetPoint(p[1], new Vector2(0, -4), default));
        // From (3, 0) the start sees the head past the wall, so the bend unwinds back to two
        // points.
        Host.Move(3, 0);
        Host.Wait(.1f);
        Assert.Equal(2, p.Count);
        Host.Move(0, 0);
        Assert.Contains("Wall", log.ToString());
    }

    // Job 19: ValueTextLanguage fills {} of the system language's text with Value.
    [Fact]
    public void Job19_ValueTextLanguage()
    {
        var c = CultureInfo.CurrentUICulture;
        // The culture is forced so the English text is picked; finally puts the old one back for
        // later tests.
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        try
        {
            var g = Go("L");
            var t = g.AddComponent<Text>();
            t.text = "x";
            var v = g.AddComponent<ValueTextLanguage>();
            v.m_EnglishTxt = "Score: {} pts";
            v.Value = "42";
            // Value is applied only after a frame has run, while SetValue below changes the text
            // at once.
            Step();
            Assert.Equal("Score: 42 pts", t.text);
            v.SetValue("7");
            Assert.Equal("Score: 7 pts", t.text);
        }
        finally { CultureInfo.CurrentUICulture = c; }
    }

    // Job 20: UIBase shows and hides its object.
    [Fact]
    public void Job20_UIBaseShowHide()
    {
        // It starts inactive, so Show has to activate it.
        var g = Go("Panel", on: false);
        var u = g.AddComponent<UIBase>();
        u.Show();
        Assert.True(g.activeSelf);
        Assert.Contains("ShowPanel", log.ToString());
        u.Hide();
        Assert.False(g.activeSelf);
    }

    // Job 21: MyPanelManager adds a package, creates panels (sync, async) and a root object, removes the package.
    [Fact]
    public void Job21_MyPanelManager()
    {
        var m = MyPanelManager.Instance;
        bool added = false;
        // The callback has already run when AddPackage returns.
        m.AddPackage("FGUI/MainPanel", () => added = true);
        Assert.True(added);
        GComponent s = null, a = null;
        m.CreatePanel("MainPanel", "WinView", c => s = c, false);
        // Without the false flag creation is async, so a stays null until the frame below.
        m.CreatePanel("MainPanel", "ExitView", c => a = c);
        Assert.Null(a);
        Step();
        foreach (var c in new[] { s, a })
        {
            // Both panels take the package name and fill GRoot's full size.
            Assert.Equal("MainPanel", c.name);
            Assert.Equal(GRoot.inst.width, c.width);
            Assert.Equal(GRoot.inst.height, c.height);
        }
        Assert.NotNull(a.GetChild("btnExit"));
        Assert.Same(GRoot.inst, m.CreateObj("MainPanel", "FaildView").parent);
        m.RemovePackage("MainPanel");
        Assert.Null(UIPackage.GetByName("MainPanel"));
    }

    // Job 22: the project's SceneManager loads scenes, at once and async.
    [Fact]
    public void Job22_SceneManagerLoads()
    {
        Engine.RegisterScene("A", () => Go("a"));
        Engine.RegisterScene("B", () => Go("b"));
        Engine.LoadScene("A");
        // The switch to B happens only on the next frame.
        SceneManager.Instance.LoadScene("B");
        Step();
        Assert.Null(GameObject.Find("a"));
        Assert.NotNull(GameObject.Find("b"));
        // The async load is not done until one more frame; then A replaces B.
        var op = SceneManager.Instance.LoadSceneAsync("A");
        Assert.False(op.isDone);
        Step();
        Assert.True(op.isDone);
        Assert.NotNull(GameObject.Find("a"));
        Assert.Null(GameObject.Find("b"));
    }

    // Job 23: Shake calls the vibrator through the Android bridge.
    [Fact]
    public void Job23_ShakeVibrates()
    {
        Shake.SetShake("obj", 200);
        Assert.Contains("Test2Unity.GetInstance(obj)", log.ToString());
        // The vibration pattern [0,200] with repeat -1 is one 200 ms buzz, since -1 turns off
        // repeating in Android's Vibrator.
        Assert.Contains("Test2Unity.SetVibrator([0,200], -1)", log.ToString());
    }

    // Job 24: the PoolManager examples spawn, despawn, log, and delete and create pools in the same frame.
    [Fact]
    public void Job24_PoolManagerExamples()
    {
        // Objects made while MakingPrefabs is set serve only as prefabs here: fx and both sounds
        // are spawned, and P is the poolPrefab.
        Engine.MakingPrefabs = true;
        var fx = Go("Spark").AddComponent<ParticleSystem>();
        fx.gameObject.AddComponent<OnSpawnedExample>();
        var beep = Go("Beep").AddComponent<AudioSource>();
        var music = Go("Music").AddComponent<AudioSource>();
        var pp = Go("P").AddComponent<SpawnPool>();
        pp.poolName = "T";
        Engine.MakingPrefabs = false;
        // Pools are built inactive, so the spawner fields below are set before the pools start;
        // every pool lists fx.
        SpawnPool Pool(string n)
        {
            var p = Go(n, on: false).AddComponent<SpawnPool>();
            p.poolName = n;
            p.prefabList.Add(fx.transform);
            return p;
        }
        var a = Pool("A");
        var sp = a.gameObject.AddComponent<ReallySimpleParticleSpawner>();
        sp.poolName = "A";
        sp.prefab = fx;
        var b = Pool("B");
        var au = b.gameObject.AddComponent<ReallySimpleAudioSpawner>();
        au.prefab = beep;
        au.musicPrefab = music;
        var c = Pool("C");
        var wt = c.gameObject.AddComponent<ParticleWaitTest>();
        wt.particlesPoolName = "C";
        wt.particleSystemPrefab = fx;
        foreach (var p in new[] { a, b, c }) p.gameObject.SetActive(true);
        // After 3.5 s, pool A has logged 4 spawns, C has logged 2, and 3 of B's children are
        // active.
        Host.Wait(3.5f);
        Assert.Equal(4, Logs("OnSpawned r", "'A'"));
        Assert.Equal(2, Logs("OnSpawned r", "'C'"));
        Assert.Equal(3, Enumerable.Range(0, b.transform.childCount).Count(i => b.transform.GetChild(i).gameObject.activeSelf));
        Clean();
        var e = Go("E", on: false);
        e.AddComponent<OnCreatedDelegateExample>().poolName = "T";
        e.AddComponent<DeleteAndCreateInSameFrame>().poolPrefab = pp;
        e.SetActive(true);
        Host.Wait(4.5f);
        Assert.Equal(3, Logs("RunMe ran for pool T"));
        // After deleting and creating in the same frame, just one SpawnPool is left and
        // PoolManager maps "T" to it.
        Assert.Same(Object.FindObjectsOfType<SpawnPool>().Single(), PoolManager.Pools["T"]);
    }

    // Job 25: PolyNav agents follow a target and patrol around an obstacle, speed by depth, and a custom map's hole.
    [Fact]
    public void Job25_PolyNavExamples()
    {
        Go("Nav").AddComponent<PolyNav2D>();
        // The 2x2 box at the origin is the obstacle for the first Run.
        Go("Block").AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        var t = Go("T", 0, 3).transform;
        var f = Go("F", 0, -3).AddComponent<FollowTarget>();
        f.target = t;
        var pw = Go("P", -3, 0).AddComponent<PatrolWaypoints>();
        pw.WPoints = new List<Vector2> { new Vector2(3, 0), new Vector2(-3, 0) };
        var pa = pw.GetComponent<PolyNavAgent>();
        var seen = new List<Vector2>();
        pa.OnDestinationReached += () => seen.Add(pa.transform.position);
        var s = Go("S", 6, 4);
        var sa = s.AddComponent<PolyNavAgent>();
        s.AddComponent<ChangeSpeedOnDepth>();
        // Run fails if the follower ever enters the square |x|, |y| < h, and it must reach the
        // target within 480 frames (8 s); h = 1 matches the box.
        void Run(float h)
        {
            for (int i = 0; i < 480; i++)
            {
                Step();
                var q = f.transform.position;
                Assert.False(Mathf.Abs(q.x) < h && Mathf.Abs(q.y) < h, q + "");
            }
            Near(f.transform.position, t.position);
        }
        Run(1);
        // The patrol agent reaches its waypoints in turn: (3,0), (-3,0), then (3,0) again.
        Assert.Equal(new[] { new Vector2(3, 0), new Vector2(-3, 0), new Vector2(3, 0) }, seen.Take(3));
        Assert.Equal(1.8f, sa.maxSpeed, 3);
        f.transform.position = new Vector3(-7, 0);
        t.position = new Vector3(7, 0);
        // With the custom map, Run(5) makes the trip from (-7,0) to (7,0) go around the square
        // |x|, |y| < 5.
        Go("Map").AddComponent<CustomMapProvider>();
        Run(5);
    }

    // Job 26: SimpleCurve draws segments + 1 points; CurvePointControl drags its point of DrawCurve's curve.
    [Fact]
    public void Job26_VectrosityExamples()
    {
        Cam();
        var sc = Go("SC").AddComponent<SimpleCurve>();
        sc.segments = 10;
        sc.curvePoints = new[] { new Vector2(-2, 0), new Vector2(-1, 2), new Vector2(2, 0), new Vector2(1, 2) };
        Step();
        // MakeCurve's loop includes both ends, so 10 segments give 11 points.
        Assert.Equal(11, GameObject.Find("Curve").GetComponent<VectorObject2D>().vectorLine.points2.Count);
        // Kept inactive so curvePoints is set before DrawCurve's Awake builds its 50-segment
        // curve; the array is the same one sc uses.
        var dg = Go("DC", on: false);
        dg.AddComponent<DrawCurve>().curvePoints = sc.curvePoints;
        dg.SetActive(true);
        var k = Go("K", -1, 2);
        k.AddComponent<CircleCollider2D>();
        // Point 1 is the first control point, (-1, 2), where K sits.
        k.AddComponent<CurvePointControl>().objectNumber = 1;
        // Index 25 of 51 is t = 0.5: 0.125·(-2,0) + 0.375·(-1,2) + 0.375·(1,2) + 0.125·(2,0) = (0,
        // 1.5); with control 1 at (0,3) it becomes (0.375, 1.875).
        var mid = DrawCurve.use.line.points2[25];
        Host.Press(-1, 2);
        Host.Move(0, 3);
        Near(DrawCurve.use.curvePoints[1], new Vector2(0, 3));
        Assert.NotEqual(mid, DrawCurve.use.line.points2[25]);
    }

    // Job 27: DragRopeWithMouse pins the rope's first segment to the mouse; RopeSlefMovementControl swings it sideways.
    [Fact]
    public void Job27_RopeExamples()
    {
        Cam();
        var r = Go("R").AddComponent<Rope>();
        r.gameObject.AddComponent<DragRopeWithMouse>();
        var r2 = Go("R2", 0, 3).AddComponent<Rope>();
        r2.gameObject.AddComponent<RopeSlefMovementControl>();
        Engine.SetMouse(Camera.main.WorldToScreenPoint(new Vector3(1, 2)), false);
        Host.Wait(1);
        // The first segment is pinned to the mouse's world point (1, 2).
        Near(r.transform.GetChild(0).position, new Vector2(1, 2));
        var p = r2.transform.GetChild(0).position;
        // R2's first segment swings sideways to x 0.8 to 1 while staying at its rope's height, y
        // 3.
        Assert.InRange(p.x, .8f, 1f);
        Assert.Equal(3, p.y);
    }
}
