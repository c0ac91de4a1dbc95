using System.Threading;
using UnityEngine;

namespace SoldeNix
{
    /// <summary>
    /// Starts the thread and keeps a coroutine waiting until the thread has finished.
    /// </summary>
    public class StartAndWaitForThread : CustomYieldInstruction
    {
        private Thread m_thread;

        public StartAndWaitForThread(Thread thread)
        {
            m_thread = thread;
            m_thread.Start();
        }

        public override bool keepWaiting
        {
            get { return m_thread.IsAlive; }
        }
    }
}
