using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SoldeNix;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's game in this process: a fresh start in a scene of the example, with its own save folder,
/// commands as the example takes them, and the printed lines kept.
/// </summary>
public static class Play
{
    public static readonly List<string> Lines = new List<string>();

    public static string DataPath { get; private set; }

    /// <summary>
    /// Ends any earlier game, then starts this one and runs the frames up to the first scene of play; a given
    /// data folder is kept (a restart), otherwise the game gets a new one.
    /// </summary>
    public static void Start(string scene, string firstScene = null, string dataPath = null)
    {
        Host.Output = Lines.Add;
        Host.Reset();
        // The locator's event is static: listeners of an earlier game's managers go with that game.
        typeof(ManagerLocator).GetField("ManagersInitializedEvent", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        GameState.ResetProgress();
        Lines.Clear();
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Host.PersistentDataPath = DataPath;
        ExampleGame.Start(scene);
        WaitForScene(firstScene ?? (scene == "InitializationScene" ? "Splash" : scene), 10f);
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    /// <summary>
    /// Steps frames until the condition holds; fails after that many seconds of game time.
    /// </summary>
    public static void WaitFor(Func<bool> condition, float seconds, string what)
    {
        for (float time = 0f; !condition(); time += Time.deltaTime)
        {
            Assert.True(time < seconds, "timed out waiting for " + what);
            Host.Step();
        }
    }

    /// <summary>
    /// Until the scene is loaded and no loading screen is left.
    /// </summary>
    public static void WaitForScene(string scene, float seconds)
    {
        WaitFor(() => ManagerLocator.Overlay != null && UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).isLoaded && !UnityEngine.SceneManagement.SceneManager.GetSceneByName("Loading").isLoaded && !UnityEngine.SceneManagement.SceneManager.GetSceneByName("InitializationScene").isLoaded, seconds, scene);
    }

    public static bool Printed(string text)
    {
        return Lines.Exists(line => line.Contains(text));
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
    }
}
