/*
 * Loads and writes an options file and two alternating game save slots as JSON under
 * Application.persistentDataPath. Initialize reads both files on a worker thread, handing it the
 * current screen resolution for default options, and a coroutine polls IsInitialized before
 * calling onComplete. Missing or unreadable options are replaced by defaults and written out; once
 * every manager is initialized, the last saved options are applied through GameOptions. SaveGame
 * copies progress from GameState and writes it on a thread while the overlay plays its save
 * animation. Each game write also stores the slot in the options and then moves to the other slot.
 */
using System;
using System.IO;
using System.Threading;
using SoldeNix;
using UnityEngine;

public class SaveDataManager : MonoBehaviour, IManager
{
    public ColourList HighlightColours;


    /// <summary>
    /// Snapshot of the options as last read or written; ResetOptionsToSaved applies this snapshot
    /// rather than Options, so edits to Options can be reverted.
    /// </summary>
    private OptionsSaveData m_lastLoadedOptions;
    /// <summary>
    /// Either 0 or 1; GetGameSavePath appends it to the save path, giving savedata0 or savedata1.
    /// </summary>
    private int m_currentSaveSlot = 0;

    private string m_saveDataPath;
    private string m_optionsDataPath;

    public GameSaveData GameData { get; private set; }
    public OptionsSaveData Options { get; private set; }
    public bool HasSave { get; private set; }
    public bool IsInitialized { get; private set; }

    public void Initialize( Action onComplete )
    {
        ManagerLocator.ManagersInitializedEvent += OnManagersInitialized;

        m_saveDataPath = Path.Combine(Application.persistentDataPath, "savedata");
        m_optionsDataPath = Path.Combine(Application.persistentDataPath, "options");

        GameData = new GameSaveData();
        Options = new OptionsSaveData();
        m_lastLoadedOptions = new OptionsSaveData();
        var thread = new Thread(LoadSaves);
        var resolution = Screen.currentResolution;
        // The resolution is read here on the main thread and handed to the worker, which uses it
        // only when it has to generate default options.
        thread.Start(new GameOptions.Vector2I( resolution.width, resolution.height ));
        StartCoroutine( WaitForInitialization( onComplete ) );
    }

    private void OnManagersInitialized()
    {
        ResetOptionsToSaved();
    }

    private void LoadSaves(object resolutionObject)
    {
        var resolution = (GameOptions.Vector2I)resolutionObject;
        if (File.Exists(m_optionsDataPath))
        {
            try
            {
                using (var streamReader = new StreamReader(m_optionsDataPath))
                {
                    var jsonString = streamReader.ReadToEnd();
                    // Overwrites the existing Options in place; fields missing from the JSON keep
                    // their current values.
                    JsonUtility.FromJsonOverwrite(jsonString, Options);

                    // Version 0 marks data written without a version, so it is stamped as version
                    // 1, revision 0.
                    if (Options.Version == 0)
                    {
                        Options.Version = 1;
                        Options.Revision = 0;
                    }
                    Options.CopyValues(m_lastLoadedOptions);
                }
            }
            catch
            {
                Options = GenerateOptionsFile(resolution.x, resolution.y);
                Options.CopyValues(m_lastLoadedOptions);
                // Join blocks this worker until the default options are on disk.
                SaveOptionsData().Join();
            }
        }
        else
        {
            Options = GenerateOptionsFile(resolution.x, resolution.y);
            Options.CopyValues(m_lastLoadedOptions);
            SaveOptionsData().Join();
        }

        // The options name the slot written last, so the newest save is the one read at startup.
        m_currentSaveSlot = Options.SaveSlot;
        var gameSavePath = GetGameSavePath();
        if( File.Exists( gameSavePath ) )
        {
            try
            {
                using( var streamReader = new StreamReader( gameSavePath ) )
                {
                    var jsonString = streamReader.ReadToEnd();
                    // Any read or parse failure on the game file leaves HasSave false instead of
                    // stopping startup.
                    JsonUtility.FromJsonOverwrite( jsonString, GameData );
                    if( GameData.Version == 0 )
                    {
                        GameData.Version = 1;
                        GameData.Revision = 0;
                    }
                    HasSave = true;
                }
            }
            catch
            {
                HasSave = false;
            }
        }
        else
        {
            HasSave = false;
        }
        // Set last, so WaitForInitialization calls onComplete only after both files are handled.
        IsInitialized = true;
    }

