namespace PJService.Data
{
    /// <summary>
    /// An enum to say what is what
    /// </summary>
    public enum GingivaVsTeethResult
    {
        /// <summary>
        /// Model1 is JAW
        /// </summary>
        JawIsModel1,

        /// <summary>
        /// Model1 is Teeth
        /// </summary>
        TeethIsModel1,

        /// <summary>
        /// Failed
        /// </summary>
        Failure,

        /// <summary>
        /// End of enum
        /// </summary>
        EndOfEnum
    }
}
