/*
 * Starts every action in m_actionsList at once and completes when all of them have completed,
 * raising OnCollectionComplete first. Each action gets its own handler, kept in m_completeHandlers
 * so that it can unsubscribe itself. The handler then disables its action and counts down
 * m_remainingActions.
 */
using System;
using System.Collections.Generic;
using SoldeNix;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class CollectionCompleteEvent : UnityEvent
{

}

public class SequenceCollectionSequence : SequenceableAction
{
    public List<SequenceableAction> m_actionsList = new List<SequenceableAction>();

    public CollectionCompleteEvent OnCollectionComplete = new CollectionCompleteEvent();

    private int m_remainingActions;

    private SequenceableAction.OnActionCompleted[] m_completeHandlers;

    public override void OnStartAction()
    {
        m_completeHandlers = new SequenceableAction.OnActionCompleted[m_actionsList.Count];
        m_remainingActions = m_actionsList.Count;

        for (int i = 0; i < m_actionsList.Count; i++)
        {
            // Copying i gives each closure its own index; capturing i directly would leave every
            // handler with the final loop value.
            int index = i;
            m_completeHandlers[i] = () =>
            {
                m_actionsList[index].ActionCompleteEvent -= m_completeHandlers[index];
                m_actionsList[index].enabled = false;
                DecrementActionCounter();
            };

            m_actionsList[i].ActionCompleteEvent += m_completeHandlers[i];
            m_actionsList[i].StartAction();
        }
    }

    public override void OnEndAction()
    {
        foreach (SequenceableAction action in m_actionsList)
        {
            action.ActionCompleteEvent -= DecrementActionCounter;
        }
    }

    private void DecrementActionCounter()
    {
        m_remainingActions--;
        // With an empty list no handler exists, so this is never reached and the collection does
        // not complete.
        if (m_remainingActions <= 0)
        {
            OnCollectionComplete.Invoke();
            ActionComplete();
        }
    }

    public void DestroyCursorHinge()
    {
        // Removes the spring joint that MovePhysicsObjectToTrigger2D adds to the cursor; its
        // GetHinge adds a new one when next called.
        Destroy(SoldeNix.Singleton<StationController>.Instance.StationCursor.GetComponent<SpringJoint2D>());
    }
}
