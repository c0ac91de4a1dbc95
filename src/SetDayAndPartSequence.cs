/*
 * Sets GameState to Day and Part and completes. Unless the active scene name contains "Cremation",
 * analytics first ends the station with the old day and part, so that call must come first.
 */
using SoldeNix;
using UnityEngine;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public class SetDayAndPartSequence : SequenceableAction
{
    public int Day;
    public int Part;

    public override void OnStartAction()
    {
        if (!SceneManager.GetActiveScene().name.Contains("Cremation"))
        {
            ManagerLocator.Analytics.EndStation(GameState.Day, GameState.Part);
        }
        GameState.SetDayAndPart(Day, Part, false);   
        ActionComplete();
    }
}
