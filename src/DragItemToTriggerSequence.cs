/*
 * Lets the player pick up TargetObject with the required cursor and drop it inside TargetTrigger
 * to complete a step. Starting the action enables the station cursor collider, subscribes to
 * cursor down and up, and makes the object's collider a trigger, adding a box collider if it has
 * none. While the object is held, Update moves it to the cursor every frame. A drop inside the
 * trigger counts on either a release or a second press, so both drag-and-release and
 * click-then-click placement work. Ending the action unsubscribes and disables the cursor
 * collider.
 */
using FMODUnity;
using UnityEngine;

public class DragItemToTriggerSequence : SequenceableAction
{
    public StationCursor.StationButtonType RequiredCursor;
    public GameObject TargetObject;
    public Collider2D TargetTrigger;
    public bool ItemRemainsAfterAction = true;

    private Collider2D m_objectCollider;
    /// <summary>
    /// True from a successful pickup until a drop inside the trigger. A release outside the trigger
    /// leaves it set, so the item keeps following the cursor.
    /// </summary>
    private bool m_holding;

    [EventRef] public string AudioOnPickup;
    [EventRef] public string AudioOnDrop;

    void Update()
    {
        if (m_holding)
        {
            TargetObject.transform.position = StationController.Instance.StationCursor.transform.position;
        }
    }

    public override void OnStartAction()
    {
        StationController.Instance.StationCursor.EnableCollider(true);

        SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorDownEvent += OnMouseDown;
        SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorUpEvent += OnMouseUp;
        m_objectCollider = TargetObject.GetComponent<Collider2D>();
        if (m_objectCollider == null)
        {
            m_objectCollider = TargetObject.AddComponent<BoxCollider2D>();
        }
        m_objectCollider.isTrigger = true;
    }

    public override void OnEndAction()
    {
        StationController.Instance.StationCursor.EnableCollider(false);
        SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorDownEvent -= OnMouseDown;
        SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorUpEvent -= OnMouseUp;
    }

    private void OnMouseDown(Vector2 position)
    {
        if (m_holding)
        {
            if (TargetTrigger.OverlapPoint(StationController.Instance.StationCursor.transform.position))
            {
                if (ItemRemainsAfterAction)
                {
                    // Moves the object directly under the top of its current hierarchy.
                    TargetObject.transform.parent = TargetObject.transform.root;
                }
                if(!string.IsNullOrEmpty(AudioOnDrop))
                {
                    FMODUnity.RuntimeManager.PlayOneShot(AudioOnDrop, StationController.Instance.StationCursor.transform.position);
                }

                m_holding = false;
                ActionComplete();
            }
        }
        else if (StationController.Instance.StationCursor.CurrentCursorType == RequiredCursor &&
                 m_objectCollider.OverlapPoint(StationController.Instance.StationCursor.transform.position))
        {
            m_holding = true;
            if(!string.IsNullOrEmpty(AudioOnPickup))
            { 
                FMODUnity.RuntimeManager.PlayOneShot(AudioOnPickup, StationController.Instance.StationCursor.transform.position);
            }
        }
    }

    private void OnMouseUp(Vector2 position)
    {
        // Same drop handling as the second-press branch, for a release made over the trigger while
        // dragging.
        if (m_holding && TargetTrigger.OverlapPoint(StationController.Instance.StationCursor.transform.position))
        {
            if (ItemRemainsAfterAction)
            {
                TargetObject.transform.parent = TargetObject.transform.root;
            }
            if (!string.IsNullOrEmpty(AudioOnDrop))
            {
                FMODUnity.RuntimeManager.PlayOneShot(AudioOnDrop, StationController.Instance.StationCursor.transform.position);
            }
            m_holding = false;
            ActionComplete();
        }
    }
}
