using UnityEngine;

namespace SoldeNix
{
    /// <summary>
    /// Sits on the animated child and hands its animator's root motion to listeners instead of
    /// moving the transform itself.
    /// </summary>
    public class RootMotionController : MonoBehaviour
    {
        public delegate void OnRootMotionAnimatorMove();
        public event OnRootMotionAnimatorMove RootMotionAnimatorMoveEvent;

        /// <summary>
        /// The animator's movement in the last animation step, in world space.
        /// </summary>
        public Vector3 MoveDelta { get; private set; }

        private Animator m_animator;

        private void Awake()
        {
            m_animator = GetComponent<Animator>();
        }

        private void OnAnimatorMove()
        {
            MoveDelta = m_animator.deltaPosition;

            if (RootMotionAnimatorMoveEvent != null)
            {
                RootMotionAnimatorMoveEvent();
            }
        }
    }
}
