/*
 * Plays the day's embalming sequence, using a variant scene when the cadaver is a suicide case,
 * then returns to PrepRoom in the day's funeral outfit.
 */
using SoldeNix;
using UnityEngine;

public class EmbalmingController : StationController
{
    public override void Awake()
    {
        IsPersistent = false;
        base.Awake();
    }

    public override void Initialize(object LoadData)
    {
        base.Initialize(LoadData);
        var embalmScene = "Embalming_" + GameState.Day;
        if (GameState.IsSuicideCadaver())
        {
            // Example: day 3 with a suicide cadaver loads Embalming_3b instead of Embalming_3.
            embalmScene += "b";
        }
        LoadSequenceScene( embalmScene, EndEmbalming);
    }

    public void EndEmbalming()
    {
        var roomData = new RoomController.RoomControllerData();
        roomData.Outfit = GameState.GetFuneralOutfitForDay();
        ManagerLocator.SceneManager.LoadSceneAsync("Loading", LoadingViewController.CreateLoadingData("PrepRoom", null, Color.white, Color.white, roomData), null);
    }
}
