/*
 * Completes a sequence step once the player holds the required cursor type inside a circle around
 * ClickPosition for HoldTime seconds. Starting the action subscribes to the overlay cursor's down,
 * hold and release events. A press inside the circle reports progress 0. Each hold event inside
 * the circle adds frame time and reports progress from 0 to 1. A release resets the timer and
 * raises the cancel event. When the timer reaches HoldTime, progress 1 and the complete event are
 * raised, all three handlers are unsubscribed and the action completes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ClickAndHoldSequence : SequenceableAction
{
    public float HoldTime = 1.0f;
    public StationCursor.StationButtonType RequiredCursor;

    public GameObject ClickPosition;
    public StartClickEvent OnStartClick = new StartClickEvent();
    public ClickAndHoldEvent OnClickAndHold = new ClickAndHoldEvent();
    public HoldCancelled OnHoldCancelled = new HoldCancelled();
    public HoldCompleteEvent OnHoldComplete = new HoldCompleteEvent();
    public float ColliderRadius = 0.4f;
    /// <summary>
    /// Seconds accumulated across hold events. Only a release resets it, so moving out of the
    /// circle while still holding pauses progress without clearing it.
    /// </summary>
    private float m_timer;

    public override void OnStartAction()
    {
        SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorDownEvent += OnClick;
        SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorHoldEvent += OnHold;
        SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorUpEvent += OnRelease;
    }

    void OnClick(Vector2 mousePosition)
    {
        if (StationController.Instance.StationCursor.CurrentCursorType == RequiredCursor )
        {
            Vector2 cursorPosition = StationController.Instance.StationCursor.transform.position;
            if (SoldeNix.PhysicsUtils.IsPointInCircle(ClickPosition.transform.position, ColliderRadius, cursorPosition))
            { 
                OnStartClick.Invoke();
                OnClickAndHold.Invoke(0.0f);
            }
        }
    }

    void OnRelease(Vector2 mousePosition)
    {
        // Runs on any release while subscribed, even when the press never landed inside the
        // circle.
        m_timer = 0;
        OnHoldCancelled.Invoke();
    }

    void OnHold(Vector2 mousePosition)
    {
        if (StationController.Instance.StationCursor.CurrentCursorType == RequiredCursor)
        {
            Vector2 cursorPosition = StationController.Instance.StationCursor.transform.position;
            if (SoldeNix.PhysicsUtils.IsPointInCircle(ClickPosition.transform.position, ColliderRadius, cursorPosition))
            {
                m_timer += Time.deltaTime;
                if (m_timer >= HoldTime)
                {
                    OnClickAndHold.Invoke(1);
                    OnHoldComplete.Invoke();

                    SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorDownEvent -= OnClick;
                    SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorHoldEvent -= OnHold;
                    SoldeNix.ManagerLocator.Overlay.Cursor.StationCursorUpEvent -= OnRelease;
                    ActionComplete();
                }
                else
                {
                    // Example: with HoldTime 1.0 and 0.25 s accumulated, the reported progress is
                    // 0.25.
                    OnClickAndHold.Invoke(m_timer / HoldTime);
                }
            }
        }
    }

    [Serializable]
    public class ClickAndHoldEvent : UnityEvent<float>
    {
    }

    [Serializable]
    public class StartClickEvent : UnityEvent
    {
    }

    [Serializable]
    public class HoldCancelled : UnityEvent
    {
    }

    [Serializable]
    public class HoldCompleteEvent : UnityEvent
    {
    }
}
