namespace PJService.Data.Nodes
{
    /// <summary>
    /// Represent node of type
    /// </summary>
    public enum eTrayItemType
    {
        /// <summary>
        /// Vrml node
        /// </summary>
        eVrml = 0,

        /// <summary>
        /// Stl node
        /// </summary>
        eStl,

        /// <summary>
        /// Assembly node
        /// </summary>
        eAssembly,

        /// <summary>
        /// Gcvf node
        /// </summary>
        eGcvf,

        /// <summary>
        /// Unknown node
        /// </summary>
        eUnknown
    }
}
