using UnityEngine;

/// <summary>
/// Resets the cursor to no tool and completes immediately.
/// </summary>
public class ClearCursorSequence : SequenceableAction
{
    public override void OnStartAction()
    {
        StationCursor.StationButtonType type = StationCursor.StationButtonType.None; 
        StationController.Instance.StationCursor.ChangeCursorType(type, null, Vector2.zero, null, false);

        ActionComplete();
    }
}
