using System;
using System.IO;
using UnityEngine;
using UnityStandIn;

/// <summary>
/// Starts the game as the player would: the title screen, then the menu. Then plays the actions of
/// FILE one a line (see Actions), or without one the main path (actions/main.txt).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("data folder: " + Application.persistentDataPath);
        Scenes.Boot();
        Actions.WaitForMenu();
        string file = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "actions", "main.txt");
        return Actions.Play(File.ReadAllLines(file), Console.Out) ? 0 : 1;
    }
}
