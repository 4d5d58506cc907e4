// Test base: a fresh engine and save folder per test, the host's scenes, and the player's inputs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Engine is static. Each test resets it and works in its own save folder, which is why parallel
/// test runs are disabled.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const float Frame = Program.FrameTime;
    /// <summary>
    /// A new GUID per test instance keeps save files apart. Dispose deletes the folder.
    /// </summary>
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "bakso-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Reset();
        Engine.DataPath = DataFolder;
        Scenes.Register();
    }

    protected static GameManager Game => SceneInstance<GameManager>.Instance;

    /// <summary>
    /// Engine failures are logged with the "Exception:" prefix. A test passes only when this list
    /// is empty.
    /// </summary>
    protected static List<string> Exceptions => Engine.Logs.Where(l => l.StartsWith("Exception:")).ToList();

    // The PC start: the main menu loads, Play is clicked, and the game scene runs until GameManager has initialized.
    protected void StartGame()
    {
        Engine.LoadScene(Scenes.First);
        Run(0.1f);
        Assert.True(Click("Play"), "no Play button in the main menu");
        // Up to 10 s of frames for the game scene to finish loading.
        Engine.RunUntil(() => Game != null && Game.IsFinishLoading, 10f, Frame);
        Assert.True(Game != null && Game.IsFinishLoading, "the game scene did not finish loading");
        Run(0.1f);
        Assert.Empty(Exceptions);
    }

    // A program restart: quit as Unity does (OnApplicationQuit saves), then a new engine on the same save folder.
    protected void Restart()
    {
        // Quit comes before Reset so OnApplicationQuit saves into this test's folder.
        Engine.Quit();
        Assert.Empty(Exceptions);
        Engine.Reset();
        // Set again after Reset, as the constructor does, so the new run loads that same save.
        Engine.DataPath = DataFolder;
        Scenes.Register();
        StartGame();
    }

    protected static void Press(KeyCode key)
    {
        Engine.Press(key);
        // One frame is stepped so Update sees the key press.
        Engine.Step(Frame);
    }

    protected static bool Click(string name)
    {
        bool clicked = Engine.Click(name);
        // A frame is stepped after the click so its handlers run before the caller checks state.
        Engine.Step(Frame);
        return clicked;
    }

    protected static void Run(float seconds) => Engine.Run(seconds, Frame);

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
    }
}
