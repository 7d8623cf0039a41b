// Stand-in for Unity's AsyncOperation and ResourceRequest: isDone, progress, allowSceneActivation, completed;
// a coroutine may yield one and resumes once isDone.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal float m_progress;
        private bool m_isDone;
        private Action<AsyncOperation> m_completed;

        public AsyncOperation()
        {
            allowSceneActivation = true;
        }

        public bool isDone
        {
            get { return m_isDone; }
        }

        public float progress
        {
            get { return m_isDone ? 1f : m_progress; }
        }

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_isDone)
                {
                    value(this);
                }
                else
                {
                    m_completed += value;
                }
            }
            remove
            {
                m_completed -= value;
            }
        }

        internal void Complete()
        {
            if (m_isDone)
            {
                return;
            }
            m_isDone = true;
            m_progress = 1f;
            Action<AsyncOperation> c = m_completed;
            m_completed = null;
            if (c != null)
            {
                c(this);
            }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset
        {
            get { return m_asset; }
        }
    }
}
