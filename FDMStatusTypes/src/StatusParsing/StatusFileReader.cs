/*
 * Wraps one raw status file for a printer and exposes its parsed content as a status data set.
 * Parsing is deferred: a Lazy builds the object factory the first time DataSet, SaveXML or
 * Validate needs it, reading the whole file once with carriage returns removed. SaveXML writes the
 * parsed objects to an XML file holding an inline schema followed by the content, and Validate
 * runs the factory's own checks. Both return ParsingError and hand back the exception instead of
 * throwing. Dispose deletes the underlying status file, logging any failure.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using FDMStatusTypes.FileIO;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Transformations;
using NLog;

namespace FDMStatusTypes.StatusParsing
{
    public class StatusFileReader : IStatusDataSetSource, IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IInputFile _statusFile;
        private readonly IContentParserFactory _parserFactory;
        private readonly string _ipAddress;
        private readonly string _printerName;
        private readonly string _printerType;
        /// <summary>
        /// Built with the Lazy(Func) constructor, so it is thread-safe and an exception from
        /// ParseObjects is cached and rethrown on later accesses without rereading the file.
        /// </summary>
        private readonly System.Lazy<StatusFileObjectFactory> _factory;

        public StatusFileReader(IContentParserFactory parserFactory, IInputFile sFile, string ipAddress, string printerName, string printerType)
        {
            _parserFactory = parserFactory;
            _statusFile = sFile;
            _ipAddress = ipAddress;
            _printerName = printerName;
            _printerType = printerType;
            _factory = new Lazy<StatusFileObjectFactory>(ParseObjects);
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

        /// <summary>
        /// Not guarded by Valid; on an invalid file the first access throws from OpenStream through
        /// the Lazy.
        /// </summary>
        public IStatusDataSet DataSet
        {
            get { return _factory.Value; }
        }

        public bool Valid
        {
            get { return _statusFile.Valid; }
        }

        public string XmlFileName
        {
            get { return _statusFile.FullName; }
        }

        /// <summary>
        /// Disposing removes the input file itself, so it belongs after the content has been parsed
        /// or saved; a failed delete is logged with the printer name and address and not rethrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _statusFile.Delete();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error trying to delete file for:" + _statusFile.FullName + " " + _printerName + " " + _ipAddress);
            }
        }

        /// <summary>
        /// Opens the input stream twice: once to look for "quantum" in the first lines, then again
        /// with the chosen encoding. The caller owns and must dispose the returned reader. An
        /// invalid file throws instead of returning.
        /// </summary>
        private StreamReader OpenStream()
        {
            if (_statusFile.Valid)
            {
                // look for quantum and choose a reader based on that
                bool newFormat = false;
                using (var reader = new StreamReader(_statusFile.CreateInputStream()))
                {
                    // Only the first ten lines are probed; a match further down leaves the file
                    // read as UTF-8.
                    for (int i = 0; i < 10; i++)
                    {
                        if (reader.EndOfStream)
                            break;

                        string line = reader.ReadLine();
                        // IndexOf with a string argument is a case-sensitive, culture-aware
                        // search, so "Quantum" in another case does not switch the encoding.
                        if (!string.IsNullOrEmpty(line) && line.IndexOf("quantum") >= 0)
                        {
                            newFormat = true;
                            break;
                        }
                    }
                }

                // A fresh stream is needed because the probing reader has consumed and disposed
                // the first one.
                return new StreamReader(_statusFile.CreateInputStream(), newFormat ? Encoding.GetEncoding("windows-1252") : Encoding.UTF8);
            }

            throw new Exception(string.Format("MSNEW: StatusFileReader: Status File does not exist for {0}: [{1}]", _printerName, _statusFile.FullName));
        }

        private string AllContent()
        {
            using (var reader = OpenStream())
            {
                // Removing every carriage return turns CRLF line endings into plain LF before the
                // factory sees the text.
                return reader.ReadToEnd().Replace("\r", "");
            }
        }

        private StatusFileObjectFactory ParseObjects()
        {
            return new StatusFileObjectFactory(_parserFactory, _ipAddress, _printerName, AllContent());
        }

        /// <summary>
        /// sPath is the output XML path. An invalid file returns ParsingError with parsingError
        /// left null and is never parsed; parse or write failures return ParsingError with the
        /// exception.
        /// </summary>
        public StsFileStatus SaveXML(string sPath, out System.Exception parsingError)
        {
            StsFileStatus sts = StsFileStatus.Success;

            try
            {
                parsingError = null;

                if (!Valid)
                {
                    Logger.Error("MSNEW: status file is not valid: {0} {1} {2}", _ipAddress, _printerName, _statusFile);
                    return StsFileStatus.ParsingError;
                }

                // 1) Save config file for debugging
                SaveAsXml(sPath, this._factory.Value);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, string.Format("MSNEW: Exception in StatusFileReader.SaveXML: {0} {1} {2}", _ipAddress, _printerName, _statusFile));
                sts = StsFileStatus.ParsingError;
                parsingError = ex;
            }
         
            return sts;
        }

        public StsFileStatus Validate(out System.Exception parsingError)
        {
            StsFileStatus sts = StsFileStatus.Success;

            try
            {
                parsingError = null;

                if (!Valid)
                {
                    Logger.Error("MSNEW: status file is not valid: {0} {1} {2}", _ipAddress, _printerName, _statusFile);
                    return StsFileStatus.ParsingError;
                }
                // Forces parsing through the Lazy first, so a parse failure lands in the catch
                // below just like a validation failure.
                _factory.Value.Validate();
            }
           catch (System.Exception ex)
            {
                Logger.Error(ex, string.Format("MSNEW: Exception in StatusFileReader.Validate: {0} {1} {2}", _ipAddress, _printerName, _statusFile));
                sts = StsFileStatus.ParsingError;
                parsingError = ex;
            }
            return sts;

        }


        /// <summary>
        /// The casts assume the factory returns these concrete types for each context; a mismatch
        /// throws InvalidCastException, which SaveXML catches. Sections are written in the same
        /// order in the schema and in the content.
        /// </summary>
        private static void SaveAsXml(string sPath, StatusFileObjectFactory factory)
        {
            var generalObj = (StatusFileObject) factory.GetObject(ContextType.General);
            var cassetteObj = (StatusFileCassette) factory.GetObject(ContextType.Cassette);
            var prevjobObj = (StatusFileObject) factory.GetObject(ContextType.PreviousJob);
            var curjobObj = (StatusFileObject) factory.GetObject(ContextType.CurrentJob);
            var queuejobObj = (StatusFileQueue) factory.GetObject(ContextType.Queue);
            var machineObj = (StatusFileObject) factory.GetObject(ContextType.Machine);
            var extractedObj = (StatusFileObject) factory.GetObject(ContextType.Extracted);


            // This XmlTextWriter constructor creates the file at sPath, replacing any existing
            // one.
            using (XmlTextWriter sw = new XmlTextWriter(sPath, Encoding.UTF8))
            {
                sw.Formatting = Formatting.Indented;

                // Root element; the schema and all content sections are its children, closed by
                // the final WriteEndElement.
                sw.WriteStartElement("Status");

                // 2) Write schema - from xempty
                sw.WriteStartElement("xs:schema");
                sw.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");

                sw.WriteStartElement("xs:element");
                sw.WriteAttributeString("name", "Status");

                sw.WriteStartElement("xs:complexType");
                sw.WriteStartElement("xs:choice");
                sw.WriteAttributeString("maxOccurs", "unbounded");

                // Each section becomes one allowed child of the unbounded xs:choice inside the
                // Status element definition.
                WriteObjectSchema(sw, extractedObj);
                WriteObjectSchema(sw, generalObj);
                WriteObjectSchema(sw, machineObj);
                WriteListObjectSchema(sw, cassetteObj);
                WriteObjectSchema(sw, curjobObj);
                WriteObjectSchema(sw, prevjobObj);
                WriteListObjectSchema(sw, queuejobObj);

                // Closes xs:choice, xs:complexType, xs:element and xs:schema, in that order.
                sw.WriteEndElement();
                sw.WriteEndElement();
                sw.WriteEndElement();
                sw.WriteEndElement();

                // Content follows the schema as siblings under Status, using the same XmlName
                // values the schema declared.
                WriteObjectContent(sw, extractedObj);
                WriteObjectContent(sw, generalObj);
                WriteObjectContent(sw, machineObj);
                WriteListContent(sw, cassetteObj);
                WriteObjectContent(sw, curjobObj);
                WriteObjectContent(sw, prevjobObj);
                WriteListContent(sw, queuejobObj);

                sw.WriteEndElement();
            }
        }

        private static void WriteObjectContent(XmlTextWriter sw, StatusFileObject obj)
        {
            obj.WriteXmlContent(obj.XmlName, sw);
        }

        private static void WriteListContent(XmlTextWriter sw, StatusFileListObject listObj)
        {
            listObj.WriteXmlContent(listObj.XmlName, listObj.XmlElementName, sw);
        }

        /// <summary>
        /// Declares the list element, a sequence of item elements named XmlElementName, and then
        /// the item's fields; the five end calls close them in reverse order.
        /// </summary>
        private static void WriteListObjectSchema(XmlTextWriter sw, StatusFileListObject listObj)
        {
            sw.WriteStartElement("xs:element");
            sw.WriteAttributeString("name", listObj.XmlName);

            sw.WriteStartElement("xs:complexType");

            sw.WriteStartElement("xs:sequence");

            sw.WriteStartElement("xs:element");
            sw.WriteAttributeString("name", listObj.XmlElementName);

            sw.WriteStartElement("xs:complexType");

            listObj.WriteXmlSchema(sw);

            sw.WriteEndElement();

            sw.WriteEndElement();

            sw.WriteEndElement();

            sw.WriteEndElement();

            sw.WriteEndElement();
        }

        /// <summary>
        /// Declares a single object element whose complex type holds the fields that the object
        /// writes itself.
        /// </summary>
        private static void WriteObjectSchema(XmlTextWriter sw, StatusFileObject obj)
        {
            sw.WriteStartElement("xs:element");
            sw.WriteAttributeString("name", obj.XmlName);

            sw.WriteStartElement("xs:complexType");

            obj.WriteXmlSchema(sw);

            sw.WriteEndElement();

            sw.WriteEndElement();
        }

        /// <summary>
        /// Gives a short "[name, address]" label for the printer.
        /// </summary>
        public override string ToString()
        {
            return "[" + _printerName + ", " + _ipAddress + "]";
        }
    }
}
