/*
 * Runs the FDM build broker by relaying messages between clients and workers over a ZeroMQ broker
 * transport. The constructor builds the transport from the shared service config, applying one
 * request timeout to every message type, and re-raises the transport's unresponsive-worker events.
 * It also registers process-wide handlers that log unhandled and unobserved task exceptions. The
 * nested transport inspects each worker reply and, on a FatalError response, may rewrite the reply
 * for the client, logs it, and kills that worker after the base class has handled it. Start
 * initializes the serializer before starting the transport.
 */
using System;
using System.Threading.Tasks;
using AlveRia.Protobuf;
using AlveRia.Serializers;
using AlveRia.Transports;
using NetMQ;
using NLog;
using Peldenor.Types.Config;
using Peldenor.Types.Protobuf;
using Peldenor.Types.Serializers;
using Peldenor.Types.Transports;
using Telnedex.Model;
using ErrorCode = Telnedex.Model.ErrorCode;

namespace PeldenorBuildServiceBroker
{
  public class FdmBuildServer
  {
    private class FdmBuildBrokerTransport :
      ZeromqBrokerTransport<MessageType, EventType>
    {
      public FdmBuildBrokerTransport(
        AlveRia.Config.ZmqTransportConfig config,
        SessionApiBinding<MessageType> sessionApiBinder,
        MessageValidator<MessageType> msgValidator,
        TransportErrorBuilder<MessageType> errorBuilder,
        Func<MessageType, int> requestTimeoutMapping,
        int heartbeatTimeout) :
        base(
          config,
          sessionApiBinder,
          msgValidator,
          errorBuilder,
          requestTimeoutMapping,
          heartbeatTimeout)
      {
      }

      /// <summary>
      /// For a FetchGreyWiki fatal error, keeps the worker's first four frames and replaces the
      /// fifth with a serialized NoWorkersAvailable error that carries the worker's error text.
      /// Frame 3 still names ErrorResponse, so it matches the new payload; any other fatal type
      /// returns the message unchanged.
      /// </summary>
      private NetMQMessage FatalErrorResponseMessage(
        NetMQMessage workerMessage,
        ErrorResponse error)
      {
        if (error.fatal_type == FatalErrorType.FetchGreyWiki)
        {
          // Send a new "no workers available" error message to the client
          ErrorResponse clientError = new ErrorResponse()
          {
            error_code = ErrorCode.NoWorkersAvailable,
            error_message = error.error_message
          };

          NetMQFrame[] frames = new NetMQFrame[] {
            new NetMQFrame(workerMessage[0].ToByteArray(false)),
            new NetMQFrame(workerMessage[1].ToByteArray(false)),
            new NetMQFrame(workerMessage[2].ToByteArray(false)),
            new NetMQFrame(workerMessage[3].ToByteArray(false)),
            new NetMQFrame(ProtobufSerializer<MessageType, EventType>.SerializeMessage(clientError))
          };
          return new NetMQMessage(frames);
        }

        return workerMessage;
      }

      protected override NetMQMessage HandleWorkerResponseMessage(NetMQMessage workerMessage)
      {
        // The Guid(byte[]) constructor requires exactly 16 bytes in frame 0; this id is later
        // passed to KillWorker.
        Guid workerId = new Guid(workerMessage[0].Buffer);
        bool fatal = false;

        try
        {
          // Frame 3 carries the message type and frame 4 the serialized payload.
          MessageType msgType =
            ProtobufSerializer<MessageType, EventType>.DeserializeMessageType(
              workerMessage[3].ToByteArray(false)
            );

          if (msgType.Equals(MessageType.ErrorResponse))
          {
            ErrorResponse error = (ErrorResponse)ProtobufSerializer<MessageType, EventType>.DeserializeMessage(
              MessageType.ErrorResponse,
              workerMessage[4].ToByteArray(false)
            );

            if (error.error_code.Equals(ErrorCode.FatalError))
            {
              // The kill is deferred until the base class has handled the reply, so the client
              // receives its answer before the worker is removed.
              fatal = true;

              // Modify message, so that client does not hang on waiting the response
              workerMessage = FatalErrorResponseMessage(workerMessage, error);

              // A null error message is logged as an empty string.
              string errorMessage = (error.error_message == null) ? "" : error.error_message;
              Logger.Error(string.Format("Fatal Error in worker process {0}. Error Message: {1}", workerId.ToString(), errorMessage));
            }
          }
        }
        catch (Exception)
        {
        }

        // If deserialization threw, the catch left the original message in place and fatal stays
        // false, so the reply is forwarded untouched and the worker is kept.
        NetMQMessage message = base.HandleWorkerResponseMessage(workerMessage);

        if (fatal)
        {
          base.KillWorker(workerId, true);
        }

        return message;
      }
    };