    public void SaveGame()
    {
        GameData.Day = GameState.Day;
        GameData.Part = GameState.Part;
        GameData.SuicideOk = GameState.SuicideSelected;
        // HasSave is set to true straight away, before the write thread has finished.
        StartSave();
        HasSave = true;
    }

    private Thread SaveGameData()
    {
        // Returned unstarted; ShowSaveAnimation hands it to StartAndWaitForThread.
        var thread = new Thread( () =>
        {
            try
            {
                using( var stream = new StreamWriter( GetGameSavePath() ) )
                {
                    var json = JsonUtility.ToJson( GameData );
                    stream.Write( json );
                    // The slot just written is recorded in the options, then the slot flips, e.g.
                    // 0 to 1, so the next save writes the other file; if a write throws first,
                    // neither the recorded slot nor the current slot changes.
                    Options.SaveSlot = m_currentSaveSlot;
                    SaveOptionsData().Join();

                    m_currentSaveSlot = (m_currentSaveSlot + 1) % 2;
                }
            }
            catch( Exception e )
            {
                Debug.Log( e );
            }
        } );

        return thread;
    }

    public void SaveOptions()
    {
        // The options write is started but not waited on.
        SaveOptionsData();
    }

    private Thread SaveOptionsData()
    {
        var thread = new Thread(() =>
        {
            try
            {
                using (var stream = new StreamWriter(m_optionsDataPath))
                {
                    var json = JsonUtility.ToJson(Options);
                    stream.Write( json );
                    stream.Flush();
                    // The snapshot is refreshed only after a successful write, so
                    // ResetOptionsToSaved reverts to what is on disk.
                    Options.CopyValues( m_lastLoadedOptions );
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        });
        thread.Start();

        return thread;
    }

    private OptionsSaveData GenerateOptionsFile(int screenWidth, int screenHeight)
    {
        var options = new OptionsSaveData();
        options.Version = 1;
        options.Revision = 0;
        options.AALevel = 2;
        options.FontSize = GameOptions.FontSize.Small;
        options.Fullscreen = GameOptions.FullscreenSettings.Fullscreen;
        options.HighlightColourIndex = 0;
        options.MusicLevel = 1;
        options.SFXLevel = 1;
        options.SaveSlot = 0;
        options.Shadows = GameOptions.ShadowLevel.MediumSoft;
        options.ScreenHeight = screenHeight;
        options.ScreenWidth = screenWidth;

        return options;
    }

    private GameSaveData GenerateSaveFile()
    {
        var save = new GameSaveData();
        save.Version = 1;
        save.Revision = 0;
        save.Day = 1;
        save.Part = 1;
        save.SuicideOk = false;

        return save;
    }

    public void ResetOptionsToSaved()
    {
        // Reapplies the saved slot together with the display, audio and text settings.
        m_currentSaveSlot = m_lastLoadedOptions.SaveSlot;

        GameOptions.SetAntiAliasing( m_lastLoadedOptions.AALevel );
        GameOptions.SetEmailFontSize( m_lastLoadedOptions.FontSize );
        GameOptions.SetFullscreen( m_lastLoadedOptions.Fullscreen );
        GameOptions.SetMusicVolume( m_lastLoadedOptions.MusicLevel );
        GameOptions.SetSFXVolume( m_lastLoadedOptions.SFXLevel );
        GameOptions.SetShadows( m_lastLoadedOptions.Shadows );
        GameOptions.SetResolution(new GameOptions.Vector2I( m_lastLoadedOptions.ScreenWidth, m_lastLoadedOptions.ScreenHeight ) );
    }

    private string GetGameSavePath()
    {
        return string.Format( "{0}{1}", m_saveDataPath, m_currentSaveSlot );
    }

    private System.Collections.IEnumerator WaitForInitialization( Action onComplete )
    {
        while( !IsInitialized )
        {
            yield return null;
        }
        onComplete();
    }

    public void ClearSaveData()
    {
        // Resets progress in memory to day 1, part 1; nothing is written until the next SaveGame.
        GameData = GenerateSaveFile();
    }

    private void StartSave()
    {
        StartCoroutine(ShowSaveAnimation( SaveGameData() ));
    }

    private System.Collections.IEnumerator ShowSaveAnimation( Thread thread )
    {
        SoldeNix.ManagerLocator.Overlay.StartSave();
        // The save indicator stays up until the write thread ends.
        yield return new StartAndWaitForThread( thread );
        SoldeNix.ManagerLocator.Overlay.EndSave();
    }
}
