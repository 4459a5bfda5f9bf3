/*
 * Runs the game headlessly. Each input sets state on Engine or on a FairyGUI object and then
 * advances the game by one fixed frame, so the next command sees its effect. Mouse positions come
 * in world units and are turned into screen points through the main camera. The last position is
 * kept, so Release lets go where the pointer is. UI helpers search the shown windows from the
 * topmost down, mark the touch as on the UI for the frame they step, and return false without
 * stepping when there is nothing to act on. Look gathers a text snapshot of windows, game info,
 * rope points and men.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FairyGUI;
using UnityEngine;

// Unity's part at run time: runs the frames and feeds the player's input (mouse in world units, UI clicks, keys).
public static class Host
{
    /// <summary>
    /// Fixed step of one sixtieth of a second; Wait and every input advance the engine in steps of
    /// this size.
    /// </summary>
    public const float Frame = 1f / 60;
    /// <summary>
    /// Last pointer position in world units, kept so Release lifts the button where Press or Move
    /// left it.
    /// </summary>
    static Vector3 mouse;

    // Registers the scenes and starts the game at the Logo scene, as the phone does.
    public static void Start()
    {
        Scenes.Register();
        Engine.LoadScene("Logo");
    }

    public static void Wait(float seconds)
    {
        // The duration is rounded to whole frames with at least one, e.g. 0.25 s gives 15 steps
        // and 0.001 s gives 1; the loop stops early once the game asks to quit.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Frame)) && !Engine.QuitRequested; i++) Engine.Step(Frame);
    }

    public static void Press(float x, float y) { Mouse(x, y, true); }
    /// <summary>
    /// Passes on the left-button state that Input reports instead of changing it.
    /// </summary>
    public static void Move(float x, float y) { Mouse(x, y, Input.GetMouseButton(0)); }
    public static void Release() { Mouse(mouse.x, mouse.y, false); }

    static void Mouse(float x, float y, bool held)
    {
        mouse = new Vector3(x, y);
        // Engine takes screen coordinates, so the world point goes through Camera.main, which
        // exists in the MainGame scene that Scenes builds.
        Engine.SetMouse(Camera.main.WorldToScreenPoint(mouse), held);
        Engine.Step(Frame);
    }

    public static void Key(KeyCode key)
    {
        Engine.PressKey(key);
        Engine.Step(Frame);
    }

    // The shown windows, topmost first.
    public static IEnumerable<Window> Windows()
    {
        GRoot root = GRoot.inst;
        // GRoot lists its children in drawing order with the last on top, so reversing puts the
        // topmost window first; children that are not windows are dropped by OfType.
        return Enumerable.Range(0, root.numChildren).Select(i => root.GetChildAt(i)).OfType<Window>().Reverse();
    }

    static T Find<T>(Func<GComponent, T> find) where T : class
    {
        // A name present in two windows resolves to the upper one; null when no window has it.
        return Windows().Select(w => find(w.contentPane)).FirstOrDefault(x => x != null);
    }

    // Clicks a button of the topmost window that has it; nothing when it is hidden or not touchable.
    public static bool Click(string name)
    {
        GButton button = Find(c => c.FindDescendant(name) as GButton);
        if (button == null || !button.finalVisible || !button.finalTouchable) return false;
        // Calls the click listeners directly instead of simulating a touch, so position and
        // overlapping objects play no part.
        UI(() => button.onClick.Call());
        return true;
    }

    public static bool Item(string list, int index)
    {
        GList l = Find(c => c.FindDescendant(list) as GList);
        // The index is a child position starting at 0; a missing, hidden or out-of-range target
        // returns false without stepping.
        if (l == null || index < 0 || index >= l.numChildren || !l.finalVisible) return false;
        // The listeners receive the child object itself, as for a tap on that item.
        UI(() => l.onClickItem.Call(l.GetChildAt(index)));
        return true;
    }

    public static bool Page(string controller, int page)
    {
        // Only controllers of each window's content pane are searched, top window first.
        Controller c = Find(w => w.GetController(controller));
        if (c == null) return false;
        // The page number is not checked against the controller's page count here.
        UI(() => c.selectedIndex = page);
        return true;
    }

    static void UI(Action action)
    {
        // Stays set through the action and the frame after it, so code checking Stage.isTouchOnUI
        // in that frame sees a UI touch; it is cleared afterwards.
        Stage.isTouchOnUI = true;
        action();
        Engine.Step(Frame);
        Stage.isTouchOnUI = false;
    }

    // What a player sees: the windows with their texts, the level, the rope and the men.
    public static string Look()
    {
        var lines = new List<string>();
        foreach (Window w in Windows())
        {
            // Only visible text fields are listed, found depth-first in child order through
            // visible components, each shown as name=text.
            var texts = Texts(w.contentPane).Select(t => t.name + "=" + t.text);
            lines.Add("window " + w.GetType().Name + ": " + string.Join(" ", texts));
        }
        MyGameManager game = Singleton<MyGameManager>.Instance;
        lines.Add("level " + Singleton<MyGameInfo>.Instance.currLevel + ", diamonds " + Singleton<MyGameInfo>.Instance.diamonds + ", keys " + Singleton<MyGameInfo>.Instance.boxKey);
        if (game.line != null && game.line.line != null)
        {
            // Points are cast to Vector2, so only x and y are printed.
            lines.Add("rope " + game.line.line.texture?.name + ": " + string.Join(" ", game.line.line.points3.Select(p => ((Vector2)p).ToString())));
        }
        if (game.currLevelObj != null)
        {
            Transform home = game.currLevelObj.Find("Home");
            int waiting = 0, sliding = 0, atHome = 0, dead = 0;
            // Each Character counts under the first test it matches: on the rope, gravity on,
            // within 1.5 units of Home, else waiting; e.g. a man 1 unit from Home with gravity 0
            // counts as home.
            foreach (Character man in UnityEngine.Object.FindObjectsOfType<Character>())
            {
                if (man.isOnLine) sliding++;
                else if (man.GetComponent<Rigidbody2D>().gravityScale > 0) dead++;
                else if (Vector2.Distance(man.transform.position, home.position) < 1.5f) atHome++;
                else waiting++;
            }
            // Needs Home with a Text child holding a TextMeshPro, as Scenes builds it.
            lines.Add($"men waiting {waiting}, sliding {sliding}, home {atHome}, dead {dead}; Home shows {home.Find("Text").GetComponent<TMPro.TextMeshPro>().text}");
        }
        return string.Join(Environment.NewLine, lines);
    }

    static IEnumerable<GTextField> Texts(GComponent com)
    {
        for (int i = 0; i < com.numChildren; i++)
        {
            GObject child = com.GetChildAt(i);
            // A hidden component hides all its texts, since its children are not visited.
            if (child is GTextField t && t.finalVisible) yield return t;
            else if (child is GComponent c && c.finalVisible) foreach (GTextField x in Texts(c)) yield return x;
        }
    }
}