    private static readonly NLog.Logger Logger =
      LogManager.GetCurrentClassLogger();

    /// <summary>
    /// The empty default handler lets UnresponsiveWorker be invoked without a null check.
    /// </summary>
    public event EventHandler<WorkerSnapshot> UnresponsiveWorker = (e,l) => {};

    private readonly FdmBuildBrokerTransport _transport;

    public FdmBuildServer(
      int requestTimeout = 12000,
      int heartbeatTimeout = 3000)
    {
      // These handlers are static and attached on every construction, so building two servers logs
      // each exception twice.
      AppDomain.CurrentDomain.UnhandledException +=
        CurrentDomain_UnhandledException;

      TaskScheduler.UnobservedTaskException +=
        TaskScheduler_UnobservedTaskException;

      Logger.Warn("Creating FDM Build Service (Broker)");
      Logger.Warn("  ZMQ Transport:   " + VersionOf(typeof(ZeromqBrokerTransport<MessageType, EventType>)));

      var config = FdmBuildServiceConfig.Instance.Config;

      // msgT => requestTimeout gives the same timeout to every message type.
      _transport = new FdmBuildBrokerTransport(
        config.ZmqTransport,
        new FdmBuildServiceSessionApiBinding(),
        FdmBuildServiceMessageValidator.Instance,
        FdmBuildServiceTransportErrorBuilder.Instance,
        msgT => requestTimeout,
        heartbeatTimeout
      );
      _transport.UnresponsiveWorker +=
        (s, e) => { UnresponsiveWorker(s, e); };
    }

    public void Start()
    {
      Logger.Info("Starting FDM Build Service (Broker)");
      // The serializer must be initialized before the transport starts receiving messages it will
      // deserialize.
      FdmBuildServiceProtobufSerializer.Initialize();
      (_transport as ITransport).Start();
    }

    public void Stop()
    {
      Logger.Info("Stopping FDM Build Service (Broker)");
      (_transport as ITransport).Stop();
    }

    /// <summary>
    /// Returns "Unknown" when the assembly name or version lookup throws, for example when Version
    /// is null.
    /// </summary>
    private static string VersionOf(Type type) {
      string version = "Unknown";
      try {
        version = type.Assembly.GetName().Version.ToString();
      } catch {
      } // Swallow potential exceptions as a system operations measure
      return version;
    }

    private static void CurrentDomain_UnhandledException(
      object sender,
      UnhandledExceptionEventArgs e)
    {
      // The as cast yields null when the thrown object is not an Exception.
      Exception ex = e.ExceptionObject as Exception;
      Logger.Error(ex, "*** CurrentDomain.UnhandledException in FDMBuildService Broker");
    }

    private static void TaskScheduler_UnobservedTaskException(
      object sender,
      UnobservedTaskExceptionEventArgs e)
    {
      // Flatten merges nested AggregateExceptions so that every inner exception appears in a
      // single log entry.
      AggregateException ex = e.Exception.Flatten();
      Logger.Error(ex, "*** TaskScheduler.UnobservedTaskException in FDMBuildService Broker");
    }
  }
}
