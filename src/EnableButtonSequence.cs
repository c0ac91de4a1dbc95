/*
 * Sets the enabled flag of the StationButton component on the button of type ButtonToEnable, then
 * completes at once.
 */
using UnityEngine;

public class EnableButtonSequence : SequenceableAction
{
    public StationCursor.StationButtonType ButtonToEnable;
    public bool Enabled;

    public override void OnStartAction()
    {
        SoldeNix.Singleton<StationController>.Instance.GetStationButton(ButtonToEnable).GetComponent<StationButton>().enabled = Enabled;
        ActionComplete();
    }
}
