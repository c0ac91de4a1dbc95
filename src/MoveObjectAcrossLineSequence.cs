/*
 * Lets the player drag MovedObject along the straight segment from its starting position to End. A
 * press with the required cursor over the object's trigger collider picks it up and starts
 * optional pickup and loop sounds. Each Update then snaps the object to the point on the segment
 * closest to the cursor. When the object reaches the end, it plays the drop sound, stops the loop
 * and completes.
 */
using FMOD.Studio;
using SoldeNix;
using UnityEngine;
using FMODUnity;

public class MoveObjectAcrossLineSequence : SequenceableAction
{
    public GameObject MovedObject;
    public Transform End;
    public StationCursor.StationButtonType RequiredCursor;

    [EventRef]
    public string AudioOnPickup;
    [EventRef]
    public string AudioLoop;
    [EventRef]
    public string AudioOnDrop;

    /// <summary>
    /// m_start and m_end are captured when the action starts, so moving End afterwards does not
    /// change the path.
    /// </summary>
    private Vector3 m_start;
    private Vector3 m_end;
    private bool m_holding;
    private Collider2D m_objectCollider;
    private EventInstance m_loopAudioEvent;

    public override void OnStartAction()
    {
        ManagerLocator.Overlay.Cursor.StationCursorDownEvent += OnMouseDown;

        m_objectCollider = MovedObject.GetComponent<Collider2D>();
        if (m_objectCollider == null)
        {
            m_objectCollider = MovedObject.AddComponent<BoxCollider2D>();
        }
        m_objectCollider.isTrigger = true;

        m_start = MovedObject.transform.position;
        m_end = End.position;

        SoldeNix.Singleton<StationController>.Instance.StationCursor.EnableCollider(false);
    }

    public override void OnEndAction()
    {
        ManagerLocator.Overlay.Cursor.StationCursorDownEvent -= OnMouseDown;
        SoldeNix.Singleton<StationController>.Instance.StationCursor.EnableCollider(true);
    }
    
    public void Update()
    {
        if (m_holding)
        {
            MovedObject.transform.position = PhysicsUtils.GetClosestPointOnLine(m_start, m_end, SoldeNix.Singleton<StationController>.Instance.StationCursor.transform.position);
            // Vector3 equality in Unity is approximate, so this fires when the projected point is
            // within a tiny distance of the end point, not only on exact equality.
            if (MovedObject.transform.position == m_end)
            {
                if (!string.IsNullOrEmpty(AudioOnDrop))
                {
                    RuntimeManager.PlayOneShot(AudioOnDrop, SoldeNix.Singleton<StationController>.Instance.StationCursor.transform.position);
                }

                // Stopping with fade-out lets the loop end smoothly, and release frees the
                // instance once it has stopped. Clearing the field keeps UpdateAudioPosition from
                // touching it.
                if (null != m_loopAudioEvent)
                {
                    m_loopAudioEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    m_loopAudioEvent.release();
                    m_loopAudioEvent = null;
                }

                // m_holding is cleared only here; there is no release on cursor up, so the object
                // follows the cursor until it reaches the end.
                m_holding = false;
                ActionComplete();
            }
        }
    }

    private void OnMouseDown(Vector2 position)
    {
        // Pickup only happens when nothing is held yet, the cursor type matches and the cursor sits
        // over the object's collider.
        if (!m_holding && SoldeNix.Singleton<StationController>.Instance.StationCursor.CurrentCursorType == RequiredCursor && m_objectCollider.OverlapPoint(SoldeNix.Singleton<StationController>.Instance.StationCursor.transform.position))
        {
            m_holding = true;

            if (!string.IsNullOrEmpty(AudioOnPickup))
            {
                RuntimeManager.PlayOneShot(AudioOnPickup, SoldeNix.Singleton<StationController>.Instance.StationCursor.transform.position);
            }

            if (!string.IsNullOrEmpty(AudioLoop))
            {
                // The loop instance is positioned, then started.
                m_loopAudioEvent = RuntimeManager.CreateInstance(AudioLoop);
                UpdateAudioPosition();
                m_loopAudioEvent.start();
            }
        }
    }

    /// <summary>
    /// This is called only at pickup, so the loop sound stays at the position where the object was
    /// picked up.
    /// </summary>
    private void UpdateAudioPosition()
    {
        if (null != m_loopAudioEvent)
        {
            FMOD.VECTOR pos = RuntimeUtils.ToFMODVector(SoldeNix.Singleton<StationController>.Instance.StationCursor.transform.position);
            var attributes = new FMOD.ATTRIBUTES_3D { position = pos };
            m_loopAudioEvent.set3DAttributes(attributes);
        }
    }


    private void OnDrawGizmos()
    {
        Gizmos.DrawLine(m_start, m_end);
    }
}
