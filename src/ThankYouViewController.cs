/*
 * Thank-you scene controller that resets progress on initialize. It returns to the splash screen
 * through the Loading scene on any key press or after TimeToAutoContinue seconds.
 */
using SoldeNix;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class ThankYouViewController : Singleton<ThankYouViewController>, ISceneViewController
{
    public bool Initialized { get; private set; }
    public float TimeToAutoContinue = 10.0f;

    public override void Awake()
    {
        IsPersistent = false;
        base.Awake();
    }

    public void Initialize(object loadData)
    {
        GameState.ResetProgress();
        StartCoroutine(AutoContinue());
        Initialized = true;
    }

    public void Update()
    {
        if(Input.anyKeyDown)
        {
            // Stopping the auto-continue coroutine keeps it from requesting the same load again.
            StopAllCoroutines();
            ManagerLocator.SceneManager.LoadSceneAsync("Loading",
                                                   LoadingViewController.CreateLoadingData("Splash", null, Color.white, Color.white, null), null);
        }
    }

    IEnumerator AutoContinue()
    {
        float timer = 0;
        while(timer < TimeToAutoContinue)
        {
            // Clamping ends the loop exactly at the timeout. Example: 10 s at 60 fps takes about
            // 600 frames.
            timer = Mathf.Clamp(timer + Time.deltaTime, 0.0f, TimeToAutoContinue);
            yield return null;
        }

        ManagerLocator.SceneManager.LoadSceneAsync("Loading",
                                                   LoadingViewController.CreateLoadingData("Splash", null, Color.white, Color.white, null), null);
    }
}
