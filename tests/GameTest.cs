using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is global state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean engine, clean saves and fresh singletons, and reads what the game printed.
public abstract class GameTest : IDisposable
{
    static readonly TextWriter stdout = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Clean();
        PlayerPrefs.File = Path.Combine(Path.GetTempPath(), "rope-tests", "prefs.txt");
        PlayerPrefs.DeleteAll();
        Console.SetOut(log);
    }

    // A clean engine and fresh singletons; the saves stay, as on a relaunch.
    protected static void Clean()
    {
        Engine.Reset();
        foreach (Type t in typeof(MyGameInfo).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            for (Type b = t.BaseType; b != null; b = b.BaseType)
            {
                if (b.IsGenericType && b.Name.StartsWith("Singleton")) b.GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)?.SetValue(null, null);
            }
        }
    }

    public void Dispose()
    {
        Console.SetOut(stdout);
        Assert.Empty(Engine.Errors);
    }

    protected static MyGameManager Game => Singleton<MyGameManager>.Instance;
    protected static MyGameInfo Info => Singleton<MyGameInfo>.Instance;

    // The game from its start: Logo, then MainGame with MainView shown.
    protected static void StartGame()
    {
        Host.Start();
        Host.Wait(1.2f);
    }

    protected static void Relaunch()
    {
        Clean();
        StartGame();
    }

    // Drags the rope's head from Origin into Home around level 1's barrier and lets go.
    protected static void DrawToHome()
    {
        Host.Press(0, -3);
        Host.Move(0, -1);
        Host.Wait(0.5f);
        Host.Move(0, 3.8f);
        Host.Wait(1);
        Host.Release();
        Host.Wait(0.1f);
    }

    // Presses away from the head and holds: the crowd goes out along the rope.
    protected static void Send(float seconds)
    {
        Host.Press(2, -4.5f);
        Host.Wait(seconds);
        Host.Release();
    }

    protected static T Window<T>() where T : class
    {
        return Host.Windows().OfType<T>().FirstOrDefault();
    }
}
