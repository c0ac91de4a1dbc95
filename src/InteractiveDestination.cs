using SoldeNix;
using UnityEngine;

/// <summary>
/// A room object the player walks to before it acts: it takes the highlight colour while the
/// cursor is over it, and OnPlayerArrival runs once the player reaches TargetPoint.
/// </summary>
public abstract class InteractiveDestination : MonoBehaviour, IInteractable
{
    public Transform TargetPoint;

    private Renderer m_renderer;
    private Color m_originalColour;
    private NavMeshAgentController m_agent;

    #region IInteractable

    public void OnObjectInteracted()
    {
        m_agent = Singleton<RoomController>.Instance.Player.AgentController;
        // Subscribed after the call, because the call itself raises the changed event.
        if (m_agent.SetAgentDestination(TargetPoint.position, TargetPoint.forward))
        {
            m_agent.AgentArrivalEvent += HandleArrival;
            m_agent.AgentDestinationChangedEvent += StopWaiting;
        }
    }

    #endregion

    #region Public Methods

    public void OnCursorEnterCollider()
    {
        // The original colour is read once, before the first highlight.
        if (m_renderer == null)
        {
            m_renderer = GetComponentInChildren<Renderer>();
            m_originalColour = m_renderer.material.color;
        }
        m_renderer.material.color = Singleton<RoomController>.Instance.HighlightColour;
    }

    public void OnCursorExitCollider()
    {
        m_renderer.material.color = m_originalColour;
    }

    public abstract void OnPlayerArrival();

    #endregion

    #region Class Methods

    private void HandleArrival()
    {
        StopWaiting();
        OnPlayerArrival();
    }

    /// <summary>
    /// Drops the arrival, e.g. when the player is sent elsewhere first.
    /// </summary>
    private void StopWaiting()
    {
        m_agent.AgentArrivalEvent -= HandleArrival;
        m_agent.AgentDestinationChangedEvent -= StopWaiting;
    }

    #endregion
}
