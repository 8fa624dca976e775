using System.Collections;
using UnityEngine;

/// <summary>
/// The game's callback: any arguments, packed as an array.
/// </summary>
public delegate void BELRENEXAction(params object[] param);

namespace UnityExtensions
{
    /// <summary>
    /// A coroutine whose end can be waited for: yield return task.UntilDone.
    /// </summary>
    public class CoroutineTask
    {
        public bool IsDone { get; private set; }

        public IEnumerator UntilDone
        {
            get
            {
                while (!IsDone)
                {
                    yield return null;
                }
            }
        }

        internal IEnumerator Run(IEnumerator routine)
        {
            yield return routine;
            IsDone = true;
        }
    }

    public static class MonoBehaviourExtensions
    {
        public static CoroutineTask StartTask(this MonoBehaviour owner, IEnumerator routine)
        {
            CoroutineTask task = new CoroutineTask();
            owner.StartCoroutine(task.Run(routine));
            return task;
        }

        /// <summary>
        /// Calls the action when there is one.
        /// </summary>
        public static void InvokeEvent(this BELRENEXAction action, params object[] param)
        {
            if (action != null)
            {
                action(param);
            }
        }
    }
}
