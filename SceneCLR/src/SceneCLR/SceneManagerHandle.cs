/*
 * Wraps a pointer to STR_Scene.STR_SceneManager that starts as null. Get and op_MemberSelection
 * both return the pointer unchanged, including null.
 */
using System;
using System.Runtime.ExceptionServices;

namespace SceneCLR
{
    internal unsafe partial class SceneManagerHandle : IDisposable
    {
        private STR_Scene.STR_SceneManager* m_ptr;

		public SceneManagerHandle()
		{
			m_ptr = null;
		}

		public STR_Scene.STR_SceneManager* op_MemberSelection()
		{
			return m_ptr;
		}

		public STR_Scene.STR_SceneManager* Get()
		{
			return m_ptr;
		}

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both branches call Release, so the disposing flag does not change what cleanup is
            // done.
            if (disposing)
            {
                Release();
            }
            else
            {
                Release();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Runs after Release so that finalization is skipped and the release is not repeated
            // from that path.
            GC.SuppressFinalize(this);
        }
    }
}
