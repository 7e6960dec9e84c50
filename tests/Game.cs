using System;
using System.IO;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the player afresh with its own empty data folder.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Host.Reset();
    }

    /// <summary>Boots to the title screen and runs until the menu is up.</summary>
    protected void BootToMenu()
    {
        Scenes.Boot();
        Actions.WaitForMenu();
    }

    /// <summary>An actions file of example/actions, copied beside the example.</summary>
    protected static string[] ActionsFile(string name) => File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "actions", name));

    protected string Run(params string[] actions)
    {
        var output = new StringWriter();
        Assert.True(Actions.Play(actions, output), output.ToString());
        return output.ToString();
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
