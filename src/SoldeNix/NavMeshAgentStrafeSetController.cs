/*
 * Drives a NavMeshAgent character through root motion. The agent plans the path but does not move
 * the transform, and Update feeds its next step into the Animator's strafe parameters. The
 * animator's root motion, forwarded by a child RootMotionController, then moves the character and
 * is written back to the agent, while base.Update handles facing rotation and arrival events.
 */
using UnityEngine;

namespace SoldeNix
{
    public class NavMeshAgentStrafeSetController : NavMeshAgentController
    {
        private RootMotionController m_rootMotionController;
        private Animator m_animator;

		public string StrafeSetXVariable = "VelocityX";
		public string StrafeSetZVariable = "VelocityZ";
		public string StrafeSetIdleVariable = "Idle";

        public void Awake()
        {
			// The base Awake is not virtual, so it is called explicitly to set Agent before it is
			// used below.
			base.Awake();

            m_rootMotionController = this.GetComponentInChildren<RootMotionController>();
            if(null == m_rootMotionController)
            {
                Debug.LogError("The game object " + this.name + " must have a child with a Root Motion Controller.");
            }
            else
            {
                m_rootMotionController.RootMotionAnimatorMoveEvent += OnRootMotionAnimatorMove;
            }

			m_animator = this.GetComponentInChildren<Animator>();

            // The agent no longer moves the transform itself; OnRootMotionAnimatorMove does that
            // instead.
            Agent.updatePosition = false;
        }

        protected override void Update()
        {
            if (!CanControl)
            {
                m_animator.SetBool(StrafeSetIdleVariable, true);
                Agent.updateRotation = false;
                // Returning early also skips base.Update, so no rotation or arrival events run
                // while control is off.
                return;
            }
            else
            {
                if(Idle && Rotating)
                {
                    // Just rotating in place, allow root motion to run 
                    m_animator.SetBool(StrafeSetIdleVariable, false);
                    m_animator.SetFloat(StrafeSetXVariable, 0);
                    m_animator.SetFloat(StrafeSetZVariable, 0);
                }
                else if (Idle)
                {
                    m_animator.SetBool(StrafeSetIdleVariable, true);
                    Agent.updateRotation = false;
                }
                else
                {
                    Agent.updateRotation = true;
                    m_animator.SetBool(StrafeSetIdleVariable, false);
                    // AgentDelta is divided by speed times deltaTime, so moving straight ahead at
                    // full speed gives Z near 1 and X near 0.
                    m_animator.SetFloat(StrafeSetXVariable, Vector3.Dot(this.transform.right, AgentDelta));
                    m_animator.SetFloat(StrafeSetZVariable, Vector3.Dot(this.transform.forward, AgentDelta));
                }
            }

            base.Update();
        }

        public void OnRootMotionAnimatorMove()
        {
            Vector3 newPosition = this.transform.position + m_rootMotionController.MoveDelta;
            // Keeps the agent's height so that the character follows the NavMesh surface instead
            // of the animation's vertical motion.
            newPosition.y = Agent.nextPosition.y;
            this.transform.position = newPosition;
            // Writing nextPosition back keeps the agent in step with where root motion placed the
            // character.
            Agent.nextPosition = newPosition;
        }
    }
}
