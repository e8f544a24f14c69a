using System;
using System.Data;
using System.Globalization;
using FDMStatusTypes.StatusParsing.Transformations;
using NLog;

namespace FDMStatusTypes.StatusParsing.Generic
{
    /// <summary>
    /// Wrapper for status row.
    /// </summary>
    public class XmlStatusRow : IStatusRow
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly DataRow _row;

        internal XmlStatusRow(DataRow row)
        {
            // from a DataRow associated with a DataTable as its Rows value
            _row = row;
        }

        public bool HasColumn(string name)
        {
            return _row.Table.Columns.Contains(name);
        }
        
        public string GetStringValue(string column)
        {
            // return an empty string if _row is null
            //       or if _row.Table doesn't contain a column by this name.
            
            // otherwise cast the value at this column in this row to a string and return it.
            if (_row == null || !_row.Table.Columns.Contains(column))
            {
                return "";
            }
            // The cast requires the stored value to be a string; a typed column would throw here
            // rather than return "".
            return _row.IsNull(column) ? "" : (string)_row[column];
        }
        
        public int? GetTimeInMinValue(string column)
        {
            // parses the string value of the column as a time in minutes.
            return StatusValuesTransformer.ParseTime(GetStringValue(column));
        }
        
        // argument: column stands for string key(I call it a column) of row item whose corresponding value we want returned
        public int GetIntValue(string column)
        {
            // Convert and return as int the value at argument column of the item in _row.
            // If column doesn't exist, we return 0.
            if (_row == null || !_row.Table.Columns.Contains(column))
            {
                return 0;
            }

            // Any value that does not parse, such as "abc" or an empty string, is logged and read
            // as 0, so callers cannot tell a bad value from a real zero.
            try
            {
                return Convert.ToInt32((string)_row[column], CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error trying to extract int value for:" + column + " value:" + _row[column]);
                return 0;
            }
        }

        public bool GetBooleanValue(string column)
        {
            // If _row item doesn't exist in the argument column,
            // then we return false.
            // We convert _row to a string value and return it as a bool value if possible.
            // if it isn't possible to convert it, we return false.
            if (_row == null || !_row.Table.Columns.Contains(column))
            {
                return false;
            }

            try
            {
                // Convert.ToBoolean on a string accepts only "True" or "False" in any case; "1" or
                // "0" falls into the catch and reads as false.
                return Convert.ToBoolean((string)_row[column], CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error trying to extract bool value for:" + column + " value:" + _row[column]);
                return false;
            }
        }

        // gets a double value HERE:
        public double GetDoubleValue(string column)
        {
            // return 0d for the arg column if row doesn't exist in this column.
            if (_row == null || !_row.Table.Columns.Contains(column))
            {
                return 0d;
            }
            
            // otherwise we convert _row to string and then output as double if possible
            // if not possible, return 0d(similar to what we do above).
            try
            {
                // The invariant culture means "1.5" parses as 1.5 whatever the machine's locale,
                // while "1,5" fails and reads as 0.
                return Convert.ToDouble((string)_row[column], CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error trying to extract double value for:" + column + " value:" + _row[column]);
                return 0d;
            }
        }

        // similar to above but no exception. 
        public DateTime? GetDateTimeValue(string column)
        {
            if (_row == null || !_row.Table.Columns.Contains(column))
            {
                return null;
            }
            // Unlike the numeric getters, nothing is caught here: the cell must already hold a
            // DateTime, otherwise the cast throws.
            return _row.IsNull(column) ? null : (DateTime?)_row[column];
        }

        // similar to above but no exception.
        public float GetFloatValue(string column)
        {
            if (_row == null || !_row.Table.Columns.Contains(column))
            {
                return 0;
            }
            // The cell must already hold a float, because unboxing a double or a string throws.
            return _row.IsNull(column) ? 0 : (float)_row[column];
        }
    }
}
