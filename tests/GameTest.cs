using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine world and data folder for each test; the game is started as the host starts it.
/// The engine prints exceptions instead of throwing them, so a test fails on any "Error:" line.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly StringWriter _log = new StringWriter();
    private readonly TextWriter _out = Console.Out;

    protected string Log => _log.ToString();

    protected GameTest()
    {
        Console.SetOut(_log);
        Engine.Reset();
        Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        UnityEngine.Random.InitState(7);
        ItemManager.selectedTurrets = new SelectedTurrets();
        TurretManager.profiles.Clear();
        ChestAssistant.profiles.Clear();
    }

    /// <summary>
    /// Loads "Splash" and runs a second: the level scene is up, the level not yet started.
    /// </summary>
    protected void StartGame(bool guides = false)
    {
        Program.Start();
        GuideManager.inst.skipGuide = !guides;
    }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines)
            Program.Run(line);
    }

    protected static void Wait(float seconds) => Program.Wait(seconds);

    public void Dispose()
    {
        Console.SetOut(_out);
        Assert.DoesNotContain("Error:", Log);
    }
}
