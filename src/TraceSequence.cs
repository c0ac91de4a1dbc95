/*
 * Completes when the TraceablePath on the same object raises PathCompleteEvent. The handler
 * unsubscribes first, so later path completions do nothing here.
 */
using UnityEngine;

[RequireComponent(typeof(TraceablePath))]
public class TraceSequence : SequenceableAction
{
    private TraceablePath m_path;

	public override void OnStartAction()
	{
	    m_path = GetComponent<TraceablePath>();
	    m_path.PathCompleteEvent += OnPathComplete;
	}

    private void OnPathComplete()
    {
        m_path.PathCompleteEvent -= OnPathComplete;
        ActionComplete();
    }
}
