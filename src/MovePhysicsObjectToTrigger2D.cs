/*
 * Lets the player drag a physics object into TargetTrigger by hanging it from a spring joint on
 * the station cursor. Starting turns the target into a trigger with a SubscribableTrigger2D and
 * gives the object a collider and a kinematic Rigidbody2D. Pressing with the required cursor over
 * the object makes it dynamic and connects it to the joint; releasing disconnects it. When the
 * object's collider enters the target, the action raises OnSequenceComplete and completes.
 */
using FMOD.Studio;
using FMODUnity;
using SoldeNix;
using UnityEngine;
using UnityEngine.Events;

public class MovePhysicsObjectToTrigger2D : SequenceableAction
{
    public GameObject PhysicsObject;
    public Collider2D TargetTrigger;
    public StationCursor.StationButtonType RequiredCursor;

    [EventRef]
    public string AudioOnComplete;

    public SequenceCompleteUnityEvent OnSequenceComplete = new SequenceCompleteUnityEvent();

    private Rigidbody2D m_objectRigidbody;
    private SpringJoint2D m_joint;
    private SubscribableTrigger2D m_subscribeTrigger;
    private Collider2D m_movingCollider;

    public override void OnStartAction()
    {
        TargetTrigger.GetComponent<Collider2D>().isTrigger = true;
        m_subscribeTrigger = TargetTrigger.gameObject.AddComponent<SubscribableTrigger2D>();
        m_subscribeTrigger.TriggerEnterEvent += OnSubscribableTriggerEnter;

        PhysicsObject.layer = LayerMask.NameToLayer("StationObject");
        m_movingCollider = PhysicsObject.GetComponent<Collider2D>();

        if (null == m_movingCollider)
        {
            m_movingCollider = PhysicsObject.AddComponent<BoxCollider2D>();
        }

        m_objectRigidbody = PhysicsObject.GetComponent<Rigidbody2D>();
        if (null == m_objectRigidbody)
        {
            m_objectRigidbody = PhysicsObject.AddComponent<Rigidbody2D>();
        }

        // The body stays kinematic until it is first grabbed. After that it stays dynamic, so
        // gravity scale 2 and the drag values act on it whenever it is let go.
        m_objectRigidbody.bodyType = RigidbodyType2D.Kinematic;
        m_objectRigidbody.gravityScale = 2f;
        m_objectRigidbody.drag = 3f;
        m_objectRigidbody.angularDrag = 3f;
        m_objectRigidbody.mass = 1f;

        ManagerLocator.Overlay.Cursor.StationCursorDownEvent += OnCursorDown;
        ManagerLocator.Overlay.Cursor.StationCursorUpEvent += OnCursorUp;
    }

    public override void OnEndAction()
    {
        // This runs from ActionComplete after OnSequenceComplete has been invoked, so the sound
        // follows any listeners' work.
        if (!string.IsNullOrEmpty(AudioOnComplete))
        {
            RuntimeManager.PlayOneShot(AudioOnComplete, PhysicsObject.transform.position);
        }

        m_subscribeTrigger.TriggerEnterEvent -= OnSubscribableTriggerEnter;
        ManagerLocator.Overlay.Cursor.StationCursorDownEvent -= OnCursorDown;
        ManagerLocator.Overlay.Cursor.StationCursorUpEvent -= OnCursorUp;
    }

    private void OnCursorDown(Vector2 point)
    {
        if (SoldeNix.Singleton<StationController>.Instance.StationCursor.CurrentCursorType == RequiredCursor && PhysicsObject.GetComponent<Collider2D>().OverlapPoint(SoldeNix.Singleton<StationController>.Instance.StationCursor.transform.position))
        {
            m_objectRigidbody.bodyType = RigidbodyType2D.Dynamic;
            GetHinge().connectedBody = m_objectRigidbody;
            GetHinge().autoConfigureConnectedAnchor = true;
        }    
    }

    private void OnCursorUp(Vector2 point)
    {
        // Runs on every release, whether or not a grab began; setting connectedBody to null leaves
        // the joint attached to nothing.
        GetHinge().connectedBody = null;
    }

    private void OnSubscribableTriggerEnter(Collider2D myCollider, Collider2D otherCollider)
    {
        // Only the moving object's own collider counts; other colliders entering the target are
        // ignored.
        if (otherCollider == m_movingCollider)
        {
            // Unparenting keeps the object in place after the action object is deactivated, and the
            // cursor lets go of it, as a release would.
            PhysicsObject.transform.parent = null;
            GetHinge().connectedBody = null;
            OnSequenceComplete.Invoke();
            ActionComplete();
        }
    }

    /// <summary>
    /// Looks up the cursor's SpringJoint2D once and caches it, adding one with damping ratio 1 and
    /// frequency 2 if the cursor has none. If the cached joint is destroyed, as
    /// SequenceCollectionSequence.DestroyCursorHinge does, Unity's null check treats it as null,
    /// and a joint is found or added again.
    /// </summary>
    private SpringJoint2D GetHinge()
    {
        if (null == m_joint)
        {
            m_joint = SoldeNix.Singleton<StationController>.Instance.StationCursor.gameObject.GetComponent<SpringJoint2D>();
            if (null == m_joint)
            {
                m_joint = SoldeNix.Singleton<StationController>.Instance.StationCursor.gameObject.AddComponent<SpringJoint2D>();
                m_joint.dampingRatio = 1f;
                m_joint.frequency = 2f;
            }
        }
        return m_joint;
    }
}
