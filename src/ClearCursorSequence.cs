/*
 * Resets the station cursor to no type and no image, then completes the step at once.
 */
using UnityEngine;

public class ClearCursorSequence : SequenceableAction
{
    public override void OnStartAction()
    {
        StationController.Instance.StationCursor.ChangeCursorType(StationCursor.StationButtonType.None, null, Vector2.zero, null, false);

        ActionComplete();
    }
}
