/*
 * Reads commands from standard input, one per line, echoes each after "> ", and maps the first
 * word to a Host or Engine call. The loop ends on quit, at end of input, or once the game asks to
 * quit. Missing numbers count as 0, and UI commands that find nothing print a note.
 */
using System;
using System.Globalization;
using UnityEngine;

// The game's start: Unity's part as a console program. Commands, one a line, are listed in README.md.
public static class Program
{
    public static void Main()
    {
        Host.Start();
        // One frame, so the Logo scene starts before the first command.
        Host.Wait(Host.Frame);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Runs of spaces are ignored; a blank line is skipped without echo.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            bool done = true;
            switch (w[0])
            {
                case "wait": Host.Wait(Number(w, 1)); break;
                case "press": Host.Press(Number(w, 1), Number(w, 2)); break;
                case "move": Host.Move(Number(w, 1), Number(w, 2)); break;
                case "release": Host.Release(); break;
                case "click": done = Host.Click(w[1]); break;
                case "item": done = Host.Item(w[1], (int)Number(w, 2)); break;
                case "page": done = Host.Page(w[1], (int)Number(w, 2)); break;
                // The key name must match a KeyCode member exactly, since this Enum.Parse is
                // case-sensitive.
                case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
                // Steps one frame so the pause change is processed before the next command.
                case "pause": Engine.Pause(true); Host.Wait(Host.Frame); break;
                case "resume": Engine.Pause(false); Host.Wait(Host.Frame); break;
                case "look": Console.WriteLine(Host.Look()); break;
                case "quit": return;
                default: Console.WriteLine("unknown command: " + w[0]); break;
            }
            if (!done) Console.WriteLine("nothing to " + line.Trim());
        }
    }

    static float Number(string[] w, int i)
    {
        // The invariant culture reads "0.5" the same under any system locale; an absent argument
        // gives 0, e.g. "press 1" presses at (1, 0).
        return w.Length > i ? float.Parse(w[i], CultureInfo.InvariantCulture) : 0;
    }
}
