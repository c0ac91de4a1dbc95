/*
 * Starts Desktop_1 on its own and drives it with clicks at fixed screen points. The tests check
 * the printed text, cursor, sound and analytics lines and which scene follows: accepting the first
 * thread leads to Embalming_1, exiting leads to PrepRoom_1_1, and a part override leads to
 * PrepRoom_1_3.
 */
using SoldeNix;
using UnityEngine;
using Xunit;

/// <summary>
/// The desktop, started on its own: its debug list.
/// </summary>
public class DesktopTests
{
    [Fact]
    public void TheFirstThreadOpensAClickedPreviewOpensAndAcceptingLeadsToTheStation()
    {
        Play.Start("Desktop_1");
        Assert.True(Play.Printed("[text] Body: Morning!"));
        Assert.True(Play.Printed("[analytics] EmailCount Count=2"));

        Play.Run("click 300 550");
        Assert.True(Play.Printed("[text] Body: A family needs our help today."));
        Assert.True(Play.Printed("[text] AcceptText: I'll take care of it"));
        Play.Run("click 850 200");
        Play.WaitForScene("Embalming_1", 10f);

        Assert.Equal(1, GameState.Day);
        Assert.True(Play.Printed("[analytics] Desktop Day=0 Part=0"));
        Assert.True(Play.Printed("[analytics] ReadEmailThread Thread=New case for day 1"));
    }

    [Fact]
    public void TheDesktopCursorAndTheMouseDownSoundBelongToTheMonitorOnly()
    {
        Play.Start("Desktop_1");
        // A click at (20, 20) is off the monitor, so neither the desktop cursor nor the mouse-down
        // sound is printed. A click at (640, 380) is on the monitor and prints both.
        Play.Run("click 20 20");
        Assert.False(Play.Printed("[cursor] DesktopCursor"));
        Assert.False(Play.Printed("[sound] one-shot event:/UI/MouseDown"));

        Play.Run("click 640 380");
        Assert.True(Play.Printed("[cursor] DesktopCursor offset (2.0, 2.0)"));
        Assert.True(Play.Printed("[sound] one-shot event:/UI/MouseDown"));
        Play.Run("mouse 20 20");
        // Moving back off the monitor switches to the default cursor, and that is the very last
        // line printed.
        Assert.Equal("[cursor] default offset (2.0, 2.0)", Play.Lines[Play.Lines.Count - 1]);
    }

    [Fact]
    public void ExitingGoesBackToTheRoomAndAPartOverrideLeadsToTheViewing()
    {
        Play.Start("Desktop_1");
        Play.Run("click 1100 650");
        Play.WaitForScene("PrepRoom_1_1", 10f);
        Assert.True(Play.Printed("[analytics] EarlyExit"));

        // After the override click the part is 3 and the player's last outfit is Embalming.
        Play.Start("Desktop_1");
        Play.Run("click 1100 130");
        Play.WaitForScene("PrepRoom_1_3", 10f);
        Assert.Equal(3, GameState.Part);
        Assert.Equal(PlayerManager.PlayerOutfit.Embalming, PlayerManager.LastOutfit);
    }
}
