using System;
using System.IO;
using System.Threading;
using System.Xml;
using NLog;

namespace FDMStatusTypes.StatusParsing.Generic
{
    /// <summary>
    /// IStatusDataSetSource implementation that reads from a status XML file.  
    /// </summary>
    public class XmlFileDataSource : IStatusDataSetSource, IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly string _currentModelerIp;
        private readonly string _currentModelerName;
        private readonly string _printerType;
        private readonly FileInfo _xmlFileName;
        // XmlDocument object that represents a part of the xml document
        public XmlDocument _xmlStatus;
        // creating an instance of XmlStatusDataSet at a deferred time.
        private readonly Lazy<XmlStatusDataSet> _dataset;
        
        
        public XmlFileDataSource(string xmlFileName, string printerIp, string printerName, string printerType)
        {
            _xmlFileName = new FileInfo(xmlFileName);
            _currentModelerIp = printerIp;
            _currentModelerName = printerName;
            _printerType = printerType;
            // The file is not read until DataSet is first touched, and ExecutionAndPublication
            // ensures that concurrent callers parse it only once.
            _dataset = new Lazy<XmlStatusDataSet>(() => new XmlStatusDataSet(xmlFileName), LazyThreadSafetyMode.ExecutionAndPublication); // creating deferred instance of xmlstatusdataset
        }

        
        public XmlFileDataSource(string xmlFileName, string printerIp, string printerName, string printerType, XmlDocument status)
        {
            _xmlFileName = new FileInfo(xmlFileName);
            _currentModelerIp = printerIp;
            _currentModelerName = printerName;
            _printerType = printerType;
            _dataset = new Lazy<XmlStatusDataSet>(() => new XmlStatusDataSet(xmlFileName), LazyThreadSafetyMode.ExecutionAndPublication); // deferred instance of xmlstatusdataset
            // The passed document is only stored; DataSet still reads the file from disk, not this
            // document.
            _xmlStatus = status;
        }
        
        // Tells what the current modeler IP and name and printerType are.
        
        public string CurrentModelerIp 
        {
            get { return _currentModelerIp; }
        }

        public string CurrentModelerName
        {
            get { return _currentModelerName; }
        }

        public string PrinterType
        {
            get { return _printerType; }
        }

        // Gets the xmldataset that was derived in the constructor.
        public IStatusDataSet DataSet
        {
            // The first access can throw if the file is missing or is not valid XML; use Valid to
            // check beforehand.
            get { return _dataset.Value; }
        }

        // Determines if the xmlstatus is valid. 
        public bool Valid
        {
            // FileInfo caches its state when first queried, so Exists and Length can show a stale
            // view of the file.
            get { return _xmlFileName.Exists && _xmlFileName.Length > 0; }
        }

        public string XmlFileName
        {
            get { return _xmlFileName.FullName; }
        }
        // deletes the underlying file.
        public void Dispose()
        {
            // Disposing deletes the status file itself; a failure is logged and swallowed, so
            // Dispose never throws.
            try
            {
                File.Delete(_xmlFileName.FullName);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error trying to delete file for:" + _xmlFileName
                                 + " " + _currentModelerName + " " + _currentModelerIp);
            }
        }

        public override string ToString()
        {
            return "[" + _currentModelerName + ", " + _currentModelerIp + "]";
        }
    }
}
