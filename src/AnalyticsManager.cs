/*
 * Reports analytics events through Unity Analytics CustomEvent, with every event passing through
 * Send. StartSceneTimer records a scene name and a start time. The End methods then send a fixed
 * event name with the day, the part and the seconds since that start, while EarlyExit sends the
 * recorded name and elapsed time. If StartSceneTimer has not been called, the scene name is null
 * and the time counts from a start of zero.
 */
using System.Collections.Generic;
using SoldeNix;
using UnityEngine;

/// <summary>
/// Sends the game's analytics events: how long each scene took, which e-mails were offered and
/// read, and early exits.
/// </summary>
public class AnalyticsManager : MonoBehaviour, IManager
{
    private string m_sceneName;
    private float m_sceneStartTime;

    #region IManager

    public bool IsInitialized { get; private set; }

    /// <summary>
    /// Finishes at once and calls onComplete synchronously, so a null callback throws.
    /// </summary>
    public void Initialize(System.Action onComplete)
    {
        IsInitialized = true;
        onComplete();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Later End calls report the seconds since this call.
    /// </summary>
    public void StartSceneTimer(string sceneName)
    {
        m_sceneName = sceneName;
        m_sceneStartTime = Time.time;
    }

    public void EndPrepRoomStart(int day, int part)
    {
        SendSceneEnd("PrepRoomStart", day, part);
    }

    public void EndPrepRoomViewing(int day, int part)
    {
        SendSceneEnd("PrepRoomViewing", day, part);
    }

    public void EndDesktop(int day, int part)
    {
        SendSceneEnd("Desktop", day, part);
    }

    public void EndStation(int day, int part)
    {
        SendSceneEnd("Station", day, part);
    }

    /// <summary>
    /// acceptIndex is -1 when no thread can be accepted.
    /// </summary>
    public void SendEmailCount(string[] names, int acceptIndex)
    {
        // For example, names {"A", "B"} give a Count of 2 and Emails of "A,B". A null array throws
        // on names.Length.
        Send("EmailCount", new Dictionary<string, object>
        {
            { "Count", names.Length },
            { "Emails", string.Join(",", names) },
            { "AcceptIndex", acceptIndex }
        });
    }

    public void StartReadingEmailThread(string name)
    {
        Send("ReadEmailThread", new Dictionary<string, object> { { "Thread", name } });
    }

    public void EarlyExit()
    {
        Send("EarlyExit", new Dictionary<string, object>
        {
            { "Scene", m_sceneName },
            { "Time", Time.time - m_sceneStartTime }
        });
    }

    #endregion

    #region Class Methods

    /// <summary>
    /// Unlike EarlyExit, this sends no scene name; the event name stands for the scene.
    /// </summary>
    private void SendSceneEnd(string eventName, int day, int part)
    {
        Send(eventName, new Dictionary<string, object>
        {
            { "Day", day },
            { "Part", part },
            { "Time", Time.time - m_sceneStartTime }
        });
    }

    private void Send(string eventName, Dictionary<string, object> data)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, data);
    }

    #endregion
}
