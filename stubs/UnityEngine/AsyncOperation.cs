// Stand-in for UnityEngine's AsyncOperation: finishes in the next frame (engine stand-in; no Unity here).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private readonly Action work;
        internal readonly int startFrame = Time.frameCount;

        internal AsyncOperation(Action work) => this.work = work;

        public bool isDone { get; private set; }

        internal void Complete()
        {
            try
            {
                work?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            isDone = true;
        }
    }
}
