using System;
using System.Globalization;
using System.Linq;
using FairyGUI;
using FUIFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesTests : GameTest
{
    static UiBase Show(string name) => UiManager.Instance.ShowWind(name);
    static GObject Ui(UiBase w, string name) => w.contentPane.FindDescendant(name);
    static string HomeText => Game.currLevelObj.Find("Home/Text").GetComponent<TMPro.TextMeshPro>().text;
    static void Near(Vector2 want, Vector2 got, float d = 0.02f) => Assert.True(Vector2.Distance(want, got) < d, want + " != " + got);
    static void Scene(Action build)
    {
        Engine.RegisterScene("Test", build);
        Engine.LoadScene("Test");
        Engine.Step(Host.Frame);
    }

    // MyGameInfo: boxKey is clamped to 0..3; IsUnlocked is false past MaxLevel even with a lock key.
    [Fact]
    public void Rule_BoxKeyClampAndIsUnlockedPastMaxLevel()
    {
        Info.OnInit();
        Info.boxKey = 5;
        Assert.Equal(3, Info.boxKey);
        Info.boxKey = -1;
        Assert.Equal(0, Info.boxKey);
        PlayerPrefs.SetInt("lock201", 1);
        Assert.True(Info.IsUnlocked(1));
        Assert.False(Info.IsUnlocked(201));
    }

    // Character.GetPointIsInLine: true only with the foot strictly between p1 and p2 and within range.
    [Fact]
    public void Rule_GetPointIsInLine()
    {
        Func<float, float, bool> on = (x, y) => Character.GetPointIsInLine(new Vector3(x, y), Vector3.zero, new Vector3(4, 0), 0.5f);
        Assert.True(on(1, 0.3f));
        Assert.False(on(-0.1f, 0));
        Assert.False(on(4.1f, 0));
        Assert.False(on(2, 0.6f));
    }

    // Character.GetPath through GoHome: a start on a middle segment walks the cut path; off the rope logs and stays off.
    [Fact]
    public void Rule_GetPathCutsAtStartOrLogs()
    {
        StartGame();
        Vector3[] path = { new Vector3(-2, -2), new Vector3(-2, -1), new Vector3(0, -1), new Vector3(0, 1) };
        Character man = Game.originMen[0], off = Game.originMen[1];
        man.transform.position = new Vector3(-1, -1);
        man.GoHome(path, 5, man.transform.position);
        Host.Wait(0.2f);
        Near(new Vector2(-0.4f, -1), man.transform.position, 0.1f);
        off.GoHome(path, 5, new Vector3(2, 2));
        Assert.Contains("未找到路径点", log.ToString());
        Assert.False(off.isOnLine || off.GetComponent<BoxCollider2D>().enabled);
    }

    // Barrier.GetPoint: a circle gives the tangent point nearer the hit; a polygon its nearest (scaled, turned) vertex plus normal*0.05.
    [Fact]
    public void Rule_BarrierGetPointCircleAndPolygon()
    {
        Barrier c = null, p = null;
        Scene(() =>
        {
            var go = new GameObject("Circle");
            go.AddComponent<CircleCollider2D>().radius = 0.95f;
            (c = go.AddComponent<Barrier>()).form = Form.circle;
            go = new GameObject("Polygon");
            go.transform.position = new Vector3(3, 0);
            go.transform.localScale = new Vector3(2, 1, 1);
            go.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
            (p = go.AddComponent<Barrier>()).form = Form.polygon;
        });
        float s = Mathf.Sqrt(3) / 2;
        Near(new Vector2(0.5f, s), c.GetPoint(new Vector2(0, 1), new Vector2(2, 0), Vector2.zero));
        Near(new Vector2(0.5f, -s), c.GetPoint(new Vector2(0, -1), new Vector2(2, 0), Vector2.zero));
        Near(new Vector2(5, 1.05f), p.GetPoint(new Vector2(4.8f, 1.3f), Vector2.zero, Vector2.up));
        p.transform.rotation = Quaternion.Euler(0, 0, 90);
        Near(new Vector2(2, 2.05f), p.GetPoint(new Vector2(2.2f, 2.3f), Vector2.zero, Vector2.up));
    }

    // LuckyBoxView: a chest costs a key and pays tier*40; open chests ignore taps; out of keys a tap opens and the
    // video gives two more; all nine open shows close and double; double pays the winnings again.
    [Fact]
    public void Rule_LuckyBoxKeysAndChests()
    {
        StartGame();
        Info.boxKey = 3;
        UiBase w = Show("LuckyBoxView");
        Func<int, GComponent> box = i => Ui(w, "BoxList").asCom.GetChildAt(i).asCom;
        Host.Item("BoxList", 0);
        int paid = int.Parse(box(0).GetChild("txt").asTextField.text);
        Assert.Contains(paid, new[] { 40, 80, 120 });
        Assert.Equal((2, paid), (Info.boxKey, Info.diamonds));
        Host.Item("BoxList", 0);
        Assert.Equal((2, paid), (Info.boxKey, Info.diamonds));
        for (int i = 1; i < 4; i++) Host.Item("BoxList", i);
        Assert.False(box(3).GetChild("btnBox").visible);
        Assert.Equal(2, Info.boxKey);
        for (int i = 4; i < 9; i++) Host.Item("BoxList", i);
        Assert.True(Ui(w, "btnClose").visible && Ui(w, "btnDouble").visible);
        int won = Info.diamonds;
        Assert.True(Host.Click("btnDouble"));
        Assert.Equal(2 * won, Info.diamonds);
    }

    // SkinView: each tier page sets its price and greys btnUnlock by the diamonds; too few buys nothing and pulses
    // btnVideo; the buy reaches a tier's last skin and hides the Unlock group once all are owned; nothing left, no price.
    [Fact]
    public void Rule_SkinViewTiersAndTooFewDiamonds()
    {
        StartGame();
        UiBase w = Show("SkinView");
        GObject unlock = Ui(w, "btnUnlock"), video = Ui(w, "btnVideo");
        Func<(string, bool)> tier = () => (Ui(w, "txtPrice").asTextField.text, unlock.grayed);
        Assert.Equal(("1000", true), tier());
        Info.diamonds = 3000;
        Host.Page("c1", 1);
        Assert.Equal(("3000", false), tier());
        Host.Page("c1", 2);
        Assert.Equal(("5000", true), tier());
        Assert.True(Host.Click("btnUnlock"));
        Host.Wait(0.2f);
        Assert.True(video.scale.x > 1);
        Host.Wait(0.4f);
        Assert.Equal(1, video.scale.x);
        Assert.Equal(3000, Info.diamonds);
        Assert.DoesNotContain(Enumerable.Range(12, 6), i => Info.HaveSkin(i.ToString()));
        for (int i = 2; i < 5; i++) Info.UnlockSkin(i.ToString());
        Host.Page("c1", 0);
        Assert.True(Host.Click("btnUnlock"));
        Assert.Equal((true, 2000), (Info.HaveSkin("5"), Info.diamonds));
        Assert.False(Ui(w, "Unlock").visible);
        for (int i = 6; i < 11; i++) Info.UnlockSkin(i.ToString());
        Info.diamonds = 3000;
        Host.Page("c1", 1);
        Assert.True(Host.Item("list", 11) && Host.Click("btnUnlock"));
        Assert.Equal(3000, Info.diamonds);
    }

    // WinView: the first unowned skin sets the bar step (1-5: 30, 6-11: 15, 12-17: 8), clamped at 100; all owned hides n3.
    [Fact]
    public void Rule_WinViewSkinBarSteps()
    {
        StartGame();
        Game.RescueSuccessful();
        Action<int, int> win = (owned, progress) =>
        {
            for (int i = 2; i < owned; i++) Info.UnlockSkin(i.ToString());
            Window<WinView>().HideImmediately();
            Show("WinView");
            Assert.Equal(progress, Info.currSkinProgress);
        };
        win(7, 45);
        win(12, 53);
        Info.currSkinProgress = 95;
        win(12, 100);
        win(18, 100);
        Assert.False(Ui(Window<WinView>(), "n3").visible);
    }

    // MyGameManager: the win fires once, when the rescued count reaches homeNumber.
    [Fact]
    public void Rule_WinOnceAtHomeNumber()
    {
        StartGame();
        int wins = 0;
        string at = null;
        Game.win += () => { wins++; at = HomeText; };
        DrawToHome();
        Send(3);
        Host.Wait(3);
        Game.RescueSuccessful();
        Assert.Equal((1, "5/5"), (wins, at));
    }

    // MyGameManager: fail fires once fewer than homeNumber can arrive, once a level; revive keeps the rescued men and counts them.
    [Fact]
    public void Rule_LoseCountingWithRevive()
    {
        StartGame();
        int fails = 0;
        Game.fail += () => fails++;
        Action<int, int> kill = (from, n) => { foreach (Character m in Game.originMen.Skip(from).Take(n).ToList()) m.Dead(); };
        DrawToHome();
        Send(0.25f);
        Host.Wait(3);
        string home = HomeText;
        int r = int.Parse(home.Split('/')[0]);
        Assert.InRange(r, 1, 4);
        kill(r, 5);
        Assert.Equal(0, fails);
        kill(r + 5, 2);
        Assert.Equal(1, fails);
        Assert.True(Host.Click("btnResurgence"));
        Assert.Equal(home, HomeText);
        kill(0, 5 + r);
        Assert.Equal(1, fails);
        kill(5 + r, 1);
        Assert.Equal(2, fails);
    }

    // ValueTextLanguage: a template without both braces, or an empty translation, leaves the label as it was.
    [Fact]
    public void Rule_ValueTextTemplateNeedsBraces()
    {
        CultureInfo ui = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        try
        {
            Text a = null, b = null;
            Scene(() => { a = Label("Score {"); b = Label(null); });
            Assert.Equal(("old", "old"), (a.text, b.text));
        }
        finally { CultureInfo.CurrentUICulture = ui; }
    }

    static Text Label(string english)
    {
        var go = new GameObject("Label");
        Text t = go.AddComponent<Text>();
        t.text = "old";
        go.AddComponent<ValueTextLanguage>().m_EnglishTxt = english;
        return t;
    }

    // MyPanelManager: null or empty names do nothing.
    [Fact]
    public void Rule_PanelManagerEmptyNames()
    {
        int calls = 0;
        MyPanelManager pm = MyPanelManager.Instance;
        pm.AddPackage(null, () => calls++);
        pm.AddPackage("", () => calls++);
        pm.CreatePanel("FGUI/MainPanel", "", c => calls++, false);
        Assert.Null(pm.CreateObj(null, "MainView"));
        Assert.Equal(0, calls);
        Assert.DoesNotContain("加载失败", log.ToString());
    }
}
