using System;

namespace FDMStatusTypes.StatusParsing.Transformations
{
    /// <summary>
    /// The decoded data type of the value named "el".
    /// </summary>
    public enum ValueDataType
    {
        /// <summary>
        /// alphanumeric e.g. "abcdef"
        /// </summary>
        String,

        /// <summary>
        /// floating value with 6 digits after the dot
        /// </summary>
        Float6,

        /// <summary>
        /// floating value with 3 digits after the dot
        /// </summary>
        Float3,

        /// <summary>
        /// a point in time like 12.02.2016/17:25:35
        /// </summary>
        DateTime,

        /// <summary>
        /// a date like 12.02.2016
        /// </summary>
        Date,

        /// <summary>
        /// a time like 17:25:35
        /// </summary>
        Time,

        /// <summary>
        /// the content of a binary file, independent of binary file type
        /// </summary>
        Binary,

        /// <summary>
        /// Serial Number (hex)
        /// </summary>
        SerialNumber,

        /// <summary>
        /// 4bit per hex digit packed BCD
        /// </summary>
        Pack
    };
}
