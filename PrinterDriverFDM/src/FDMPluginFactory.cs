/*
 * Builds the FDM printer driver from service configuration, together with a nested client that
 * passes most printer operations to the static FDMPrinterAPI with fixed socket timeouts.
 * CreateDriver reads three optional boolean driver properties and treats a missing value as false.
 * These choose whether status recording starts, which parser factory the client uses, and whether
 * status is fetched through the XML path. GetStatus fetches raw status data and turns it into a
 * printer status item, using either the multi-extruder helper or the standard status-file helper
 * depending on printer type. CreatePrinterList returns a printer list tagged "FDM".
 */
using System;
using System.Net;
using System.Xml;
using CommServerClient;
using CommServerClient.Rpc;
using FDMStatusTypes;
using FDMStatusTypes.MultiExtruderStatusFile;
using FDMStatusTypes.StatusParsing.Generic;
using FDMStatusTypes.StatusParsing.Utility;
using PrinterDriverFDM.Facade;
using PrinterService;
using PrinterService.Config;
using PrinterService.Exceptions;
using PrinterService.Facade;
using PrinterService.Factory;
using PrinterService.Protobuf;

namespace PrinterDriverFDM
{
    public class FDMPluginFactory : AbstractPluginFactory
    {
        /// <summary>
        /// Timeouts are in seconds, as the named receiveTimeoutInSec/sendTimeoutInSec arguments
        /// show. Each call passes the receive timeout first and the send timeout second.
        /// </summary>
        private const int DefaultSocketTimeout = 30;
        private const int DefaultLongSocketTimeout = 60;

        /// <summary>
        /// These are key names for the "FDM" driver section of the config. Because of nameof, each
        /// key's text equals the constant's own name.
        /// </summary>
        private const string StatusRecordingEnabled = nameof(StatusRecordingEnabled);
        private const string UseOriginalParser = nameof(UseOriginalParser);
        private const string UseXmlStatus = nameof(UseXmlStatus);
        private const string FirmwareTableRefreshPeriodDays = nameof(FirmwareTableRefreshPeriodDays);
        private const string FirmwareMaintRefreshPeriodDays = nameof(FirmwareMaintRefreshPeriodDays);
        private const string StatusUpdateTimeout = nameof(StatusUpdateTimeout);

        /// <summary>
        /// The parser factory and the XML-source flag are fixed at construction, so every status
        /// call made by one instance behaves the same way.
        /// </summary>
        private class CommServerClientImpl : ICommServerClient
        {
            private readonly IContentParserFactory _parserFactory;
            private readonly bool _useXmlSource;

            public CommServerClientImpl(bool statusRecordingEnabled, bool useOriginalParser, bool useXmlSource)
            {
                // Recording starts as a side effect of constructing the client, so it is active as
                // soon as CreateDriver has built the driver.
                if (statusRecordingEnabled)
                {
                    FDMPrinterAPI.StartStatusRecording();
                }

                _parserFactory = useOriginalParser ? FDMPrinterAPI.OriginalParserFactory : FDMPrinterAPI.ReplacementParserFactory;
                _useXmlSource = useXmlSource;
            }

            /// <summary>
            /// Returns true for a null or empty model, the neutral type string, or a model that
            /// PrinterGender rejects and that also parses to a type with an empty type string. For
            /// example, an empty model gives true, and a model that PrinterGender accepts gives
            /// false.
            /// </summary>
            private static bool IsNeutralModel(string model)
            {
                if (!string.IsNullOrEmpty(model) && !model.Equals(PrinterTypes.neutral.ToPrinterTypeString()))
                {                    
                    if (PrinterGender.IsModelValid(model))
                    {
                        return false;
                    }

                    // A parse result whose type string is empty means the model was not
                    // recognised, and such a model counts as neutral.
                    var printerType = PrinterTypesExtensions.Parse(model);
                    if (!string.IsNullOrEmpty(printerType.ToPrinterTypeString()))
                    {
                        return false;
                    }                    
                    return true;
                }

                return true;
            }

            public bool CouldBeReached(string ipAddress)
            {
                return FDMPrinterAPI.CouldBeReached(ipAddress);
            }

