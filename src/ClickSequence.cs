/*
 * Completes a step when the player clicks with the required cursor over a temporary circle trigger
 * added to ClickPosition. Starting the action disables the station cursor's collider and adds the
 * trigger. Ending it re-enables the collider and destroys the trigger.
 */
using UnityEngine;

public class ClickSequence : SequenceableAction
{
    public float ColliderRadius = 0.4f;
    public GameObject ClickPosition;
    public StationCursor.StationButtonType RequiredCursor;

    private CircleCollider2D m_clickCollider;

    public override void OnStartAction()
    {
        StationController.Instance.StationCursor.EnableCollider(false);
        // A new trigger is added each time the action starts and removed when it ends.
        m_clickCollider = ClickPosition.AddComponent<CircleCollider2D>();
        m_clickCollider.radius = ColliderRadius;
        m_clickCollider.isTrigger = true;

        SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorDownEvent += OnClick;
    }

    public override void OnEndAction()
    {
        StationController.Instance.StationCursor.EnableCollider(true);
        Destroy(m_clickCollider);
    }

    protected virtual void OnClick(Vector2 mousePosition)
    {
        // OverlapPoint tests every 2D collider at the cursor position, not only the trigger added
        // here.
        if (StationController.Instance.StationCursor.CurrentCursorType == RequiredCursor &&
            Physics2D.OverlapPoint(StationController.Instance.StationCursor.transform.position))
        {
            SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorDownEvent -= OnClick;
            ActionComplete();
        }
    }

    /// <summary>
    /// Draws the click radius in the editor while the object is selected.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.DrawSphere(ClickPosition.transform.position, ColliderRadius);
    }
}
