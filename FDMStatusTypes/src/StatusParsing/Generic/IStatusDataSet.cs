namespace FDMStatusTypes.StatusParsing.Generic
{
    /// <summary>
    /// A data set of status file data.
    /// </summary>
    public interface IStatusDataSet
    {
        /// <summary>
        /// Get a named status row.
        /// </summary>
        IStatusRow GetRow(string name);


        /// <summary>
        /// Get a named indexed collection of status rows.
        /// </summary>
        IStatusRowIndexedCollection GetList(string name);
    }
}
