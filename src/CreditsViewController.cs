using System.Collections;
using SoldeNix;
using UnityEngine;

/// <summary>
/// Plays the credits for a fixed time, then returns to the splash screen through the loading scene.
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
        // The target is always "Splash"; GoToSceneAfterCredits is not read here.
        ManagerLocator.SceneManager.LoadSceneAsync("Loading", LoadingViewController.CreateLoadingData("Splash", string.Empty, Color.white, Color.white, null), null);
    }
}
