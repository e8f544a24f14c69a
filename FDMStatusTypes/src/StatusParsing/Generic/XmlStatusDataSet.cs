using System.Data;
using System.IO;

namespace FDMStatusTypes.StatusParsing.Generic
{
    /// <summary>
    /// Wrapper for status DataSet.  The data set is read in from the provided
    /// filename.
    /// </summary>
    public class XmlStatusDataSet : IStatusDataSet
    {
        private readonly DataSet _dataSet;

        public XmlStatusDataSet(string xmlFileName)
        {
            _dataSet = Load(xmlFileName);
        }

        // uses the tables property of dataset class to return an XmLStatusRow out of the one that is
        // argument name. 
        public IStatusRow GetRow(string name)
        {
            // A missing table and an empty table both give null, so callers must check for null
            // before reading.
            if (!_dataSet.Tables.Contains(name) || _dataSet.Tables[name].Rows.Count <= 0)
            {
                return null;
            }

            // builds xmlstatus row out of the element at the set of rows corresponding to the argument name at index 0.
            return new XmlStatusRow(_dataSet.Tables[name].Rows[0]);
        }

        public IStatusRowIndexedCollection GetList(string name)
        {
            if (!_dataSet.Tables.Contains(name) || _dataSet.Tables[name].Rows.Count <= 0)
            {
                return null;
            }

            return new XmlStatusRowIndexedCollection(_dataSet.Tables[name].Rows);
        }

        private static DataSet Load(string xmlfilename)
        {
            // creates dataset for status and loads it from the file stream.
            var ds = new DataSet("Status");
            // The file is opened only for the read and closed before returning, so the data set
            // holds no handle on it.
            using (var fs = File.OpenRead(xmlfilename))
            {
                ds.ReadXml(fs);
            }
            return ds;
        }
    }
}
