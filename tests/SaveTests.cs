/*
 * Checks what the save system writes into the folder of Play.Start and what it reads back on a
 * restart that reuses that folder. Read and WaitForFile look at the raw JSON text of the slot
 * files savedata0 and savedata1 and of options, and poll with game frames because a write finishes
 * some frames after it is asked for. Restarts pass Play.DataPath back to Play.Start so the next
 * start reads the same files.
 */
using System.IO;
using SoldeNix;
using UnityEngine;
using Xunit;

/// <summary>
/// Saving: save slots, the options file, SaveOptions, ResetOptionsToSaved and ClearSaveData.
/// </summary>
public class SaveTests
{
    /// <summary>
    /// The text of a file of the save folder, empty while it is missing.
    /// </summary>
    private static string Read(string name)
    {
        string path = Path.Combine(Play.DataPath, name);
        // A missing file reads as empty, so polling callers keep waiting instead of throwing.
        return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
    }

    private static void WaitForFile(string name, string text)
    {
        // Polls for up to 2 s of game time and matches a substring, so "Day":1 would also match
        // "Day":12.
        Play.WaitFor(() => Read(name).Contains(text), 2f, name + " with " + text);
    }

    [Fact]
    public void ARoomLoadSavesToSlotZeroUnderTheSaveIndicator()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");
        Animator indicator = ManagerLocator.Overlay.SaveAnimator;

        // SaveStart is already set when the scene is reached; SaveEnd follows some frames later.
        Assert.True(indicator.GetBool("SaveStart"));
        Play.WaitFor(() => indicator.GetBool("SaveEnd"), 2f, "the end of the save");

        Assert.Contains("\"Day\":1,\"Part\":1", Read("savedata0"));
        // The options file records which slot was written last.
        Assert.Contains("\"SaveSlot\":0", Read("options"));
        Assert.False(File.Exists(Path.Combine(Play.DataPath, "savedata1")));
        Assert.True(ManagerLocator.Save.HasSave);
    }

    [Fact]
    public void SlotsAlternateAndARestartLoadsTheNewestSave()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");
        WaitForFile("savedata0", "\"Day\":1");

        // Ending day 1 writes day 2 to slot 1 and leaves day 1 in slot 0; the options then point
        // at slot 1, which the restart below reads.
        RoomController.Instance.EndDay();
        Play.WaitForScene("PrepRoom_2_1", 10f);
        WaitForFile("savedata1", "\"Day\":2");
        WaitForFile("options", "\"SaveSlot\":1");
        Assert.Contains("\"Day\":1", Read("savedata0"));

        Play.Start("InitializationScene", null, Play.DataPath);
        Assert.True(ManagerLocator.Save.HasSave);
        Assert.Equal(2, ManagerLocator.Save.GameData.Day);
    }

    [Fact]
    public void TheOptionsFileIsMadeOnTheFirstStartAndReadAtTheNext()
    {
        Play.Start("InitializationScene");
        string options = Read("options");
        // The first start writes default options, music level 1.0, and finds no save.
        Assert.Contains("\"MusicLevel\":1.0", options);
        Assert.False(ManagerLocator.Save.HasSave);

        // Editing the file between starts proves it is read: FontSize 2 comes back as Large and
        // the music level 0.25 reaches the sound bus.
        File.WriteAllText(Path.Combine(Play.DataPath, "options"), options.Replace("\"MusicLevel\":1.0", "\"MusicLevel\":0.25").Replace("\"FontSize\":0", "\"FontSize\":2"));
        Play.Start("InitializationScene", null, Play.DataPath);

        Assert.Equal(GameOptions.FontSize.Large, ManagerLocator.Save.Options.FontSize);
        Assert.True(Play.Printed("[sound] volume bus:/Music = 0.25"));
    }

    [Fact]
    public void ACorruptOptionsFileIsRemadeAndACorruptSaveIsNoSave()
    {
        // The folder is made and filled before Play.Start, so the corrupt files are already there
        // at startup.
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "options"), "{ not json");
        File.WriteAllText(Path.Combine(folder, "savedata0"), "{\"Day\":3,");

        Play.Start("InitializationScene", null, folder);

        // Unreadable options are replaced by a new file with Version 1 and slot 0; a cut-off save
        // counts as no save.
        Assert.Contains("\"Version\":1", Read("options"));
        Assert.Equal(0, ManagerLocator.Save.Options.SaveSlot);
        Assert.False(ManagerLocator.Save.HasSave);
    }

    [Fact]
    public void ResetOptionsDiscardsWhatWasNotSaved()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");
        // The room's save writes the options too: changes start after it.
        Play.WaitFor(() => ManagerLocator.Overlay.SaveAnimator.GetBool("SaveEnd"), 2f, "the room's save");
        // From the pause menu these clicks set the font size to Small in memory only.
        Play.Run("key Escape", "click 640 260", "click 640 320");
        Assert.Equal(GameOptions.FontSize.Small, ManagerLocator.Save.Options.FontSize);

        // These clicks save Large, FontSize 2, into the options file.
        Play.Run("click 640 260", "click 640 380");
        WaitForFile("options", "\"FontSize\":2");
        // The writer records what it saved just after the file: a few frames for that.
        Play.Run("wait 0.1");
        // Medium is set without saving; the reset click then brings back the saved Large.
        GameOptions.SetEmailFontSize(GameOptions.FontSize.Medium);
        Play.Run("click 640 320");

        Assert.Equal(GameOptions.FontSize.Large, ManagerLocator.Save.Options.FontSize);
    }

    [Fact]
    public void ClearSaveDataResetsTheDataInMemoryOnly()
    {
        Play.Start("NewOffice", "NewOffice_3_1");
        WaitForFile("savedata0", "\"Day\":3");

        // Clearing from the pause menu puts day and part back to 1 in memory, while slot 0 on disk
        // keeps day 3.
        Play.Run("key Escape", "click 640 200");

        Assert.Equal(1, ManagerLocator.Save.GameData.Day);
        Assert.Equal(1, ManagerLocator.Save.GameData.Part);
        Assert.Contains("\"Day\":3", Read("savedata0"));
    }
}
