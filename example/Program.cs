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
        Actions.WaitForMenu();
        if (args.Length == 0)
        {
            Actions.Show(Console.Out);
            return 0;
        }
        return Actions.Play(File.ReadAllLines(args[0]), Console.Out) ? 0 : 1;
    }
}