            public bool IsSupportedModel(string model)
            {
                // Create printer only for supported models
                return !IsNeutralModel(model);
            }

            public void GetCameraImage(string ipAddress, string cameraImageFilename)
            {
                // Receive waits up to 60 s and send up to 30 s.
                FDMPrinterAPI.GetCameraImage(ipAddress, cameraImageFilename, receiveTimeoutInSec: DefaultLongSocketTimeout,
                    sendTimeoutInSec: DefaultSocketTimeout);
            }

            public void GetCameraImage(string ipAddress, string cameraImageFilename, int camera)
            {
                FDMPrinterAPI.GetCameraImage(ipAddress, cameraImageFilename, camera, DefaultLongSocketTimeout,
                    DefaultSocketTimeout);
            }

            public void SendCMB(string ipAddress, string CMBFilename, string username, string jobname)
            {
                // Both directions use the long 60 s timeout here. The same holds for the upgrade,
                // license and setup-code sends.
                FDMPrinterAPI.SendCMB(ipAddress, CMBFilename, username, jobname, null,
                    DefaultLongSocketTimeout, DefaultLongSocketTimeout);
            }

            public void SendUPG(string ipAddress, string upgFilename, string username)
            {
                FDMPrinterAPI.SendUPG(ipAddress, upgFilename, username, null,
                    DefaultLongSocketTimeout, DefaultLongSocketTimeout);
            }

            public void SendLicenseFile(string ipAddress, string licFilename, string username)
            {
                FDMPrinterAPI.SendLicenseFile(ipAddress, licFilename, username, null,
                    DefaultLongSocketTimeout, DefaultLongSocketTimeout);
            }

            public void SendSetupCode(string ipAddress, string setupCode, string username)
            {
                FDMPrinterAPI.SendSetupCode(ipAddress, setupCode, username, null,
                    DefaultLongSocketTimeout, DefaultLongSocketTimeout);
            }

            public void GetConfig(string ipAddress, string configFilename)
            {
                FDMPrinterAPI.GetConfig(ipAddress, configFilename, DefaultLongSocketTimeout,
                     DefaultSocketTimeout);
            }

            public void DeleteFromQueue(string ipAddress, string jobOwner, string jobID, int modCount)
            {
               // Queue edits use the short 30 s timeout in both directions, and modCount is passed
               // through unchanged.
               FDMPrinterAPI.DeleteFromQueue(ipAddress, jobOwner, jobID, modCount,
                    DefaultSocketTimeout, DefaultSocketTimeout);
            }

            public void ReorderQueue(string ipAddress, string jobOwner, string jobID, int newIndex, int modCount)
            {
                FDMPrinterAPI.ReorderQueue(ipAddress, jobOwner, jobID, newIndex, modCount, DefaultSocketTimeout, DefaultSocketTimeout);
            }

            public void GetJobLog(string ipAddress, string joblogFilename)
            {
                FDMPrinterAPI.GetJobLog(ipAddress, joblogFilename, DefaultLongSocketTimeout,
                                 DefaultSocketTimeout);
            }

            public string GetJobHistoryFile(string ipAddress, string jobDetailedHistoryId)
            {
                return FDMPrinterAPI.GetJobHistoryFile(ipAddress, jobDetailedHistoryId, DefaultLongSocketTimeout, DefaultSocketTimeout);
            }

            public void DeleteJobHistory(string ipAddress, string user)
            {
                FDMPrinterAPI.DeleteJobHistory(ipAddress, user, DefaultLongSocketTimeout, DefaultSocketTimeout);
            }

            public void Pause(string ipAddress, string user)
            {
                FDMPrinterAPI.Pause(ipAddress, user, DefaultLongSocketTimeout, DefaultSocketTimeout);
            }

            public void SetStandByMode(string ipAddress, string user, StandByMode mode)
            {
                FDMPrinterAPI.SetStandByMode(ipAddress, user, mode, DefaultLongSocketTimeout, DefaultSocketTimeout);
            }

