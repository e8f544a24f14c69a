/*
 * Holds the odometer, in-head material and product identity values read from the single row of a
 * Mariner table in a DataSet, and exposes them as read-only strings. Values start empty, are
 * replaced in one pass by ParseMarinerStatus, and can be dumped as a labelled text block for
 * tracing. Everything stays as text; no conversion to numbers happens here.
 */
using System.Collections.Concurrent;
using System.Data;
using System.Text;

namespace ModelServerTypes
{
    public partial class MSTrace
    {
        #region MarinerStatus
        /// <summary>
        /// Nested as private, so only MSTrace code can create or read it.
        /// </summary>
        private class MarinerStatus
        {
            private string _runTimeOdometer;        // db integer msec 
            private string _buildTimeOdometer;      // db integer msec 
            private string _tipTimeOdometer;        // db integer msec  
            private string _modelInHead;            // db integer mm  
            private string _modelInHead2;           // db integer mm  
            private string _supportInHead;          // db integer mm  
            private string _supportInHead2;         // db integer mm  
            private string _productSerialNumber;
            private string _productVersion;


            /// <summary>
            /// Every field starts as an empty string rather than null, so DumpMarinerStatus and the
            /// getters return empty text before any parse.
            /// </summary>
            private void Initialize()
            {
                _runTimeOdometer = "";
                _buildTimeOdometer = "";
                _tipTimeOdometer = "";
                _modelInHead = "";
                _modelInHead2 = "";
                _supportInHead = "";
                _supportInHead2 = "";
                _productSerialNumber = "";
                _productVersion = "";
            }

            public MarinerStatus()
            {
                Initialize();
            }

            /// <summary>
            /// Writes a header and then one labelled line per field, using whatever values the last
            /// parse left.
            /// </summary>
            public string DumpMarinerStatus()
            {
                StringBuilder retStr = new StringBuilder();
                retStr.AppendLine("--- Extracted Mariner Information ---");
                retStr.AppendLine("runTimeOdometer: " + _runTimeOdometer);
                retStr.AppendLine("buildTimeOdometer: " + _buildTimeOdometer);
                retStr.AppendLine("tipTimeOdometer: " + _tipTimeOdometer);
                retStr.AppendLine("modelInHead: " + _modelInHead);
                retStr.AppendLine("modelInHead2: " + _modelInHead2);
                retStr.AppendLine("supportInHead: " + _supportInHead);
                retStr.AppendLine("supportInHead2: " + _supportInHead2);
                retStr.AppendLine("productSerialNumber: " + _productSerialNumber);
                retStr.AppendLine("productVersion: " + _productVersion);
                return retStr.ToString();
            }

            /// <summary>
            /// Reads only the first row of the table named Mariner. If the table is absent, the
            /// collection indexer yields null and the row access throws; an empty table throws on
            /// Rows[0]. Both failures happen before any field is assigned, so the previous values
            /// survive. How missing or null columns are handled is left to ParseValueString.
            /// </summary>
            public void ParseMarinerStatus(DataSet ds)
            {
                DataRow marinerRow = ds.Tables["Mariner"].Rows[0];
                _runTimeOdometer = ParseValueString(marinerRow, "runTimeOdometer");
                _buildTimeOdometer = ParseValueString(marinerRow, "buildTimeOdometer");
                _tipTimeOdometer = ParseValueString(marinerRow, "tipTimeOdometer");
                _modelInHead = ParseValueString(marinerRow, "modelInHead");
                _modelInHead2 = ParseValueString(marinerRow, "modelInHead2");
                _supportInHead = ParseValueString(marinerRow, "supportInHead");
                _supportInHead2 = ParseValueString(marinerRow, "supportInHead2");
                _productSerialNumber = ParseValueString(marinerRow, "productSerialNumber");
                _productVersion = ParseValueString(marinerRow, "productVersion");

            }

            /// <summary>
            /// Getters return the raw strings with no unit conversion; the units are the ones noted
            /// beside the fields.
            /// </summary>
            public string PartTipOdometer
            {
                get { return _tipTimeOdometer; }
            }

            public string RunOdometer
            {
                get { return _runTimeOdometer; }
            }

            public string BuildOdometer
            {
                get { return _buildTimeOdometer; }
            }

            public string ProductSerialNumber
            {
                get { return _productSerialNumber; }
            }

            public string ProductVersionNumber
            {
                get { return _productVersion; }
            }

            public string ModelInHead
            {
                get { return _modelInHead; }
            }
            public string ModelInHead2
            {
                get { return _modelInHead2; }
            }
            public string SupportInHead
            {
                get { return _supportInHead; }
            }
            /// <summary>
            /// Returns the second support-in-head value, paired with SupportInHead the same way
            /// ModelInHead2 pairs with ModelInHead.
            /// </summary>
            public string SuppportInHead2
            {
                get { return _supportInHead2; }
            }

        }
        #endregion
    } // MSTrace class
}
