/*
 * Runs a list of actions one after another. StartActionSequence resets the index and starts the
 * first action. OnActionComplete handles each action's completion: it unsubscribes and deactivates
 * that action, then starts the next one or, after the last, raises SequenceCompleteEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class SequenceCompleteUnityEvent : UnityEvent
{
    
}

public class Sequence : MonoBehaviour
{
    public bool BeginSequenceOnStart;
    public List<SequenceableAction> m_actions;
    public SequenceCompleteUnityEvent SequenceCompleteEvent = new SequenceCompleteUnityEvent();

	private int m_currentActionIndex = -1;

	void Start()
	{
	    if (BeginSequenceOnStart)
	    {
	        StartActionSequence();
	    }
	}

    public void StartActionSequence()
    {
        m_currentActionIndex = -1;
        StartNextAction();
    }

    private void StartNextAction()
    {
        // The list must hold at least one action; the pre-increment turns index -1 into 0 on the
        // first call.
        m_actions[++m_currentActionIndex].gameObject.SetActive(true);
        m_actions[m_currentActionIndex].ActionCompleteEvent += OnActionComplete;
        Debug.Log("Starting action " + m_actions[m_currentActionIndex].name);
        m_actions[m_currentActionIndex].StartAction();
    }

    void OnActionComplete()
    {
        m_actions[m_currentActionIndex].ActionCompleteEvent -= OnActionComplete;
        m_actions[m_currentActionIndex].gameObject.SetActive(false);

        if (m_currentActionIndex < m_actions.Count - 1)
        {
            // Actions that complete inside StartAction chain through here synchronously, so a run
            // of immediate actions nests on the call stack.
            StartNextAction();
        }
        else
        {
            SequenceCompleteEvent.Invoke();
        }
    }
}
