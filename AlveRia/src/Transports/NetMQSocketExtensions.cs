/*
 * Sends and receives multipart NetMQ messages frame by frame with a timeout, throwing
 * NetMQFailedException when a frame cannot be sent or received in time.
 */
using System;
using NetMQ;

namespace AlveRia.Transports
{
    public static class NetMQSocketExtensions
    {
        public static void SendMessage(this NetMQSocket socket, NetMQMessage message, int? timeoutInSec = null)
        {
            if (message.FrameCount == 0)
                throw new ArgumentException("message is empty" + message);

            // With no timeout given, each frame is tried with TimeSpan.Zero, so a send that cannot
            // go through at once fails instead of waiting.
            var timeout = timeoutInSec.HasValue
                ? TimeSpan.FromSeconds(timeoutInSec.Value)
                : TimeSpan.Zero;

            // Every frame but the last is sent with more set: a three-frame message sends frames 0
            // and 1 flagged, then the last one unflagged to close the message.
            for (var i = 0; i < message.FrameCount - 1; i++)
                _TrySendFrame(socket, message[i], timeout, true);

            _TrySendFrame(socket, message.Last, timeout, false);
        }

        static void _TrySendFrame(NetMQSocket socket, NetMQFrame frame, TimeSpan timeout, bool more)
        {
            var sucess = socket.TrySendFrame(timeout, frame.Buffer, frame.MessageSize, more);

            if (!sucess)
                throw new NetMQFailedException("Failed to send a message in:" + timeout);
        }

        // Lets a NetMQMessage take its frames in a collection initializer.
        public static void Add(this NetMQMessage message, NetMQFrame frame) => message.Append(frame);

        // Convenience method for sending string
        public static void Send(this NetMQSocket socket, String message)
        {
            socket.SendFrame(message, more: false);
        }

        const int ReceiveTimeoutInSecs = 60;

        static readonly TimeSpan ReceiveTimespanInSecs =
            TimeSpan.FromSeconds(ReceiveTimeoutInSecs);

        public static NetMQMessage ReceiveMessage(this NetMQSocket socket, int? timeoutInSec = null)
        {
            // Without a value the wait defaults to ReceiveTimeoutInSecs, 60 seconds.
            return ReceiveMessage(socket, timeoutInSec.HasValue
                ? TimeSpan.FromSeconds(timeoutInSec.Value)
                : ReceiveTimespanInSecs);
        }

        public static NetMQMessage ReceiveMessage(this NetMQSocket socket, TimeSpan timeout)
        {
            var msg = new NetMQMessage(4);

            var frame = new Msg();
            frame.InitEmpty();
            try
            {
                do
                {
                    // The timeout applies to each frame separately, so a three-frame message may
                    // wait up to three timeouts in all.
                    var sucess = socket.TryReceive(ref frame, timeout);

                    if (sucess)
                        msg.Append(frame.CloneData());
                    else
                        throw new NetMQFailedException("Failed to recieve a message in:" + timeout);

                } while (frame.HasMore);
            }
            finally
            {
                if (frame.IsInitialised)
                {
                    frame.Close();
                }
            }
            return msg;
        }
    }

    public class NetMQFailedException : NetMQException
    {
        public NetMQFailedException(string message)
            : base(message)
        {
        }
    }
}
