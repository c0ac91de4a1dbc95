using System.Collections;
using UnityEngine;

namespace SoldeNix
{
    public static class ExecuteOverTimeExtension
    {
        /// <summary>
        /// Calls action once a frame with the fraction of time passed, from above 0 up to exactly
        /// 1; a time of zero or less calls it once with 1.
        /// </summary>
        public static Coroutine ExecuteOverTime(this MonoBehaviour behaviour, float time, System.Action<float> action)
        {
            return behaviour.StartCoroutine(DoExecuteOverTime(time, action));
        }

        private static IEnumerator DoExecuteOverTime(float time, System.Action<float> action)
        {
            float timer = 0;
            float percent = 0;

            while (percent < 1)
            {
                timer += Time.deltaTime;
                percent = (time > 0) ? Mathf.Clamp01(timer / time) : 1;
                action(percent);
                yield return null;
            }
        }
    }
}
