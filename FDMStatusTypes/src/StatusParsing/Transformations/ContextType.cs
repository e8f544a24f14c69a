using System.Collections.Generic;
using System.Linq;

namespace FDMStatusTypes.StatusParsing.Transformations
{
    /// <summary>
    /// The context of the status element named "el"
    /// </summary>
    public enum ContextType
    {
        /// <summary>
        /// General status of the printer.
        /// </summary>
        General,

        /// <summary>
        /// Machine level key-values
        /// </summary>
        Machine,

        /// <summary>
        /// Details of cassette on a particular model.
        /// </summary>
        Cassette,

        /// <summary>
        /// Details of job on a particular model.
        /// </summary>
        Job,

        /// <summary>
        /// Details of the spool on a particular model.
        /// </summary>
        Spool,

        /// <summary>
        /// The Queue job listing for a model.
        /// </summary>
        Queue,

        /// <summary>
        /// The previous job properties
        /// </summary>
        PreviousJob,

        /// <summary>
        /// The current or other job properties
        /// </summary>
        CurrentJob,

        /// <summary>
        /// Not from the array, but from a value calculated from rows
        /// </summary>
        Extracted
    }
}
