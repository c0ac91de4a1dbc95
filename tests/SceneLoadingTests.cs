/*
 * Exercises SoldeNix.SceneManager after a fresh start on Splash: additive loads with their
 * callbacks and SceneLoadedEvent, activation and unloading, the scene cache and its eviction, and
 * full loads through the Loading scene. Loaded asks the engine's own scene manager, aliased as
 * EngineScenes since SoldeNix has a SceneManager too, so results do not rest on the wrapper's
 * bookkeeping. The short waits step frames so that asynchronous loads and unloads finish.
 */
using System.Collections.Generic;
using SoldeNix;
using UnityEngine;
using Xunit;
using EngineScenes = UnityEngine.SceneManagement.SceneManager;

/// <summary>
/// Scene loading through SoldeNix.SceneManager, and the loading screen.
/// </summary>
public class SceneLoadingTests
{
    private static bool Loaded(string scene)
    {
        return EngineScenes.GetSceneByName(scene).isLoaded;
    }

    [Fact]
    public void AnAdditiveLoadInitialisesTheSceneBeforeItsCallbackAndEvent()
    {
        Play.Start("InitializationScene");
        List<string> order = new List<string>();
        ManagerLocator.SceneManager.SceneLoadedEvent += data => order.Add("event " + data.SceneName);

        // The callback runs before the event and sees a load progress of 1, so the scene is fully
        // loaded when callers hear of it.
        Assert.True(ManagerLocator.SceneManager.LoadSceneAdditiveAsync("Embalming_1", null, data => order.Add("callback " + data.SceneName + " " + data.LoadProgress)));
        Play.WaitFor(() => order.Count == 2, 1f, "the load");

        Assert.Equal(new[] { "callback Embalming_1 1", "event Embalming_1" }, order);
        // An additive load leaves Splash active until SetSceneActive is called.
        Assert.Equal("Splash", EngineScenes.GetActiveScene().name);
        Assert.True(ManagerLocator.SceneManager.SetSceneActive("Embalming_1"));
        Assert.Equal("Embalming_1", EngineScenes.GetActiveScene().name);
        ManagerLocator.SceneManager.UnloadScene("Embalming_1");
        Play.Run("wait 0.1");
        Assert.False(Loaded("Embalming_1"));

        // Loading again after the unload is accepted, here without a callback.
        Assert.True(ManagerLocator.SceneManager.LoadSceneAdditiveAsync("Embalming_1", null));
        Play.Run("wait 0.1");
        Assert.True(Loaded("Embalming_1"));
    }

    [Fact]
    public void TheCacheRefusesDuplicatesAnswersCachedScenesAtOnceAndEvictsTheOldest()
    {
        Play.Start("InitializationScene");
        SoldeNix.SceneManager scenes = ManagerLocator.SceneManager;
        // With 3 slots, Splash and the first two embalming scenes fit; Embalming_3 then evicts
        // Splash as the oldest.
        scenes.SceneCacheCount = 3;

        Assert.True(scenes.LoadSceneAdditiveAsync("Embalming_1", null));
        // A second request while the first is still loading returns false.
        Assert.False(scenes.LoadSceneAdditiveAsync("Embalming_1", null));
        Play.Run("wait 0.1");
        bool answered = false;
        // Once loaded, a repeat request returns true and calls back at once, before any frame
        // runs.
        Assert.True(scenes.LoadSceneAdditiveAsync("Embalming_1", null, data => answered = true));
        Assert.True(answered);

        scenes.LoadSceneAdditiveAsync("Embalming_2", null);
        Play.Run("wait 0.1");
        Assert.True(Loaded("Splash"));
        scenes.LoadSceneAdditiveAsync("Embalming_3", null);
        Play.Run("wait 0.1");
        Assert.False(Loaded("Splash"));
        Assert.True(Loaded("Embalming_1") && Loaded("Embalming_2") && Loaded("Embalming_3"));
    }

    [Fact]
    public void EvictionUnloadsAnUnlistedSceneByItsSceneName()
    {
        Play.Start("InitializationScene");
        SoldeNix.SceneManager scenes = ManagerLocator.SceneManager;
        // With 2 slots, loading InitializationScene and then each embalming scene pushes out
        // Splash and InitializationScene in turn.
        scenes.SceneCacheCount = 2;

        foreach (string scene in new[] { "InitializationScene", "Embalming_1", "Embalming_2" })
        {
            scenes.LoadSceneAdditiveAsync(scene, null);
            Play.Run("wait 0.1");
        }

        Assert.False(Loaded("Splash") || Loaded("InitializationScene"));
        Assert.True(Loaded("Embalming_1") && Loaded("Embalming_2"));
    }

    [Fact]
    public void TheLoadingScreenFadesShowsTextHoldsLoadsWithDataAndRevealsTheNewScene()
    {
        Play.Start("InitializationScene");
        // One thread whose name shows as the loading screen's title text.
        EmailList emails = ScriptableObject.CreateInstance<EmailList>();
        EmailThread thread = ScriptableObject.CreateInstance<EmailThread>();
        thread.name = "Handed over";
        thread.Emails.Add("Hello");
        emails.Threads = new List<EmailThread> { thread };
        string activeAtFadeIn = null;
        float start = Time.time;
        float fadeIn = 0f;

        ManagerLocator.SceneManager.LoadSceneAsync("Loading", LoadingViewController.CreateLoadingData("Desktop_1", "Monday", Color.black, Color.white, emails), null);
        // The listener can be added after the load call, as the fade in comes seconds later.
        ManagerLocator.Overlay.FadeInSceneEvent += () =>
        {
            activeAtFadeIn = EngineScenes.GetActiveScene().name;
            fadeIn = Time.time;
        };
        Play.WaitForScene("Desktop_1", 12f);

        Assert.True(Play.Printed("[text] FadeText: Monday"));
        Assert.True(Play.Printed("[text] Title: Handed over"));
        // The new scene is already active when the fade in starts.
        Assert.Equal("Desktop_1", activeAtFadeIn);
        // Fade out 1 s, text 1 s, then at least the minimum hold of 4 s.
        Assert.InRange(fadeIn - start, 6f, 6.5f);
        Assert.False(ManagerLocator.Overlay.FadeContainer.activeSelf);
    }

    [Fact]
    public void WithNoTextTheLoadingScreenHoldsOnlyAFifthOfASecond()
    {
        Play.Start("InitializationScene");
        float start = Time.time;
        float fadeIn = 0f;

        ManagerLocator.SceneManager.LoadSceneAsync("Loading", LoadingViewController.CreateLoadingData("Credits", null, Color.white, Color.white, null), null);
        ManagerLocator.Overlay.FadeInSceneEvent += () => fadeIn = Time.time;
        Play.WaitFor(() => fadeIn > 0f, 5f, "the fade in");

        // Without text the 1 s fade out is followed by only the short hold, so 1 s plus a fifth
        // gives the lower bound of 1.2 s.
        Assert.InRange(fadeIn - start, 1.2f, 1.6f);
    }
}
