/*
 * Lets the player close each eye by clicking it with the required cursor, and swaps the body
 * texture frame as the eyes close. Starting adds a trigger circle and a SubscribableTrigger2D to
 * each eye object; the trigger's enter event marks that eye as done. OnClick fires the same event
 * directly when a click lands on an eye. Once both flags in m_eyeCompletion are set, the click
 * handler is removed and the action completes.
 */
using SoldeNix;
using UnityEngine;

public class EyeCappingSequence : SequenceableAction
{
    public enum EmbalmingEyes
    {
        Left = 0,
        Right
    }

    public StationCursor.StationButtonType RequiredCursor = StationCursor.StationButtonType.CottonBall;
    public GameObject LeftEye;
    public GameObject RightEye;
    public float ColliderRadius = 0.4f;
    public MeshRenderer BodyRenderer;
    public int LeftEyeClosedIndex;
    public int RightEyeClosedIndex;
    public int BothEyesClosedIndex;
    public int Columns;
    public int Rows;

    /// <summary>
    /// Indexed by EmbalmingEyes, so Left is slot 0 and Right is slot 1; the enum's values must stay
    /// within the array's two slots.
    /// </summary>
    private bool[] m_eyeCompletion = new bool[2];

    public override void OnStartAction()
    {
        SoldeNix.Singleton<StationController>.Instance.StationCursor.EnableCollider(false);
        SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorDownEvent += OnClick;

        // Left Eye
        CircleCollider2D leftEyeCollider = LeftEye.AddComponent<CircleCollider2D>();
        leftEyeCollider.radius = ColliderRadius;
        leftEyeCollider.isTrigger = true;

        SubscribableTrigger2D leftEyeSubscriber = LeftEye.AddComponent<SubscribableTrigger2D>();
        // The lambda ignores both colliders, so any collider entering the eye trigger, or a direct
        // call with null, counts as closing the left eye.
        leftEyeSubscriber.TriggerEnterEvent += (childCollider, otherCollider) => OnEyeComplete(EmbalmingEyes.Left);
        
        // Right Eye
        CircleCollider2D rightEyeCollider = RightEye.AddComponent<CircleCollider2D>();
        rightEyeCollider.radius = ColliderRadius;
        rightEyeCollider.isTrigger = true;

        SubscribableTrigger2D rightEyeSubscriber = RightEye.AddComponent<SubscribableTrigger2D>();
        rightEyeSubscriber.TriggerEnterEvent += (childCollider, otherCollider) => OnEyeComplete(EmbalmingEyes.Right);
    }

    public override void OnEndAction()
    {
        SoldeNix.Singleton<StationController>.Instance.StationCursor.EnableCollider(true);
        SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorDownEvent -= OnClick;
    }

    private void OnClick(Vector2 mousePosition)
    {
        if (SoldeNix.Singleton<StationController>.Instance.StationCursor.CurrentCursorType == RequiredCursor)
        {
            // The click's screen position is converted to world space with the station camera.
            // OverlapPoint returns a collider at that point if there is one, and its
            // SubscribableTrigger2D is then fired by hand with a null collider.
            Collider2D clickableObj = Physics2D.OverlapPoint(SoldeNix.Singleton<StationController>.Instance.Camera.ScreenToWorldPoint(mousePosition));

            if (clickableObj != null)
            {
                SubscribableTrigger2D trigger = clickableObj.GetComponent<SubscribableTrigger2D>();
                if (trigger != null)
                {
                    trigger.OnTriggerEnter2D(null);
                }
            }
        }   
    }

    private void OnEyeComplete(EmbalmingEyes eye)
    {
        m_eyeCompletion[(int)eye] = true;

        switch (eye)
        {
            case EmbalmingEyes.Left:
                // Destroying the eye removes its collider and trigger, so that eye cannot be
                // clicked again once the destroy takes effect at the end of the frame.
                Destroy(LeftEye);
                break;
            case EmbalmingEyes.Right:
                Destroy(RightEye);
                break;
        }

        UpdateTexture();

        if (m_eyeCompletion[(int)EmbalmingEyes.Left] && m_eyeCompletion[(int)EmbalmingEyes.Right])
        {
            // OnEndAction, which runs inside ActionComplete, removes the handler again; removing a
            // handler that is absent does nothing.
            SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorDownEvent -= OnClick;
            ActionComplete();
        }
    }

    private void UpdateTexture()
    {
        // Both-closed is tested first so that its frame wins over the single-eye frames. With
        // neither eye closed, the offset is left as it was.
        if (m_eyeCompletion[(int)EmbalmingEyes.Left] && m_eyeCompletion[(int)EmbalmingEyes.Right])
        {
            // Column = index % Columns, row offset = -(index / Columns) / Rows. With Columns = Rows =
            // 4 and index 6, the offset is (0.5, -0.25).
            BodyRenderer.material.mainTextureOffset = new Vector2((float)(BothEyesClosedIndex % Columns) / Columns, (float)(-BothEyesClosedIndex / Columns) / Rows);
        } else if (m_eyeCompletion[(int)EmbalmingEyes.Left])
        {
            BodyRenderer.material.mainTextureOffset = new Vector2((float)(LeftEyeClosedIndex % Columns) / Columns, (float)(-LeftEyeClosedIndex / Columns) / Rows);
        }
        else if (m_eyeCompletion[(int)EmbalmingEyes.Right])
        {
            BodyRenderer.material.mainTextureOffset = new Vector2((float)(RightEyeClosedIndex % Columns) / Columns, (float)(-RightEyeClosedIndex / Columns) / Rows);
        }
    }
}
