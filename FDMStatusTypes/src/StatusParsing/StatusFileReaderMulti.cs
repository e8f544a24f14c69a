/*
 * Wraps one printer's status input file and turns it, on demand, into a built status document that
 * is saved and schema-checked. The builder is created lazily on the first SaveXML or Validate
 * call, which reads the whole file and runs StatusFileMultiBuilder once. Both calls return
 * StsFileStatus.ParsingError when the file is invalid or building fails, passing any caught
 * exception through an out parameter. Status stays null until SaveXML has fetched the built
 * document, and Dispose deletes the input file.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using FDMStatusTypes.FileIO;
using FDMStatusTypes.StatusParsing.Generic;
using NLog;
using System.Threading;

namespace FDMStatusTypes.StatusParsing
{
    public class StatusFileReaderMulti
    {
        private readonly IInputFile _statusFile;
        private readonly IContentParserFactory _parserFactory;
        private readonly string _ipAddress;
        private readonly string _printerName;
        private readonly string _printerType;
        private readonly string _statusFileName;
        private readonly Lazy<StatusFileMultiBuilder> _builder;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private XmlDocument _xmlStatus;

        public StatusFileReaderMulti(IContentParserFactory parserFactory, IInputFile sFile, string statusFilename,
                                       string ipAddress, string printerName, string printerType)
        {
            _parserFactory = parserFactory;
            _statusFile = sFile;
            _statusFileName = statusFilename;
            _ipAddress = ipAddress;
            _printerName = printerName;
            _printerType = printerType;
            // ExecutionAndPublication lets only one thread run BuildStatus, and an exception from
            // it is cached and rethrown on every later access to Value, so a bad file keeps
            // failing for this instance.
            _builder = new Lazy<StatusFileMultiBuilder>(BuildStatus, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public string CurrentModelerIp
        {
            get { return _ipAddress; }
        }

        public string CurrentModelerName
        {
            get { return _printerName; }
        }

        public string PrinterType
        {
            get { return _printerType; }
        }

        public bool Valid
        {
            get { return _statusFile.Valid; }
        }

        public XmlDocument Status
        {
            get { return _xmlStatus; }
        }

        /// <summary>
        /// Deletion failures are logged and not thrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _statusFile.Delete();
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error trying to delete file for:" + _statusFile.FullName + " "+_printerName + " " + _ipAddress);
            }
        }

        private StatusFileMultiBuilder BuildStatus()
        {
            // Argument order follows the builder's constructor: file name, IP, printer name, then
            // the file text.
            return new StatusFileMultiBuilder(_statusFileName, _ipAddress, _printerName, AllContent());
        }

        private StreamReader OpenStream()
        {
            // An invalid file throws instead of yielding an empty stream, so the build fails
            // rather than parsing nothing.
            if (_statusFile.Valid)
            {
                var newStatus = _statusFile.CreateInputStream();
                return new StreamReader(newStatus, Encoding.UTF8);
            }
            throw new Exception(string.Format("MSNEW: StatusFileReader: Status File does not exist for {0}: [{1}]", _printerName, _statusFile.FullName)); 
        } 


        private string AllContent()
        {
            using (var tr = OpenStream())
            {
                // Carriage returns are removed, so CRLF line endings become LF before parsing.
                return tr.ReadToEnd().Replace("\r", "");
            }
        }

        public StsFileStatus SaveXML(string sPath, out Exception parsingError)
        {
            var state = StsFileStatus.Success;

            try
            {
                parsingError = null;
                // An invalid file returns ParsingError with parsingError left null.
                if (!Valid)
                {
                    Logger.Error("MSNEW: status file is not valid: {0} {1} {2}", _ipAddress, _printerName, _statusFile);
                    return StsFileStatus.ParsingError;
                }
                // The first access to Value runs the build; SaveUpdatedXml logs its own failures,
                // so only build failures reach the catch below.
                SaveUpdatedXml(sPath, _builder.Value);
            }
            catch (Exception e)
            {
                Logger.Error(e, string.Format("MSNEW: Exception in StatusFileReader.SaveXML: {0} {1} {2}", _ipAddress, _printerName, _statusFile));
                state = StsFileStatus.ParsingError;
                parsingError = e;
            }

            return state;
        }

        public StsFileStatus Validate(out Exception parsingError)
        {
            var state = StsFileStatus.Success;

            try
            {
                parsingError = null;
                if (!Valid)
                {
                    Logger.Error("MSNEW: status file is not valid: {0} {1} {2}", _ipAddress, _printerName, _statusFile);
                    return StsFileStatus.ParsingError;
                }
                _builder.Value.Validate();
            }
            catch (Exception e)
            {
                Logger.Error(e, string.Format("MSNEW: Exception in StatusFileReader.Validate: {0} {1} {2}", _ipAddress, _printerName, _statusFile));
                state = StsFileStatus.ParsingError;
                parsingError = e;
            }

            return state;
        }

        private void SaveUpdatedXml(string sPath, StatusFileMultiBuilder builder)
        {
            

            try
            {
                // The document is stored before saving, so Status is set even if saving or reading
                // back fails.
                var xmlDoc = builder.GetStatus();
                _xmlStatus = xmlDoc;

                var assembly = Assembly.GetExecutingAssembly();
                var settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessSchemaLocation;
                settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;

                // The file is written only when sPath's extension is exactly ".xml", compared
                // case-sensitively.
                if (Path.GetExtension(sPath) == ".xml")
                {
                    xmlDoc.Save(sPath);
                }

                // The reader opens the document's BaseURI, which is the status file name given
                // when the builder loaded the text, not sPath.
                var doc = XmlReader.Create(xmlDoc.BaseURI, settings);

                // The schema comes from a resource embedded in this assembly.
                using (var cameoSchema = assembly.GetManifestResourceStream("FDMStatusTypes.StatusParsing.MultiExtruder.MultiExtruderSchema.xsd"))
                using (var reader = XmlReader.Create(cameoSchema))
                    settings.Schemas.Add(null, reader);

                while (doc.Read()) ;

                settings.ValidationEventHandler +=
                    new ValidationEventHandler(ValidationEventHandler);
            }
            catch (Exception e)
            {
                // Any failure while saving or reading back is logged and not rethrown.
                Logger.Error(e, string.Format("MSNEW: Exception in StatusFileReader.Validate:", e.Message));
            } 
        }

        /// <summary>
        /// Logs warnings as a schema that could not be matched and every other event as a
        /// validation failure.
        /// </summary>
        private static void ValidationEventHandler(object sender, ValidationEventArgs args)
        {
            if (args.Severity == XmlSeverityType.Warning)
            {
                Logger.Error(string.Format("MSNEW: Exception in StatusFileReader.Validate: CANNOT VALIDATE XML SCHEMA, MATCHING SCHEMA NOT FOUND:" + args.Message));
            }
            else
            {
                Logger.Error(string.Format("MSNEW: Exception in StatusFileReader.Validate: CANNOT VALIDATE XML SCHEMA:" + args.Message));
            }
        }


        public override string ToString()
        {
            return "[" + this._printerName + ", " + this._ipAddress + "]";
        }

    }




}
