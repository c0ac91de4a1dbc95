/*
 * Plays the day's cremation-prep sequence scene, chosen by GameState.Day, and when it ends loads
 * PrepRoom through the loading scene with no room data.
 */
using SoldeNix;
using UnityEngine;

public class CremationViewController : StationController
{
    public override void Awake()
    {
        IsPersistent = false;
        base.Awake();
    }

    public override void Initialize(object LoadData)
    {
        base.Initialize(LoadData);
        LoadSequenceScene("CremationPrep_" + GameState.Day, EndCremation);
    }

    public void EndCremation()
    {
        ManagerLocator.SceneManager.LoadSceneAsync("Loading", LoadingViewController.CreateLoadingData("PrepRoom", null, Color.white, Color.white, null), null);
    }
}
