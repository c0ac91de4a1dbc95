/*
 * Base class for sequence steps. StartAction activates the object and calls OnStartAction, and a
 * subclass calls ActionComplete when it is done. ActionComplete runs OnEndAction, deactivates the
 * object, which stops its coroutines and Update, and then raises ActionCompleteEvent.
 */
using UnityEngine;

public abstract class SequenceableAction : MonoBehaviour
{
    public delegate void OnActionCompleted();

    public event OnActionCompleted ActionCompleteEvent;

    public virtual void OnStartAction()
    {

    }

    public virtual void OnEndAction()
    {

    }

    public void StartAction()
    {
        gameObject.SetActive(true);
        OnStartAction();
    }

    protected void ActionComplete()
    {
        OnEndAction();
        
        gameObject.SetActive(false);
        if (ActionCompleteEvent != null)
        {
            ActionCompleteEvent();
        }
    }
}