            public void GetStatusFile(string ipAddress, string printerName, string statusFilename)
            {
                // The status XML is saved using whichever parser factory was chosen in the
                // constructor.
                FDMPrinterAPI.SaveStatusXmlIntoFile(_parserFactory, ipAddress, printerName, statusFilename,
                    DefaultLongSocketTimeout, DefaultSocketTimeout);
            }

            public dynamic GetStatus(string ipAddress, string name)
            {
                try
                {
                    // A malformed or null address throws here, and the generic catch below turns
                    // that into a GetPrinterStatusException.
                    var ip = IPAddress.Parse(ipAddress);
                    // The result is dynamic, so PrinterType and _xmlStatus are resolved at
                    // runtime. A source lacking them fails with a binder exception, which is also
                    // wrapped below.
                    dynamic twoExtrData = GetStatusInternal(ipAddress, name);
                    string printerTypeName = twoExtrData.PrinterType;
                    var type = PrinterTypesExtensions.Parse(printerTypeName);

                    // Tarpon-class models take the multi-extruder path, which is fed the source's
                    // XmlDocument. All other models go through FDMStatusFile with the source
                    // object itself.
                    if (SpdqUtils.IsModelerTarponClass(printerTypeName))
                    {
                        XmlDocument xmlStatus = twoExtrData._xmlStatus;
                        var fileName = "";
                        var tempExtrData = MultiExtruderFDMStatusFile.CreatePrinterStatusItem(type, name, fileName, ip, false);
                        MultiExtruderFDMStatusFile.UpdatePrinterStatusFromStatusSource(tempExtrData, xmlStatus, fileName, true);
                        return tempExtrData;
                    }

                    var extrData = FDMStatusFile.CreatePrinterStatusItem(type, name, "", ip, false);
                    FDMStatusFile.UpdatePrinterStatusFromStatusSource(extrData, twoExtrData, true);
                    return extrData;
                }
                catch (StatusProcessingException)
                {
                    // StatusProcessingException is rethrown as is, keeping its type and stack
                    // trace, so it is not wrapped by the catch below.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure is wrapped, keeping the original message and the original
                    // exception as the inner exception.
                    throw new GetPrinterStatusException(ex.Message, ex);
                }
            }

            private IStatusDataSetSource GetStatusInternal(string ipAddress, string printerName)
            {
                // Both status paths use the short 30 s timeout for send and receive, unlike
                // GetStatusFile, which allows a 60 s receive.
                if (_useXmlSource)
                {
                    return FDMPrinterAPI.GetStatusViaXml(_parserFactory, ipAddress, printerName, DefaultSocketTimeout, DefaultSocketTimeout);
                }
                
                return FDMPrinterAPI.GetStatus(_parserFactory, ipAddress, printerName, DefaultSocketTimeout,
                    DefaultSocketTimeout);
                
            }
        }

        public override IPrinterDriver CreateDriver(IPrinterServiceConfig config)
        {
            // The ?? false below shows these property lookups can return null when a property is
            // absent.
            var useOriginalParser = config.GetDriverBoolProperty("FDM", UseOriginalParser);
            var statusRecordingEnabled = config.GetDriverBoolProperty("FDM", StatusRecordingEnabled);
            var useXmlSource = config.GetDriverBoolProperty("FDM", UseXmlStatus);
            // PollingInterval is read as minutes and ImageCacheTimeToLiveInSec as seconds. The
            // three double properties are passed through exactly as the config returns them.
            return new PrinterDriverFDM(new CommServerClientImpl(statusRecordingEnabled ?? false, useOriginalParser ?? false, useXmlSource ?? false), new Filesystem(),
                TimeSpan.FromMinutes(config.PollingInterval),
                TimeSpan.FromSeconds(config.ImageCacheTimeToLiveInSec),
                config.GetDriverDoubleProperty("FDM", FirmwareTableRefreshPeriodDays),
                config.GetDriverDoubleProperty("FDM", FirmwareMaintRefreshPeriodDays),
                config.GetDriverDoubleProperty("FDM", StatusUpdateTimeout));
        }

        public override IPrinterList CreatePrinterList(int daysToStoreCachedPrinter)
        {
            return new PrinterList(new Clock(), "FDM", daysToStoreCachedPrinter);
        }
    }
}
