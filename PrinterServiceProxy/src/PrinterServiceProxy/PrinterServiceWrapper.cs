/*
 * Builds four WCF clients for a printer at one address, taking binding and endpoint settings from
 * PrinterServiceConfig.xml beside the executing assembly instead of the application's own config.
 * The constructor calls InitConnectionData, which reads the service model section once, creates
 * each client through a Create*Client method backed by GetConnectionData, hooks its channel
 * factory events to debug logging, and stores it in the services list. Open, Close and Dispose
 * then walk that list in creation order: General, Data, Connectivity, Queue. The static
 * GetMachineOnlineData is independent of any instance: it accepts only a literal IP address and
 * resolves its host name to fill an OnlineMachine.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.Xml.Linq;
using NLog;
using PrinterServiceProxy.SvcPrinter;

namespace PrinterServiceProxy
{
    public class PrinterServiceWrapper : IDisposable
    {
        /// <summary>
        /// Each member names one client, and its ToString is appended to EndpointNamePrefix to find
        /// the config endpoint, so General looks for an endpoint named EndpointForGeneral; renaming
        /// a member breaks that lookup unless the XML is renamed to match.
        /// </summary>
        private enum ePrinterServices
        {
            General,
            Data,
            Queue,
            Connectivity
        }

        /// <summary>
        /// Resolved against the directory of the executing assembly, both by
        /// GetServiceModelSectionGroup and by the Mono branch in GetConnectionData.
        /// </summary>
        private const string PrinterServiceConfigFileName = "PrinterServiceConfig.xml";
        private const string EndpointNamePrefix = "EndpointFor";
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds the clients in creation order; Open, Close and Dispose iterate only this list, so
        /// a client that is created but not added here is never opened or released.
        /// </summary>
        private List<ICommunicationObject> services;

        /// <summary>
        /// Creates the clients without opening them, so Open must be called before use; address is
        /// substituted into each endpoint's partialAddress format string.
        /// </summary>
        public PrinterServiceWrapper(string address)
        {
            services = new List<ICommunicationObject>();
            InitConnectionData(address);
        }

        /// <summary>
        /// The four client properties are assigned only in InitConnectionData and are the same
        /// objects held in services, so Dispose on the wrapper disposes them too.
        /// </summary>
        public PrinterServiceClient General { get; private set; }

        public PrinterDataClient Data { get; private set; }

        public PrinterConnectivityClient Connectivity { get; private set; }

        public PrinterQueueClient Queue { get; private set; }

        /// <summary>
        /// Shared body of every channel factory lifecycle handler; it only writes a debug line, so
        /// state changes have no other effect in this class.
        /// </summary>
        private void ChannelFactoryStateChanging(ePrinterServices printerService, CommunicationState state)
        {
            Logger.Debug("Printer service {0} is {1}.",
                printerService.ToString(),
                state.ToString());
        }

        /// <summary>
        /// List.ForEach lets an exception escape, so a failure opening one client leaves the
        /// clients after it unopened.
        /// </summary>
        public void Open()
        {
            if (services != null)
                services.ForEach(x => x.Open());
        }

        /// <summary>
        /// Each client is closed, or aborted when it is faulted or fails to close.
        /// </summary>
        public void Close()
        {
            if (services != null)
                services.ForEach(x =>
                {
                    try
                    {
                        // A faulted communication object cannot be closed gracefully, so it is
                        // aborted directly instead of attempting Close.
                        if (x.State == CommunicationState.Faulted)
                            x.Abort();
                        else
                            x.Close();
                    }
                    catch (Exception ex)
                    {
                        // Logging and aborting here keeps the exception inside the lambda, so the
                        // loop continues with the next client.
                        Logger.Warn(ex, "Failed to close printer service client.");
                        x.Abort();
                    }
                });
        }

        public static OnlineMachine GetMachineOnlineData(string uri, string printerUniqueId, string apiServiceVersion, string serverInstalledVersion)
        {
            if (String.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentNullException("uri");
            }

            // Trimming before TryParse lets surrounding whitespace pass, and DisplayName below
            // keeps this trimmed text as entered.
            uri = uri.Trim();
            IPAddress ipAddress;

            if (!IPAddress.TryParse(uri, out ipAddress))
            {
                Logger.Warn("Could not find relevant IP for server.");
                return null;
            }

            Logger.Debug("Parse the URI to IPAddress successfully.");

            IPHostEntry hostEntry;

            try
            {
                // GetIpHostEntry either returns an entry or throws; its exception is logged here
                // and becomes a null result.
                hostEntry = GetIpHostEntry(uri);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to connect to printer.");
                return null;
            }

            OnlineMachine value = new OnlineMachine()
            {
                DisplayName = uri,
                HostName = hostEntry.HostName
            };

            // Falls back to the address text when the lookup returned no host name, so HostName is
            // never blank in a returned value.
            if (String.IsNullOrWhiteSpace(value.HostName))
            {
                value.HostName = ipAddress.ToString();
            }

            value.PrinterUniqueId = printerUniqueId;

            value.ServiceVersionNumber = apiServiceVersion;

            // IP holds the parsed address's own text form, which can differ in formatting from
            // DisplayName, the trimmed input.
            value.IP = ipAddress.ToString();

            // Every returned value has SyncEnabled set to true.
            value.SyncEnabled = true;

            value.JmServerVersion = serverInstalledVersion;

            return value;
        }

        /// <summary>
        /// Tries Dns.GetHostEntry first and, if it fails, the older Dns.GetHostByName. When both
        /// fail, the first failure, wrapped with a message, is what gets thrown; the second is only
        /// logged.
        /// </summary>
        private static IPHostEntry GetIpHostEntry(string uri)
        {
            Exception ex;
            try
            {
                return Dns.GetHostEntry(uri);
            }
            catch (SocketException socketEx)
            {
                // SocketException is caught first so its ErrorCode goes into the message; the
                // general catch covers every other failure type.
                ex = new Exception($"Could not resolve host from URI. Error code {socketEx.ErrorCode}. Skipping reverse lookup...", socketEx);
            }
            catch (Exception e)
            {
                ex = new Exception("Could not resolve host from URI. Skipping reverse lookup...", e);
            }

            Logger.Warn(ex);

            try
            {
                return Dns.GetHostByName(uri);
            }
            catch (Exception e)
            {
                Logger.Warn(e, "Could not find host info. Communication to this printer won't be possible");
                // Throws the wrapped first error, not e, so the caller sees the GetHostEntry
                // failure as the cause.
                throw ex;
            }
        }

        /// <summary>
        /// Reads the section group once and passes it to the two-argument create methods, so the
        /// configuration file is parsed a single time for all four clients.
        /// </summary>
        private void InitConnectionData(String address)
        {
            // Each call captures its own enum value, so a factory's log lines name its service;
            // the handlers are attached to the ChannelFactory of the client.
            Action<ICommunicationObject, ePrinterServices> channelFactoryHandlers = (communicationObject, printerServices) =>
            {
                communicationObject.Closed += (sender, e) =>
                {
                    ChannelFactoryStateChanging(printerServices, CommunicationState.Closed);
                };
                communicationObject.Closing += (sender, e) =>
                {
                    ChannelFactoryStateChanging(printerServices, CommunicationState.Closing);
                };
                communicationObject.Faulted += (sender, e) =>
                {
                    ChannelFactoryStateChanging(printerServices, CommunicationState.Faulted);
                };
                communicationObject.Opened += (sender, e) =>
                {
                    ChannelFactoryStateChanging(printerServices, CommunicationState.Opened);
                };
                communicationObject.Opening += (sender, e) =>
                {
                    ChannelFactoryStateChanging(printerServices, CommunicationState.Opening);
                };
            };

            var serviceModelGroup = GetServiceModelSectionGroup();

            // Each client is created, given its logging handlers, then added, which fixes the
            // order later used by Open, Close and Dispose.
            General = CreateGeneralClient(address, serviceModelGroup);
            channelFactoryHandlers(General.ChannelFactory, ePrinterServices.General);
            services.Add(General);

            Data = CreateDataClient(address, serviceModelGroup);
            channelFactoryHandlers(Data.ChannelFactory, ePrinterServices.Data);
            services.Add(Data);

            Connectivity = CreateConnectivityClient(address, serviceModelGroup);
            channelFactoryHandlers(Connectivity.ChannelFactory, ePrinterServices.Connectivity);
            services.Add(Connectivity);

            Queue = CreateQueueClient(address, serviceModelGroup);
            channelFactoryHandlers(Queue.ChannelFactory, ePrinterServices.Queue);
            services.Add(Queue);
        }

        /// <summary>
        /// Opens PrinterServiceConfig.xml through ExeConfigurationFileMap as if it were an exe
        /// .config file, so it must follow the standard configuration schema with a
        /// system.serviceModel section. Failures are logged as fatal, not thrown, and the method
        /// returns null.
        /// </summary>
        private static ServiceModelSectionGroup GetServiceModelSectionGroup()
        {
            ServiceModelSectionGroup serviceModelGroup = null;

            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap()
            {
                ExeConfigFilename = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), PrinterServiceConfigFileName)
            };

            if (!File.Exists(fileMap.ExeConfigFilename))
                Logger.Fatal("Could not find printer service XML file at:{0}", fileMap.ExeConfigFilename);
            else
            {
                var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

                if (config == null)
                    Logger.Fatal("Could not open mapped configuration file.");
                else
                    serviceModelGroup = ServiceModelSectionGroup.GetSectionGroup(config);
            }

            // Runs even when an earlier branch already logged the reason, so a missing file yields
            // two fatal lines.
            if (serviceModelGroup == null)
                Logger.Fatal("Could not retrieve service model section for printer service endpoint.");

            return serviceModelGroup;
        }

        /// <summary>
        /// Reads and parses the configuration file anew on each call before delegating to the
        /// two-argument overload.
        /// </summary>
        private static PrinterServiceClient CreateGeneralClient(String address)
        {
            return CreateGeneralClient(address, GetServiceModelSectionGroup());
        }

        /// <summary>
        /// The four two-argument create methods differ only in the enum value and client type, and
        /// each hands the out values straight to the client constructor.
        /// </summary>
        private static PrinterServiceClient CreateGeneralClient(String address, ServiceModelSectionGroup serviceModelGroup)
        {
            Binding binding;
            EndpointAddress endpointAddress;

            GetConnectionData(serviceModelGroup,
                             ePrinterServices.General,
                             address,
                             out endpointAddress, out binding);

            return new PrinterServiceClient(binding, endpointAddress);
        }

        private static PrinterDataClient CreateDataClient(String address)
        {
            return CreateDataClient(address, GetServiceModelSectionGroup());
        }

        private static PrinterDataClient CreateDataClient(String address, ServiceModelSectionGroup serviceModelGroup)
        {
            Binding binding;
            EndpointAddress endpointAddress;

            GetConnectionData(serviceModelGroup,
                             ePrinterServices.Data,
                             address,
                             out endpointAddress, out binding);

            return new PrinterDataClient(binding, endpointAddress);
        }

        private static PrinterConnectivityClient CreateConnectivityClient(String address)
        {
            return CreateConnectivityClient(address, GetServiceModelSectionGroup());
        }

        private static PrinterConnectivityClient CreateConnectivityClient(String address, ServiceModelSectionGroup serviceModelGroup)
        {
            Binding binding;
            EndpointAddress endpointAddress;

            GetConnectionData(serviceModelGroup,
                             ePrinterServices.Connectivity,
                             address,
                             out endpointAddress, out binding);

            return new PrinterConnectivityClient(binding, endpointAddress);
        }

        private static PrinterQueueClient CreateQueueClient(String address)
        {
            return CreateQueueClient(address, GetServiceModelSectionGroup());
        }

        private static PrinterQueueClient CreateQueueClient(String address, ServiceModelSectionGroup serviceModelGroup)
        {
            Binding binding;
            EndpointAddress endpointAddress;

            GetConnectionData(serviceModelGroup,
                             ePrinterServices.Queue,
                             address,
                             out endpointAddress, out binding);

            return new PrinterQueueClient(binding, endpointAddress);
        }

        private static void GetConnectionData(
            ServiceModelSectionGroup serviceModelGroup,
            ePrinterServices ePrinterServices,
            String address,
            out EndpointAddress endpointAddress,
            out Binding binding)
        {
            // C# requires out parameters to be assigned on every return path, so these early
            // assignments are what each early return below hands back.
            binding = null;
            endpointAddress = null;

            string endpointName = EndpointNamePrefix + ePrinterServices.ToString();
            Logger.Debug("Current endpoint name {0}", endpointName);

            if (serviceModelGroup.Client == null)
            {
                Logger.Fatal("The Client section in the group is missing.");
                return;
            }

            if (serviceModelGroup.Bindings == null)
            {
                Logger.Fatal("The Bindings section in the group is missing.");
                return;
            }

            if (serviceModelGroup.Client.Endpoints == null)
            {
                Logger.Fatal("No endpoints for the client in the group.");
                return;
            }

            // OfType drops any configured element that is not a ChannelEndpointElement before the
            // name search.
            var channelEndpoints = serviceModelGroup.Client.Endpoints.OfType<ChannelEndpointElement>();

            if (channelEndpoints == null || channelEndpoints.Count() == 0)
            {
                Logger.Fatal("No endpoints of type ChannelEndpointElement for the client in the group.");
                return;
            }

            // The comparison is exact and case-sensitive, and with duplicate names the first
            // endpoint in file order wins.
            var endpoint = channelEndpoints.FirstOrDefault(x => x.Name == endpointName);

            if (endpoint == null)
            {
                Logger.Fatal("No endpoint with the name of {0}.", endpointName);
                return;
            }

            if (endpoint.Headers == null)
            {
                Logger.Fatal("Headers element is null");
                return;
            }

            // At least one address header is required because the partialAddress value is read
            // from the headers, not from the endpoint's address attribute.
            var addressHeaders = endpoint.Headers.Headers;

            if (addressHeaders == null || addressHeaders.Count == 0)
            {
                Logger.Fatal("No elements in headers tag.");
                return;
            }

            Logger.Debug("Current binding name is {0}", endpoint.Binding);
            var bindings = serviceModelGroup.Bindings.BindingCollections;

            if (bindings == null || bindings.Count == 0)
            {
                Logger.Fatal("No bindings for the client in the group.");
                return;
            }

            // Matches the binding section by its element name, so an endpoint with binding
            // "netTcpBinding" selects the netTcpBinding collection.
            var currentBinding = bindings.FirstOrDefault(x => x.BindingName == endpoint.Binding);

            if (currentBinding == null)
            {
                Logger.Fatal("Could not find relevant binding type.");
                return;
            }

            var configuredBindings = currentBinding.ConfiguredBindings;

            if (configuredBindings == null || configuredBindings.Count == 0)
            {
                Logger.Fatal("Current binding type does not have configured bindings.");
                return;
            }

            var currentConfiguration = configuredBindings.FirstOrDefault(x => x.Name == endpoint.BindingConfiguration);

            if (currentConfiguration == null)
            {
                Logger.Fatal("No binding element was found with the current ({0}) binding name configuration.", endpoint.BindingConfiguration);
                return;
            }

            // The binding is built with the type's parameterless constructor, and
            // ApplyConfiguration then copies the named configuration's settings onto it.
            binding = (Binding)Activator.CreateInstance(currentBinding.BindingType);

            if (binding == null)
            {
                Logger.Fatal("Could not create an instance of current binding type {0}.", currentBinding.BindingType.FullName);
                return;
            }

            currentConfiguration.ApplyConfiguration(binding);

            // Header lookup is by the exact element name partialAddress.
            var partialAddressHeader = addressHeaders.FirstOrDefault(x => x.Name == "partialAddress");

            if (partialAddressHeader == null)
            {
                Logger.Fatal("Could not find partialAddress tag in header.");
                return;
            }

            // Mono reads configured address headers but cannot write them out again (GetValue
            // throws NotImplementedException there), so under Mono the value is read from the file.
            var partialAddress = Type.GetType("Mono.Runtime") == null
                ? partialAddressHeader.GetValue<string>()
                : XDocument.Load(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), PrinterServiceConfigFileName))
                    .Descendants("endpoint").First(x => (string)x.Attribute("name") == endpointName)
                    .Element("headers").Element("partialAddress").Value;

            // A non-blank value without a {0} placeholder still passes, and String.Format then
            // returns it unchanged, ignoring address.
            if (String.IsNullOrWhiteSpace(partialAddress))
            {
                Logger.Fatal("Partial address value is null or empty.");
                return;
            }

            // String.Format throws FormatException if the value holds a placeholder index above 0
            // or unescaped braces.
            endpointAddress = new EndpointAddress(String.Format(partialAddress, address));
        }

        /// <summary>
        /// Every client is closed, then disposed.
        /// </summary>
        public void Dispose()
        {
            // Close runs first so faulted clients are already aborted when Dispose reaches them.
            Close();
            if (services != null)
                services.ForEach(x => ((IDisposable)x).Dispose());
        }
    }
}
