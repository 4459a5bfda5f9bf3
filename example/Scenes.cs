/*
 * Builds in code what scene files and prefabs would hold: a Logo scene, a MainGame scene with
 * camera, navigation, drawing, an object pool and the game script, and one prefab per level.
 * Objects made while Engine.MakingPrefabs is set are the prefab templates, so every template is
 * built inside such a window. Names, tags, layers and child paths follow what other code looks up,
 * such as Home with its Text child, which Host also reads. The level count is passed to MyGameInfo
 * as MaxLevel.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using PolyNav;
using TMPro;
using UnityEngine;

// Does the Unity editor's part: the two scenes of the game and the prefabs it loads, laid out as the scripts look them up.
public static class Scenes
{
    /// <summary>
    /// Levels are registered as Prefabs/Levels/Level1 up to Level2.
    /// </summary>
    public const int Levels = 2;

    public static void Register()
    {
        // Scenes are registered as builder delegates, not built here.
        Engine.RegisterScene("Logo", () => Make("Logo").AddComponent<Logo>());
        Engine.RegisterScene("MainGame", BuildMainGame);
        // The level objects are made inside this window, so they and all their children count as
        // templates.
        Engine.MakingPrefabs = true;
        Engine.RegisterPrefab("Prefabs/zs", Sprite("zs", null, 0, 0));
        for (int i = 1; i <= Levels; i++)
        {
            Engine.RegisterPrefab("Prefabs/Levels/Level" + i, BuildLevel(i));
        }
        Engine.MakingPrefabs = false;
        // Keeps MaxLevel equal to the number of built levels.
        Singleton<MyGameInfo>.Instance.MaxLevel = Levels;
    }

    static void BuildMainGame()
    {
        GameObject cam = Make("Main Camera", null, 0, 0);
        // This tag makes the camera Camera.main, which Host uses to convert mouse positions.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        // The mask has only the Collider layer bit set, e.g. layer 8 gives 256; the walls
        // BuildLevel and Laser put on that layer are the ones it treats as obstacles.
        Make("PolyNav").AddComponent<PolyNav2D>().obstacleMask = 1 << LayerMask.NameToLayer("Collider");
        PolyNavDrawing drawing = Make("Drawing").AddComponent<PolyNavDrawing>();
        drawing.lineTex = Texture("lineTex");
        drawing.texGreen = Texture("texGreen");
        drawing.texGray = Texture("texGray");
        Make("Level");

        // The pool's men, laser image and effects are made as templates, like the level prefabs.
        Engine.MakingPrefabs = true;
        var prefabs = new List<Transform> { Man("Men", null, 0, 0).transform, LaserImg() };
        foreach (string effect in new[] { "effect_x", "effect_boom", "effect_jiguangjianshe", "effect_shanxx", "effect_shengli" })
        {
            GameObject e = Make(effect);
            // Each effect gets a half-second particle system.
            e.AddComponent<ParticleSystem>().duration = 0.5f;
            prefabs.Add(e.transform);
        }
        Engine.MakingPrefabs = false;
        GameObject pool = Make("Pool");
        // Unity delays Awake of components added to an inactive object until it is activated, so
        // the pool starts up with poolName and prefabList already set.
        pool.SetActive(false);
        SpawnPool spawnPool = pool.AddComponent<SpawnPool>();
        spawnPool.poolName = "obj";
        spawnPool.prefabList = prefabs;
        pool.SetActive(true);

        MainGame main = Make("MainGame").AddComponent<MainGame>();
        main.click = new AudioClip { name = "click" };
    }

    static Transform LaserImg()
    {
        GameObject laser = Make("laserImg");
        laser.AddComponent<OneLaser>();
        return laser.transform;
    }

    static GameObject BuildLevel(int n)
    {
        GameObject level = Make("Level" + n);
        // Origin sits at y -3.8 and Home at y 3.8, so the straight way between them runs 7.6 units
        // up the level's vertical axis.
        GameObject origin = Make("Origin", level, 0, -3.8f);
        Origin o = origin.AddComponent<Origin>();
        o.offset = 0.15f;
        o.tex1 = new Sprite { name = "head1" };
        o.tex2 = new Sprite { name = "head2" };
        o.tex3 = new Sprite { name = "head3" };
        // The head is 0.8 above Origin, level with handPoint, and kinematic so physics does not
        // move it.
        GameObject head = Sprite("Head", origin, 0, 0.8f);
        head.tag = "Head";
        head.layer = LayerMask.NameToLayer("Head");
        head.AddComponent<Rigidbody2D>().isKinematic = true;
        head.AddComponent<CircleCollider2D>().radius = 0.3f;
        o.head = head.transform;
        o.handPoint = Make("handPoint", origin, 0, 0.8f).transform;

        GameObject home = Make("Home", level, 0, 3.8f);
        GameObject trigger = Make("Trigger", home, 0, 0);
        Home h = trigger.AddComponent<Home>();
        h.offset = 0.15f;
        h.hint = Sprite("Hint", trigger, 0, 0.6f).transform;
        // A 1.6 by 0.8 trigger box centred on Home, with the hint 0.6 above it.
        BoxCollider2D box = trigger.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1.6f, 0.8f);
        box.isTrigger = true;
        Make("Text", home, 0, 0.7f).AddComponent<TextMeshPro>();

        // Level 1 holds only a wall between Origin and Home plus the hint objects, and returns
        // before the level 2 content.
        if (n == 1)
        {
            GameObject wall = Make("Barrier", level, 0, 0);
            wall.tag = "CantDraw";
            wall.layer = LayerMask.NameToLayer("Collider");
            // A 2 by 0.8 rectangle centred on the level, lying across the straight way from Origin
            // to Home.
            wall.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -0.4f), new Vector2(1, -0.4f), new Vector2(1, 0.4f), new Vector2(-1, 0.4f) };
            wall.AddComponent<Barrier>().form = Form.polygon;
            NewHint hint = Make("NewHint", level, 0, 0).AddComponent<NewHint>();
            hint.head = head.transform;
            hint.end = home.transform;
            hint.hand = Sprite("hand", level, 0, 0).transform;
            // quan sits at Home's height, 3.8.
            hint.quan = Sprite("quan", level, 0, 3.8f).transform;
            hint.lineTex = Texture("hintTex");
            return level;
        }
        // Level 2: on the straight way from Origin to Home a diamond, a waiting man and a gear; beside it a mine
        // and a laser of each type shooting at walls.
        GameObject diamond = Make("Diamond", level, 0, -2f);
        diamond.AddComponent<Diamond>();
        CircleCollider2D gem = diamond.AddComponent<CircleCollider2D>();
        gem.radius = 0.2f;
        gem.isTrigger = true;
        GameObject waiting = Man("Waiting", level, 0, -0.8f);
        waiting.GetComponent<Character>().isSave = true;
        GameObject catcher = Make("Trigger", waiting, 0, 0);
        // The waiting man's 0.6 square trigger child is larger than his own 0.2 by 0.4 box.
        BoxCollider2D catchBox = catcher.AddComponent<BoxCollider2D>();
        catchBox.size = new Vector2(0.6f, 0.6f);
        catchBox.isTrigger = true;
        catcher.AddComponent<CharacterTrigger>();
        Make("Gear", level, 0, 1.2f).AddComponent<Gear>();
        Make("Mine", level, -1.6f, 1.2f).AddComponent<Mine>();
        Laser(level, "LaserBeam", -2.6f, -0.2f, LaserType.continuous);
        Laser(level, "LaserShots", 2.6f, 2.4f, LaserType.subsection);
        return level;
    }

    static void Laser(GameObject level, string name, float x, float y, LaserType type)
    {
        // dir points each laser toward the middle, and its wall stands 2.2 units that way; e.g. x
        // -2.6 puts the wall at -0.4, and x 2.6 at 0.4.
        float dir = x < 0 ? 1 : -1;
        GameObject wall = Make(name + "Wall", level, x + dir * 2.2f, y);
        wall.layer = LayerMask.NameToLayer("Collider");
        wall.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.8f);
        Laser laser = Make(name, level, x, y).AddComponent<Laser>();
        laser.type = type;
        // The firing point is 0.2 units out from the laser on the side facing its wall.
        laser.point = Make("point", laser.gameObject, dir * 0.2f, 0).transform;
        laser.laserLong = 0.5f;
        laser.laserInterval = 1f;
        laser.laserSpeed = 2f;
    }

    static GameObject Man(string name, GameObject parent, float x, float y)
    {
        GameObject man = Make(name, parent, x, y);
        man.tag = "Men";
        man.layer = LayerMask.NameToLayer("Men");
        man.AddComponent<Character>().speed = 3;
        // The Rigidbody2D keeps its default gravity scale; Host.Look reads it to tell falling men
        // apart.
        man.AddComponent<Rigidbody2D>();
        man.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.4f);
        Sprite("Sprite", man, 0, 0);
        return man;
    }

    static GameObject Sprite(string name, GameObject parent, float x, float y)
    {
        GameObject go = Make(name, parent, x, y);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static Texture2D Texture(string name) { return new Texture2D(1, 1) { name = name }; }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        // The position is local to the parent, or in world space without one; z is always 0.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }
}
