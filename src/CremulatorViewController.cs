/*
 * Plays the day's cremulator sequence, chosen by GameState.Day, then returns to PrepRoom through
 * the loading scene, passing room data that dresses the player in the day's funeral outfit.
 */
using SoldeNix;
using UnityEngine;

public class CremulatorViewController : StationController
{
    public override void Awake()
    {
        IsPersistent = false;
        base.Awake();
    }

    public override void Initialize(object LoadData)
    {
        base.Initialize(LoadData);
        LoadSequenceScene("Cremulator_" + GameState.Day, EndCremation);
    }

    public void EndCremation()
    {
        var roomData = new RoomController.RoomControllerData();
        roomData.Outfit = GameState.GetFuneralOutfitForDay();
        ManagerLocator.SceneManager.LoadSceneAsync("Loading", LoadingViewController.CreateLoadingData("PrepRoom", null, Color.white, Color.white, roomData), null);
    }
}
