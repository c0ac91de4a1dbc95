/*
 * Runs every listener wired to OnAction synchronously and then completes, so the step ends in the
 * same call that starts it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class SequenceEvent : UnityEvent
{
    
}

public class GenericImmediateSequence : SequenceableAction
{
    public SequenceEvent OnAction = new SequenceEvent();

    public override void OnStartAction()
    {
        OnAction.Invoke();
        ActionComplete();
    }
}
