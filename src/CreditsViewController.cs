using System.Collections;
using SoldeNix;
using UnityEngine;

/// <summary>
/// Plays the credits for a fixed time, then goes through the loading scene to
/// GoToSceneAfterCredits (the splash screen by default).
/// </summary>
public class CreditsViewController : MonoBehaviour, ISceneViewController
{
    public bool Initialized { get; private set; }
    public float CreditsTime = 42f;
    public Scenes.Scene GoToSceneAfterCredits = Scenes.Scene.Splash;
    private float m_timer;

    public void Initialize(object LoadData)
    {
        Initialized = true;
        ManagerLocator.Analytics.EndPrepRoomViewing(GameState.Day, GameState.Part);
        StartCoroutine(CreditsTimer());
    }

    private IEnumerator CreditsTimer()
    {
        m_timer = 0;
        while (m_timer < CreditsTime)
        {
            m_timer += Time.deltaTime;
            yield return null;
        }
        ManagerLocator.SceneManager.LoadSceneAsync("Loading", LoadingViewController.CreateLoadingData(Scenes.GetSceneNameFromEnum(GoToSceneAfterCredits), string.Empty, Color.white, Color.white, null), null);
    }
}
