/*
 * Runs an overlay canvas. The Cancel button toggles a pause menu outside the Splash and Loading
 * scenes, a debug menu can be shown or hidden, and an animator plays save start and end triggers.
 * Its main job is the loading transition in FadeToOpaque: it fades a full-screen image to opaque,
 * loads the next scene additively, holds for text and a minimum time until the load reports
 * completion, then activates that scene, raises FadeInSceneEvent, fades back out and unloads the
 * Loading scene. Initialize must run first, because it finds the fade image, text and cursor and
 * hashes the trigger names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using SoldeNix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public class OverlayManager : MonoBehaviour, IManager
{
    public GameObject FadeContainer;
    public GameObject PauseMenu;
    public GameObject DebugMenu;

    public Animator SaveAnimator;
    public string SaveAnimatorStartTrigger;
    public string SaveAnimatorEndTrigger;

    private Image m_backgroundImage;
    private Text m_displayText;

    public event Action FadeInSceneEvent;
    public Canvas OverlayCanvas { get; private set; }
    public GameCursor Cursor { get; private set; }
    public bool IsPaused { get; private set; }
    public bool IsDebug { get; private set; }
    public bool IsInitialized { get; private set; }
    private int m_saveStartTrigger;
    private int m_saveEndTrigger;

    public void Initialize(Action onComplete)
    {
        OverlayCanvas = GetComponent<Canvas>();
        Cursor = GetComponentInChildren<GameCursor>();
        m_backgroundImage = FadeContainer.GetComponentInChildren<Image>();
        m_displayText = FadeContainer.GetComponentInChildren<Text>();
        IsPaused = false;
        IsInitialized = true;
        // Hashed once here, so StartSave and EndSave set triggers by id; changing the trigger
        // strings later has no effect until Initialize runs again.
        m_saveStartTrigger = Animator.StringToHash( SaveAnimatorStartTrigger );
        m_saveEndTrigger = Animator.StringToHash( SaveAnimatorEndTrigger );
        onComplete();
    }

    private void Update()
    {
        // Before Initialize has run, Cancel does nothing.
        if (IsInitialized && Input.GetButtonDown("Cancel"))
        {
            if (IsPaused)
            {
                Unpause();
            }
            else
            {
                Pause();
            }
        }
    }

    public void Pause()
    {
        var sceneName = SceneManager.GetActiveScene().name;
        // Pausing is refused in the splash and loading scenes; Unpause has no such check.
        if (sceneName == "Splash" || sceneName == "Loading")
        {
            return;
        }

        IsPaused = true;
        PauseMenu.SetActive(IsPaused);
    }

    public void Unpause()
    {
        IsPaused = false;
        PauseMenu.SetActive(IsPaused);
    }

    public void Debug()
    {
        IsDebug = true;
        DebugMenu.SetActive(IsDebug);
    }

    public void Undebug()
    {
        IsDebug = false;
        DebugMenu.SetActive(IsDebug);
    }

    public IEnumerator FadeToColour(Color colour, float time)
    {
        FadeContainer.SetActive(true);
        var timer = 0f;
        // The passed colour's own alpha is discarded, so the fade always runs from 0 to 1.
        colour.a = 0f;
        m_backgroundImage.color = colour;

        while (timer < time)
        {
            // Clamping makes the last frame land exactly on alpha 1, e.g. time 1, timer 0.9 and a
            // 0.3 s frame give 1.0, not 1.2; a time of zero skips the loop and leaves the image at
            // alpha 0.
            timer = Mathf.Clamp(timer + Time.deltaTime, 0, time);
            colour.a = timer / time;
            m_backgroundImage.color = colour;
            yield return null;
        }
    }

    public IEnumerator FadeToOpaque(LoadingScreenData sceneData)
    {
        m_backgroundImage.transform.parent.gameObject.SetActive(true);

        var sceneCount = SceneManager.sceneCount;
        var scenes = new List<Scene>();

        for (var i = 0; i < sceneCount; ++i)
        {
            scenes.Add(SceneManager.GetSceneAt(i));
        }

        m_displayText.text = sceneData.TextToDisplay;

        var backgroundColour = sceneData.FadeColour;
        var textColour = sceneData.TextColour;
        var timer = 0f;
        while (timer < sceneData.FadeOutTime)
        {
            timer = Mathf.Clamp(timer + Time.deltaTime, 0, sceneData.FadeOutTime);
            backgroundColour.a = timer / sceneData.FadeOutTime;
            m_backgroundImage.color = backgroundColour;
            yield return null;
        }

        // The load starts only once the screen is fully opaque; its callback sets IsComplete,
        // which the hold loop below waits on.
        ManagerLocator.SceneManager.LoadSceneAdditiveAsync(sceneData.NextSceneName, sceneData.NextSceneData, data =>
        {
            sceneData.IsComplete = true;
        });

        var minTime = sceneData.MinimumLoadTime;
        // Without text, the hold shrinks to 0.2 seconds and the text fade is skipped; with text,
        // MinimumLoadTime is counted after the text has faded in.
        if (string.IsNullOrEmpty(sceneData.TextToDisplay))
        {
            minTime = 0.2f;
        }
        else
        {
            timer = 0f;
            while (timer < sceneData.FadeTextTime)
            {
                timer = Mathf.Clamp(timer + Time.deltaTime, 0, sceneData.FadeTextTime);
                textColour.a = timer / sceneData.FadeTextTime;
                m_displayText.color = textColour;
                yield return null;
            }
        }
        timer = 0f;
        // Waits for both conditions, e.g. MinimumLoadTime 4 with a load that finishes in 1 second
        // still holds 4 seconds, while a slow load holds until IsComplete; the clamp stops the
        // timer at minTime during the wait.
        while (timer < minTime || !sceneData.IsComplete)
        {
            timer = Mathf.Clamp(timer + Time.deltaTime, 0, minTime);
            yield return null;
        }

        // The new scene is activated before FadeInSceneEvent is raised and before the fade back in
        // begins.
        ManagerLocator.SceneManager.SetSceneActive(sceneData.NextSceneName);

        if (FadeInSceneEvent != null)
        {
            FadeInSceneEvent();
        }

        timer = 0f;
        while (timer < sceneData.FadeInTime)
        {
            timer = Mathf.Clamp(timer + Time.deltaTime, 0, sceneData.FadeInTime);
            // The fade runs backwards from opaque; the text fades on the same timing only when
            // there is text.
            backgroundColour.a = 1 - (timer / sceneData.FadeInTime);
            m_backgroundImage.color = backgroundColour;
            if (!string.IsNullOrEmpty(sceneData.TextToDisplay))
            {
                textColour.a = 1 - (timer / sceneData.FadeInTime);
                m_displayText.color = textColour;
            }
            yield return null;
        }

        // Hides the image's parent and unloads the Loading scene, which ends the transition.
        m_backgroundImage.transform.parent.gameObject.SetActive(false);
        ManagerLocator.SceneManager.UnloadScene("Loading");
    }

    public void StartSave()
    {
        SaveAnimator.SetTrigger( m_saveStartTrigger );
    }

    public void EndSave()
    {
        SaveAnimator.SetTrigger( m_saveEndTrigger );
    }

    /// <summary>
    /// Settings for one FadeToOpaque transition, with times in seconds; IsComplete is set by the
    /// load callback, not by callers.
    /// </summary>
    public class LoadingScreenData
    {
        public float FadeOutTime = 1f;
        public float FadeTextTime = 1f;
        public float FadeInTime = 1f;
        public float MinimumLoadTime = 4;

        public string TextToDisplay;
        public Color FadeColour;
        public Color TextColour;

        public string NextSceneName;
        public object NextSceneData;
        public bool IsComplete;
    }
}
