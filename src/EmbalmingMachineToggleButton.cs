/*
 * Shows or hides the embalming machine's ButtonOn object according to Enabled, then completes in
 * the same call.
 */
using UnityEngine;

public class EmbalmingMachineToggleButton : SequenceableAction
{
    public bool Enabled = true;

	public override void OnStartAction()
	{
        (SoldeNix.Singleton<StationController>.Instance.GetStationButton(StationCursor.StationButtonType.EmbalmingMachine) as EmbalmingButton).ButtonOn.gameObject.SetActive(Enabled);
        ActionComplete();
	}
}
