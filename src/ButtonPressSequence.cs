/*
 * Completes a sequence step when the station button of the required type fires its on event.
 */
using UnityEngine;

public class ButtonPressSequence : SequenceableAction
{
    public StationCursor.StationButtonType ButtonRequired;

    public override void OnStartAction()
    {
        StationController.Instance.GetStationButton(ButtonRequired).GetComponent<StationButton>().OnButtonOn.AddListener(ButtonClicked);
	}

    void ButtonClicked()
    {
        // Removing the listener before completing keeps later presses from completing the step
        // again.
        StationController.Instance.GetStationButton(ButtonRequired).GetComponent<StationButton>().OnButtonOn.RemoveListener(ButtonClicked);
        ActionComplete();
    }
}
