using System.Linq;
using FairyGUI;
using FUIFramework;
using UnityEngine;
using Xunit;
using O = UnityEngine.Object;
public class GameJobsTests : GameTest
{
    string L => log.ToString();
    static GObject UI<T>(string n) where T : UiBase => Window<T>().UiObjs[n];
    static string Tx<T>(string n) where T : UiBase => UI<T>(n).asTextField.text;
    static string HomeText => Game.currLevelObj.Find("Home/Text").GetComponent<TMPro.TextMeshPro>().text;
    static Vector3 HomePos => Game.currLevelObj.Find("Home").position;
    static bool Dead(Character m) => m.GetComponent<Rigidbody2D>().gravityScale > 0;
    static void Win() { StartGame(); DrawToHome(); Send(1); Host.Wait(3); }
    static void Level2Rope() { Game.NextLevel(); Host.Wait(0.6f); Host.Press(0, -3); Host.Move(0, 3.8f); Host.Wait(1); Host.Release(); }
    static Transform N(string n, Transform p = null, float x = 0) { var t = new GameObject(n).transform; t.SetParent(p); t.localPosition = new Vector3(x, 0); return t; }
    static Character Slide(float x, float y0, float y1)
    {
        var m = Game.originMen.Last(c => !c.isOnLine && !Dead(c));
        var p = new[] { new Vector3(x, y0), new Vector3(x, y1) };
        m.transform.position = p[0];
        m.GoHome(p, Mathf.Abs(y1 - y0), p[0]);
        return m;
    }
    // Job 1: Logo waits 0.5 s, shows the splash ad, loads MainGame.
    [Fact]
    public void Job01_Splash()
    {
        Host.Start();
        Host.Wait(0.45f);
        Assert.Equal("Logo", Engine.ActiveScene);
        Assert.Equal("", L);
        Host.Wait(0.1f);
        Assert.Equal("MainGame", Engine.ActiveScene);
        Assert.StartsWith("[ad] splash", L);
    }
    // Job 2: camera, rope width, seeded saves, men lined up, Home counter, MainView, bgm.
    [Fact]
    public void Job02_GameStart()
    {
        StartGame();
        Assert.Equal(5, Camera.main.orthographicSize, 3);
        Assert.Equal(10, Info.lineWidth, 3);
        Assert.Equal(1, Info.currLevel);
        Assert.True(Info.HaveSkin("0") && Info.HaveSkin("1"));
        Assert.Equal(10, Game.originMen.Select(m => m.transform.position.x).Distinct().Count());
        Assert.All(Game.originMen, m => Assert.NotNull(m.GetComponentInChildren<SpriteRenderer>().sprite));
        Assert.Equal("0/5", HomeText);
        Assert.Equal("1", Tx<MainView>("txtLevel"));
        Assert.Equal("0", Tx<MainView>("txtDiamond"));
        Assert.Contains("[audio] play bgm", L);
        Assert.Contains("[ad] banner", L);
    }
    // Job 3: the rope bends at the barrier, unbends when dragged back, turns green in Home, snaps onto Home.
    [Fact]
    public void Job03_DrawRope()
    {
        StartGame();
        var line = Game.line;
        Host.Press(0, -3);
        Assert.False(UI<MainView>("needHind").visible);
        Host.Move(0, -1);
        Host.Wait(0.5f);
        Host.Move(0, 3.8f);
        Host.Wait(1);
        Assert.True(line.line.points3.Count > 2);
        Assert.Same(line.texGreen, line.line.texture);
        Host.Move(1.5f, 0);
        Host.Wait(1);
        Host.Move(0, -2);
        Host.Wait(1);
        Assert.Equal(2, line.line.points3.Count);
        Assert.Same(line.lineTex, line.line.texture);
        Host.Move(0, 3.8f);
        Host.Wait(1);
        Host.Release();
        Assert.True(Vector2.Distance(line.follower.position, HomePos) < 0.01f);
    }
    // Job 4: holding sends a man every 0.1 s on the sling skin; they line up at Home; vibration when shake is on.
    [Fact]
    public void Job04_Send()
    {
        StartGame();
        Info.IsShake = true;
        DrawToHome();
        Send(0.35f);
        var sent = Game.originMen.Where(m => m.isOnLine).ToList();
        Assert.InRange(sent.Count, 3, 4);
        Assert.Same(Info.skinsSlingWomen[1], sent[0].GetComponentInChildren<SpriteRenderer>().sprite);
        Host.Wait(3);
        Assert.Equal(sent.Count + "/5", HomeText);
        Assert.All(sent, m => Assert.True(Vector2.Distance(m.transform.position, HomePos) < 1));
        Assert.Contains("SetVibrator", L);
    }
    // Job 5: win: diamonds, key, next level unlocked; a full skin bar opens SkinUnlockView; x10 pays 9x more and goes on.
    [Fact]
    public void Job05_WinFullBarTen()
    {
        Info.currSkinProgress = 90;
        Win();
        Assert.NotNull(Window<WinView>());
        Assert.Equal(20, Info.diamonds);
        Assert.Equal(1, Info.boxKey);
        Assert.True(Info.IsUnlocked(2));
        Host.Wait(1.1f);
        Assert.NotNull(Window<SkinUnlockView>());
        Assert.Equal(0, Info.currSkinProgress);
        Assert.True(Host.Click("btnGetTen"));
        Assert.Equal(200, Info.diamonds);
        Assert.Equal(2, Info.currLevel);
        Assert.Null(Window<WinView>());
    }
    // Job 5: the bar fills, three keys open LuckyBoxView, Next loads the next level.
    [Fact]
    public void Job05_WinThreeKeysNext()
    {
        Info.boxKey = 2;
        Win();
        Host.Wait(1.1f);
        Assert.Equal(30, Info.currSkinProgress);
        Assert.NotNull(Window<LuckyBoxView>());
        Host.Wait(2);
        Assert.True(Host.Click("btnNext"));
        Assert.Equal(2, Info.currLevel);
        Assert.Contains("Level2", Game.currLevelObj.name);
    }
    // Job 6: revive keeps the rescued men; men killed at the Gear fail level 2; Again restarts it.
    [Fact]
    public void Job06_Lose()
    {
        StartGame();
        DrawToHome();
        Send(0.35f);
        Host.Wait(3);
        string k = HomeText;
        Window<MainView>().ShowFail();
        Assert.True(Host.Click("btnResurgence"));
        Assert.Equal(k, HomeText);
        Assert.Equal(k[0] - '0', O.FindObjectsOfType<Character>().Count(m => Vector2.Distance(m.transform.position, HomePos) < 1));
        Assert.Equal(10, Game.originMen.Count);
        Level2Rope();
        Send(2);
        Assert.NotNull(Window<FaildView>());
        Assert.Contains(Game.originMen, Dead);
        Host.Wait(3);
        Assert.True(Host.Click("btnAgain"));
        Assert.Equal("0/8", HomeText);
        Assert.Equal(10, Game.originMen.Count(m => !m.isOnLine && !Dead(m)));
    }
    // Job 7: the Gear, the Mine's blast and the Laser beam (clipped at its wall, also after a disable) kill men.
    [Fact]
    public void Job07_Hazards()
    {
        StartGame();
        Game.NextLevel();
        Host.Wait(0.1f);
        var beamLaser = Game.currLevelObj.Find("LaserBeam").gameObject;
        beamLaser.SetActive(false);
        beamLaser.SetActive(true);
        var gear = Slide(0, 0, 2.5f);
        var mine = Slide(-1.6f, 3, 0);
        var near = Slide(-0.8f, 3, 1);
        var laser = Slide(-1.5f, -1.5f, 0.5f);
        Host.Wait(1);
        Assert.True(Dead(gear) && Dead(mine) && Dead(near) && Dead(laser));
        Assert.Contains("[audio] play Boom", L);
        var beam = O.FindObjectsOfType<EdgeCollider2D>().First(e => e.points[0].x < -2);
        Assert.Equal(-0.55f, beam.points[1].x, 2);
    }
    // Job 7: OneLaser segments fly into their wall and go; Gear, Barrier, CenterOfRota, LinearMove, LinkChain, Tags move.
    [Fact]
    public void Job07_MovingParts()
    {
        StartGame();
        Game.NextLevel();
        var bar = N("Barrier").gameObject.AddComponent<Barrier>();
        bar.gameObject.AddComponent<CircleCollider2D>();
        bar.isRotate = true;
        bar.angle = 90;
        var c = N("Center").gameObject.AddComponent<CenterOfRota>();
        c.objs = new[] { N("a"), N("b") };
        c.offset = 1;
        c.angle = c.speed = 90;
        var lm = N("Move").gameObject.AddComponent<LinearMove>();
        lm.moveSpeed = 5;
        lm.distance = 2;
        lm.tagObj = N("m", null, 3);
        var s1 = N("s1"); var s2 = N("s2");
        var lc = N("Chain").gameObject.AddComponent<LinkChain>();
        (lc.starPoint, lc.endPoint, lc.tager, lc.swingAngle, lc.speed) = (s1, N("e", s1, 1), N("t1"), 30, 1);
        var tg = N("Tags").gameObject.AddComponent<Tags>();
        (tg.starPoint, tg.endPoint, tg.tager, tg.swingAngle) = (s2, N("e", s2, 1), N("t2"), 30);
        Host.Wait(0.6f);
        Assert.NotEqual(0, Game.currLevelObj.Find("Gear").eulerAngles.z, 1);
        Assert.NotEqual(0, bar.transform.eulerAngles.z, 1);
        Assert.True(c.objs[1].position.x < -0.5f);
        Assert.True(lm.tagObj.position.x > 3.5f);
        Assert.True(lc.tager.position.y > 0.1f && tg.tager.position.y > 0.1f);
        Host.Wait(0.5f);
        var shot = O.FindObjectsOfType<OneLaser>().Single();
        float x = shot.transform.position.x;
        Host.Wait(0.4f);
        Assert.True(shot.transform.position.x < x - 0.1f);
        Host.Wait(4.5f);
        Assert.False(shot.gameObject.activeSelf);
        Assert.Equal(0.55f, shot.transform.position.x, 2);
    }
    // Job 8: a touched Diamond counts once and flies to the HUD; LittleDiamond flies num diamonds.
    [Fact]
    public void Job08_PickUps()
    {
        StartGame();
        Game.NextLevel();
        Host.Wait(0.1f);
        var d = Game.currLevelObj.Find("Diamond");
        Slide(0, -3, -1.6f);
        Slide(0, -3, -1.6f);
        Host.Wait(0.5f);
        Assert.Equal(1, Info.diamonds);
        Assert.Equal(1, Info.levelDiamonds);
        Host.Wait(1);
        Assert.True(d == null);
        Assert.True(Vector2.Distance(d.position, Game.DiamondPos + new Vector2(0, -0.3f)) < 0.01f);
        var ld = N("ld").gameObject.AddComponent<LittleDiamond>();
        ld.ShowDiamonds(Vector3.zero);
        System.Func<int> zs = () => O.FindObjectsOfType<SpriteRenderer>().Count(r => r.name.StartsWith("zs"));
        Host.Wait(0.4f);
        Assert.Equal(ld.num, zs());
        Host.Wait(1.5f);
        Assert.Equal(0, zs());
    }
    // Job 9: a sliding man touching the waiting one makes it join and slide on.
    [Fact]
    public void Job09_WaitingMan()
    {
        StartGame();
        Level2Rope();
        var w = Game.currLevelObj.Find("Waiting").GetComponent<Character>();
        Send(0.1f);
        Host.Wait(0.8f);
        Assert.False(w.isSave);
        Assert.True(w.isOnLine);
    }
    // Job 10: MainView's settings, sound, shake, restart, skip, skin shop and diamond counter.
    [Fact]
    public void Job10_Hud()
    {
        StartGame();
        Assert.True(Host.Click("btnSetting"));
        Assert.True(UI<MainView>("setting").visible);
        Assert.True(Host.Click("btnCloseSound"));
        Assert.Contains("[audio] volume 0", L);
        Assert.Equal(0, GRoot.inst.soundVolume);
        Assert.True(Host.Click("btnOpenSound"));
        Assert.Equal(1, GRoot.inst.soundVolume);
        Assert.True(Host.Click("btnOpenShake"));
        Assert.True(Info.IsShake);
        var level = Game.currLevelObj;
        Assert.True(Host.Click("btnRestart"));
        Assert.Contains("[ad] interstitial restart_game", L);
        Assert.NotSame(level, Game.currLevelObj);
        Assert.True(Host.Click("btnSkip"));
        Assert.Contains("[ad] rewarded skip_video", L);
        Assert.Equal(2, Info.currLevel);
        Info.diamonds += 100;
        Host.Wait(1.6f);
        Assert.Equal("100", Tx<MainView>("txtDiamond"));
        Assert.True(Host.Click("btnSkin"));
        Assert.NotNull(Window<SkinView>());
    }
    // Job 11: tier prices, buying a random tier-0 skin, a video skin, equipping an owned one, +250 video.
    [Fact]
    public void Job11_SkinShop()
    {
        StartGame();
        Host.Click("btnSkin");
        for (int p = 2; p >= 0; p--)
        {
            Host.Page("c1", p);
            Assert.Equal((1000 + 2000 * p).ToString(), Tx<SkinView>("txtPrice"));
        }
        Info.diamonds = 1000;
        Assert.True(Host.Click("btnUnlock"));
        Host.Wait(1.7f);
        Assert.Equal(0, Info.diamonds);
        Assert.InRange(Info.currSkin, 2, 5);
        Assert.True(Info.HaveSkin(Info.currSkin.ToString()));
        Assert.Equal(Info.currSkin + 1 + "man", Game.originMen[1].GetComponentInChildren<SpriteRenderer>().sprite.name);
        Assert.True(Host.Item("list", 11));
        Assert.Contains("[ad] rewarded shop_skin_video", L);
        Assert.True(Info.HaveSkin("11") && Info.currSkin == 11);
        Host.Item("list", 0);
        Assert.Equal(0, Info.currSkin);
        Host.Click("btnVideo");
        Assert.Equal(250, Info.diamonds);
    }
    // Job 12: the offered skin after a video, then the lucky box with three keys.
    [Fact]
    public void Job12_SkinUnlock()
    {
        StartGame();
        Info.boxKey = 3;
        Singleton<UiManager>.Instance.ShowWind("SkinUnlockView");
        Assert.True(Host.Click("butGet"));
        Assert.Contains("[ad] rewarded skin_video", L);
        Assert.True(Info.HaveSkin("2"));
        Assert.Equal(2, Info.currSkin);
        Assert.NotNull(Window<LuckyBoxView>());
    }
    // Job 13: three chests for three keys pay 40/80/120 each; out of keys, the video refills to three.
    [Fact]
    public void Job13_LuckyBox()
    {
        StartGame();
        Info.boxKey = 3;
        Singleton<UiManager>.Instance.ShowWind("LuckyBoxView");
        var list = UI<LuckyBoxView>("BoxList").asList;
        int sum = 0;
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Host.Item("BoxList", i));
            int v = int.Parse(list.GetChildAt(i).asCom.GetChild("txt").asTextField.text);
            Assert.Contains(v, new[] { 40, 80, 120 });
            sum += v;
        }
        Assert.Equal(sum, Info.diamonds);
        Assert.Equal(0, Info.boxKey);
        Assert.True(UI<LuckyBoxView>("addKey").visible);
        Assert.True(Host.Click("btnAddKey"));
        Assert.Equal(3, Info.boxKey);
        Assert.False(UI<LuckyBoxView>("addKey").visible);
    }
    // Job 14: Escape shows an interstitial and ExitView; No closes it, Exit quits.
    [Fact]
    public void Job14_Exit()
    {
        StartGame();
        Host.Key(KeyCode.Escape);
        Assert.Contains("[ad] interstitial exit_game", L);
        Assert.True(Host.Click("btnNO"));
        Assert.Null(Window<ExitView>());
        Host.Key(KeyCode.Escape);
        Assert.True(Host.Click("btnExit"));
        Assert.True(Engine.QuitRequested);
    }
    // Job 15: coming back from the background shows one interstitial.
    [Fact]
    public void Job15_Pause()
    {
        StartGame();
        Engine.Pause(true);
        Assert.DoesNotContain("game_awaken", L);
        Engine.Pause(false);
        Assert.Single(L.Split('\n'), l => l.Contains("[ad] interstitial game_awaken"));
    }
    // Job 16: a level past MaxLevel plays a random level, the same on restart and relaunch.
    [Fact]
    public void Job16_PastLastLevel()
    {
        Info.currLevel = 3;
        StartGame();
        string n = Game.currLevelObj.name;
        Assert.Matches("Level[12]", n);
        Assert.Equal(n.Contains("Level1") ? "0/5" : "0/8", HomeText);
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Host.Click("btnRestart"));
            Assert.Equal(n, Game.currLevelObj.name);
        }
        Relaunch();
        Assert.Equal(n, Game.currLevelObj.name);
        Assert.Equal(3, Info.currLevel);
    }
    // Job 17: level, diamonds, keys, skins and shake survive a relaunch.
    [Fact]
    public void Job17_SavedProgress()
    {
        Win();
        Host.Click("btnGetTen");
        Info.IsShake = true;
        Info.UnlockSkin("7");
        Relaunch();
        Assert.Equal(2, Info.currLevel);
        Assert.Contains("Level2", Game.currLevelObj.name);
        Assert.Equal(200, Info.diamonds);
        Assert.Equal(1, Info.boxKey);
        Assert.True(Info.HaveSkin("7") && Info.IsShake);
    }
}
