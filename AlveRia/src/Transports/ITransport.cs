using System;
using System.Text;
using NetMQ;

namespace AlveRia.Transports
{
    /// <summary>
    /// Types of meta messages for the Transport layer
    /// </summary>
    public abstract class ITransport
    {
        public static readonly TimeSpan TERMINATION_TIMEOUT = TimeSpan.FromSeconds(2);
        /// <summary>
        /// This payload is the reply to a HEART transport message.
        /// </summary>
        public static readonly byte[] HeartBeatBytes = Encoding.UTF8.GetBytes("BEAT");

        /// <summary>
        /// Transport-specific option types
        /// </summary>
        protected enum WorkerMessageType
        {
            /// <summary>
            /// Worker ready
            /// </summary>
            Ready,

            /// <summary>
            /// Event triggered on JS Event API
            /// </summary>
            Event,

            /// <summary>
            /// Worker terminating
            /// </summary>
            Bye,

            /// <summary>
            /// Worker heart beat
            /// </summary>
            Beat,

            /// <summary>
            /// AlveRia Response
            /// </summary>
            Response,

            /// <summary>
            /// EagleClient asking Worker to kill itself
            /// </summary>
            KillMe
        }

        /// <summary>
        /// Start relaying messages
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Stop relaying messages
        /// </summary>
        public abstract void Stop();

        protected string GetWorkerMessageString(WorkerMessageType msg)
        {
            // GetName returns null for an undefined value. That case is reported as
            // ArgumentNullException, with the message passed in as the parameter-name argument.
            string ret = Enum.GetName(typeof(WorkerMessageType), msg);
            if (ret == null)
            {
                throw new ArgumentNullException(string.Format("{0} is not defined in WorkerMessageType", msg));
            }

            // Names are upper-cased, for example Ready becomes "READY" and KillMe becomes
            // "KILLME".
            return ret.ToUpper();
        }

        /// <summary>
        /// Determine whether a message is for transport layer puposes
        /// </summary>
        public static bool IsMessageTransportType(NetMQFrame messageType)
        {
            // A transport message is recognised by an empty type frame.
            return messageType.IsEmpty;
        }

        /// <summary>
        /// Respond to a message of type "Transport" from a worker. Must be handled to function correctly
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public NetMQMessage RespondToTransportMessage(NetMQMessage message)
        {
            // Frames are expected in the order address, empty delimiter, type. Fewer than three
            // frames throws.
            string messageType = Encoding.UTF8.GetString(message[2].ToByteArray());
            switch (messageType)
            {
                case "HEART":
                    NetMQFrame address = message[0].Duplicate();
                    var heartFrame = new NetMQFrame(HeartBeatBytes);
                    // The reply reuses a duplicate of the sender's address frame and the empty
                    // delimiter, so it is routed back to the sender.
                    return new NetMQMessage(new[] { address, NetMQFrame.Empty, heartFrame });
                case "KILL":
                    // KILL stops the transport first and then kills the process. KILL_FORCED skips
                    // Stop. In both cases nothing is returned, because the process ends.
                    Stop();
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                    return null;
                case "KILL_FORCED":
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                    return null;
            }

            throw new Exception("Unknown Transport message type");
        }
    }
}
