using System;
using System.IO;
using UnityEngine;
using UnityStandIn;

/// <summary>
/// Starts the game as the player would: the title screen, then the menu. With a file, plays its
/// actions one a line afterwards (see Actions).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("data folder: " + Application.persistentDataPath);
        Scenes.Boot();
        string[] lines = args.Length == 0 ? null : File.ReadAllLines(args[0]);
        // A first line "online EVENTFILE" takes effect before the menu reads the event.
        if (lines != null && lines.Length > 0 && lines[0].StartsWith("online "))
        {
            Actions.Do(lines[0], Console.Out);
            lines[0] = "";
        }
        Actions.WaitForMenu();
        if (lines == null)
        {
            Actions.Show(Console.Out);
            return 0;
        }
        return Actions.Play(lines, Console.Out) ? 0 : 1;
    }
}
