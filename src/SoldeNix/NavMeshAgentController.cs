using UnityEngine;
using UnityEngine.AI;

namespace SoldeNix
{
    [RequireComponent(typeof(NavMeshAgent))]
	public class NavMeshAgentController : MonoBehaviour
    {
        public delegate void OnAgentArrival();
        /// <summary>
        /// Null when no final facing was requested. Rotating reads this.
        /// </summary>
        private Quaternion? m_targetRotation;

        public NavMeshAgent Agent
        {
            get;
            private set;
        }

        /// <summary>
        /// Can the caller currently control the agent's movement.
        /// </summary>
        public bool CanControl
        {
            get;
            set;
        }

        /// <summary>
        /// Is the agent current rotating to it's destination.
        /// </summary>
        public bool Rotating
        {
            get
            {
                return m_targetRotation != null;
            }
        }

        /// <summary>
        /// The delta from current position to the next destination.
        /// </summary>
        public Vector3 AgentDelta
        {
            get
            {
                // Scaled so that one frame of movement at full agent speed has length 1. Example:
                // speed 4, deltaTime 0.02 and an offset of 0.04 give 0.5. A zero speed or
                // deltaTime gives an infinite or NaN result.
                Vector3 agentDelta = Agent.nextPosition - this.transform.position;
                agentDelta = agentDelta / (Agent.speed * Time.deltaTime);
                return agentDelta;
            }
        }

        /// <summary>
        /// Determines whether the Agent is stopped.
        /// </summary>
        public bool Idle
        {
            get
            {
                // Idle when the scaled delta's length is below stoppingDistance.
                return AgentDelta.sqrMagnitude < Mathf.Pow(Agent.stoppingDistance, 2);
            }
        }

        public event OnAgentArrival AgentArrivalEvent;
        public event OnAgentArrival AgentDestinationChangedEvent;

        public void Awake()
        {
            Agent = this.GetComponent<NavMeshAgent>();
            CanControl = true;
        }

        /// <summary>
        /// Override this class to provide additonal logic such as animating the agent.
        /// </summary>
        protected virtual void Update()
        {
            // remainingDistance is only meaningful once the path is computed and the agent is on a
            // navmesh.
            if (Agent.isOnNavMesh && !Agent.pathPending && Agent.remainingDistance <= Agent.stoppingDistance)
            {
                // check if we've reached the destination
                if (!Agent.hasPath || Agent.velocity.sqrMagnitude == 0f)
                {
                    if (m_targetRotation != null)
                    {
                        // Turns at the agent's angularSpeed, in degrees per second.
                        this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, m_targetRotation.Value, Agent.angularSpeed * Time.deltaTime);

                        // The requested facing must be reached before the arrival event fires.
                        if(this.transform.rotation == m_targetRotation)
                        {
                            m_targetRotation = null;
                        }
                    }
                    else if(AgentArrivalEvent != null)
                    {
                        // Listeners are dropped after one arrival and must subscribe again for the
                        // next one; those that do so while this arrival is handled are kept.
                        OnAgentArrival arrival = AgentArrivalEvent;
                        AgentArrivalEvent = null;
                        arrival.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Set the path and target for the NavMeshAgent.
        /// </summary>
        public bool SetAgentDestination(Vector3 position)
        {
            if(CanControl)
            {
                m_targetRotation = null;
                Agent.destination = position;

                if(AgentDestinationChangedEvent != null)
                {
                    AgentDestinationChangedEvent();
                }
            }

            return CanControl;
        }

        /// <summary>
        /// Sets the NavMeshAgents destination and the direction it should face when at location.
        /// </summary>
        public bool SetAgentDestination(Vector3 position, Vector3 forward)
        {
            if (CanControl)
            {
                // forward should be non-zero so LookRotation yields a usable facing.
                m_targetRotation = Quaternion.LookRotation(forward);
                Agent.destination = position;

				if(AgentDestinationChangedEvent != null)
				{
					AgentDestinationChangedEvent();
				}
            }

            return CanControl;
        }

        /// <summary>
        /// Sets the NavMeshAgent to stop at it's current position.
        /// </summary>
        public void SetAgentToCurrentPosition()
        {
            Agent.destination = this.transform.position;
            // Also setting nextPosition keeps the agent's simulated position matched to the
            // transform when updatePosition is off.
            Agent.nextPosition = this.transform.position;

			if(AgentDestinationChangedEvent != null)
			{
				AgentDestinationChangedEvent();
			}
        }

    }
}
