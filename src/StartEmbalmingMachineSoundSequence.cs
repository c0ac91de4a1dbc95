/*
 * Starts the embalming machine through its station button and completes the action in the same
 * call.
 */
using UnityEngine;

public class StartEmbalmingMachineSoundSequence : SequenceableAction
{
    public override void OnStartAction()
    {
        (SoldeNix.Singleton<StationController>.Instance.GetStationButton(StationCursor.StationButtonType.EmbalmingMachine) as EmbalmingButton).StartMachine();
        ActionComplete();
    }
}
