/*
 * Scene controller for the loading screen. Initialization starts the overlay's fade-to-opaque
 * coroutine with the passed loading data, and a static helper builds that data for callers.
 */
using SoldeNix;
using UnityEngine;
using UnityEngine.EventSystems;

public class LoadingViewController : Singleton<LoadingViewController>, ISceneViewController
{
    public bool Initialized { get; private set; }

    public override void Awake()
    {
        IsPersistent = false;
        base.Awake();
    }

    public void Initialize(object loadData)
    {
        // The as-cast gives null for load data of any other type. Initialized is set as soon as
        // the fade starts, before it finishes.
        StartCoroutine(ManagerLocator.Overlay.FadeToOpaque(loadData as OverlayManager.LoadingScreenData));
        Initialized = true;
    }

    public static OverlayManager.LoadingScreenData CreateLoadingData(string sceneName, string displayText, Color fadeColour, Color textColour, object nextSceneData)
    {
        OverlayManager.LoadingScreenData loadData = new OverlayManager.LoadingScreenData();
        loadData.NextSceneName = sceneName;
        loadData.TextToDisplay = displayText;
        loadData.FadeColour = fadeColour;
        loadData.TextColour = textColour;
        loadData.NextSceneData = nextSceneData;
        return loadData;
    }
}
