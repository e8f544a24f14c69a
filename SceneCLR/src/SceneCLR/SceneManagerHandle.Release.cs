namespace SceneCLR
{
    internal unsafe partial class SceneManagerHandle
    {
        /// <summary>
        /// Releases the native scene manager and clears the pointer, so a second call does nothing.
        /// </summary>
        private void Release()
        {
            Module1.bys(m_ptr);
            m_ptr = null;
        }
    }
}
