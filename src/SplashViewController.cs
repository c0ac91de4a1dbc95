/*
 * Splash scene controller that is not kept across scenes and resets game progress when
 * initialized.
 */
using SoldeNix;
using UnityEngine;
using UnityEngine.EventSystems;

public class SplashViewController : Singleton<SplashViewController>, ISceneViewController
{
    public bool Initialized { get; private set; }

    public override void Awake()
    {
        IsPersistent = false;
        base.Awake();
    }

    public void Initialize(object loadData)
    {
        GameState.ResetProgress();
        Initialized = true;
    }
}
