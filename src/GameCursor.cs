using UnityEngine;

/// <summary>
/// The overlay's pointer: it reports presses, holds and releases of the left mouse button with the
/// pointer position, and sets the cursor image.
/// </summary>
public class GameCursor : MonoBehaviour
{
    public delegate void OnStationCursor(Vector2 position);
    public event OnStationCursor StationCursorDownEvent;
    public event OnStationCursor StationCursorHoldEvent;
    public event OnStationCursor StationCursorUpEvent;

    /// <summary>
    /// Screen pixels, origin bottom-left.
    /// </summary>
    public Vector2 Position { get { return Input.mousePosition; } }
    public bool IsMouseDown { get; private set; }

    private void Update()
    {
        // The press frame sends down only; hold starts on the next frame.
        if (Input.GetMouseButtonDown(0))
        {
            IsMouseDown = true;
            if (StationCursorDownEvent != null)
            {
                StationCursorDownEvent(Position);
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if (StationCursorHoldEvent != null)
            {
                StationCursorHoldEvent(Position);
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            IsMouseDown = false;
            if (StationCursorUpEvent != null)
            {
                StationCursorUpEvent(Position);
            }
        }
    }

    /// <summary>
    /// A null image restores the default cursor.
    /// </summary>
    public void SetCursorImage(Texture2D image, Vector2 offset)
    {
        Cursor.SetCursor(image, offset, CursorMode.Auto);
    }
}
