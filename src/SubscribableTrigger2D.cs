/*
 * Re-raises Unity's 2D trigger enter, stay and exit callbacks as events. Each event passes this
 * object's own Collider2D before the other one, so a subscriber can tell which trigger fired.
 */
using UnityEngine;

public class SubscribableTrigger2D : MonoBehaviour
{
     private Collider2D m_collider;

	public delegate void OnTriggerEvent(Collider2D myCollider, Collider2D otherCollider);
	
    public event OnTriggerEvent TriggerEnterEvent;
    public event OnTriggerEvent TriggerStayEvent;
    public event OnTriggerEvent TriggerExitEvent;

    private void Start()
    {
        // Cached once, so every event passes the same collider as its first argument.
        m_collider = this.GetComponent<Collider2D>();
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if(TriggerEnterEvent != null)
        {
            TriggerEnterEvent(m_collider, collision);
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        if (TriggerStayEvent != null)
        {
            TriggerStayEvent(m_collider, collision);
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (TriggerExitEvent != null)
        {
            TriggerExitEvent(m_collider, collision);
        }
    }
}
