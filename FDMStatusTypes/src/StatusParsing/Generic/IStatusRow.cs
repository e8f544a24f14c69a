using System;

namespace FDMStatusTypes.StatusParsing.Generic
{
    /// <summary>
    /// Parsed data at a specific timeline instance data.
    /// </summary>
    public interface IStatusRow
    {
        /// <summary>
        /// Row has the data column.
        /// </summary>
        bool HasColumn(string name);

        /// <summary>
        /// Get string value at row / column index.
        /// </summary>
        string GetStringValue(string column);

        /// <summary>
        /// Get integer value at row / column index.
        /// </summary>
        int GetIntValue(string column);

        // <summary>
        // Get time span in value.
        // <summary>
        System.Nullable<int> GetTimeInMinValue(string column);

        /// <summary>
        /// Get boolean value at row / column index.
        /// </summary>
        bool GetBooleanValue(string column);

        /// <summary>
        /// Get double value at row / column index.
        /// </summary>
        double GetDoubleValue(string column);

        /// <summary>
        /// Get DateTime value at row / column index.
        /// </summary>
        Nullable<DateTime> GetDateTimeValue(string column);

        /// <summary>
        /// Get float value at row / column index.
        /// </summary>
        float GetFloatValue(string column);
    }
}
