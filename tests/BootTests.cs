/*
 * Checks boot: starting from the initialization scene ends on the splash with the managers made
 * and progress cleared, and a direct room start reloads through initialization and takes the debug
 * day and part.
 */
using SoldeNix;
using UnityEngine;
using Xunit;

/// <summary>
/// Boot and direct start.
/// </summary>
public class BootTests
{
    [Fact]
    public void BootSpawnsTheManagersAndEndsOnTheSplashWithNoProgress()
    {
        // Progress is set to day 2 before boot, so the final zero shows that boot cleared it.
        GameState.SetDayAndPart(2, 3, false);
        Play.Start("InitializationScene");

        Assert.Equal("Splash", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(8, ManagerLocator.Instance.transform.childCount);
        Assert.Equal("SceneManager", ManagerLocator.SceneManager.name);
        Assert.True(Play.Lines.IndexOf("[scene] unloaded InitializationScene") < Play.Lines.IndexOf("[scene] loaded Splash"));
        Assert.Equal(0, GameState.Day);
    }

    [Fact]
    public void ADirectStartReloadsThroughInitializationAndTakesTheDebugDay()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");

        Assert.Equal(new[] { "[scene] loaded PrepRoom", "[scene] unloaded PrepRoom", "[scene] loaded InitializationScene" }, Play.Lines.GetRange(0, 3).ToArray());
        Assert.Equal(1, GameState.Day);
        Assert.Equal(1, GameState.Part);
        Assert.True(GameState.IsDebug);
    }
}
