/*
 * Checks the ending scenes by game time. Credits stay up past 9.5 s and then pass through Loading
 * to ThankYou, which clears progress. ThankYou goes to the splash through Loading either on a key
 * or by itself after its time.
 */
using UnityEngine;
using Xunit;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>
/// Credits and thank you.
/// </summary>
public class EndingTests
{
    [Fact]
    public void CreditsRunTheirTimeThenGoThroughLoadingToThankYouWhichClearsProgress()
    {
        Play.Start("Credits");
        // Progress is set after the start, so the final zero shows that the trip to ThankYou
        // cleared it.
        GameState.SetDayAndPart(3, 1, false);

        Play.Run("wait 9.5");
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        Assert.False(Play.Printed("[scene] loaded Loading"));

        Play.WaitForScene("ThankYou", 5f);
        Assert.True(Play.Lines.IndexOf("[scene] loaded Loading") < Play.Lines.IndexOf("[scene] loaded ThankYou (additive)"));
        Assert.Equal(0, GameState.Day);
    }

    [Fact]
    public void AKeyOnThankYouGoesToTheSplashThroughLoadingOnce()
    {
        Play.Start("ThankYou");

        Play.Run("wait 1", "key Space");
        Play.WaitForScene("Splash", 4f);
        // The extra 10 s after arriving show that the key and the timer together still lead
        // through Loading only once.
        Play.Run("wait 10");

        Assert.Single(Play.Lines.FindAll(line => line == "[scene] loaded Loading"));
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ThankYouContinuesToTheSplashByItselfAfterItsTime()
    {
        Play.Start("ThankYou");

        Play.Run("wait 9.5");
        Assert.False(Play.Printed("[scene] loaded Loading"));

        Play.WaitForScene("Splash", 4f);
    }
}
