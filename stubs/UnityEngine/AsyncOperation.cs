// Stand-in for UnityEngine's AsyncOperation: finishes in the next frame (engine stand-in; no Unity here).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private readonly Action work;
        private Action<AsyncOperation> onCompleted;
        internal readonly int startFrame = Time.frameCount;

        internal AsyncOperation(Action work) => this.work = work;

        public bool isDone { get; private set; }

        public float progress { get; private set; }

        // A handler added after the end is called at once, as in Unity.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value?.Invoke(this);
                }
                else
                {
                    onCompleted += value;
                }
            }
            remove => onCompleted -= value;
        }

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
            progress = 1f;
            try
            {
                onCompleted?.Invoke(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
