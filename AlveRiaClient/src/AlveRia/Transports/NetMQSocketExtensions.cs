/*
 * Frame-level send and receive helpers for NetMQ sockets. They turn a failed timed send or receive
 * into NetMQFailedException instead of a false return. SendMessage pushes a multipart message
 * frame by frame. ReceiveMessage collects frames into a new message until the last one.
 */
using System;
using NetMQ;

namespace AlveRia.Transports
{
    public class NetMQFailedException : NetMQException
    {
        public NetMQFailedException(string message) : base(message) { }
    }

    public static class NetMQSocketExtensions
    {
        /// <summary>
        /// The constant is compile-time, so this is 60 seconds even though it is declared below.
        /// </summary>
        private static readonly TimeSpan ReceiveTimespanInSecs = TimeSpan.FromSeconds(ReceiveTimeoutInSecs);
        private const int ReceiveTimeoutInSecs = 60;

        public static void SendMessage(this NetMQSocket socket, NetMQMessage message, int? timeoutInSec = null)
        {
            if (message.FrameCount == 0)
            {
                throw new ArgumentException("message is empty" + message);
            }

            // Without a timeout the wait is zero, so a frame that cannot be queued at once throws
            // rather than blocking.
            TimeSpan timeout = timeoutInSec.HasValue ? TimeSpan.FromSeconds(timeoutInSec.Value) : TimeSpan.Zero;

            // Every frame but the last carries the more flag. For 3 frames, frames 0 and 1 are
            // sent with more and frame 2 ends the message.
            for (int i = 0; i < message.FrameCount - 1; i++)
            {
                _TrySendFrame(socket, message[i], timeout, true);
            }
            _TrySendFrame(socket, message.Last, timeout, false);
        }

        private static void _TrySendFrame(NetMQSocket socket, NetMQFrame frame, TimeSpan timeout, bool more)
        {
            if (socket.TrySendFrame(timeout, frame.Buffer, frame.MessageSize, more) == false)
            {
                throw new NetMQFailedException("Failed to send a message in:" + timeout);
            }
        }

        public static void Send(this NetMQSocket socket, string message)
        {
            socket.SendFrame(message);
        }

        public static NetMQMessage ReceiveMessage(this NetMQSocket socket, int? timeoutInSec = null)
        {
            // A null timeout falls back to the 60-second default rather than waiting forever.
            return ReceiveMessage(socket, timeoutInSec != null ? TimeSpan.FromSeconds(timeoutInSec.Value) : ReceiveTimespanInSecs);
        }

        public static NetMQMessage ReceiveMessage(this NetMQSocket socket, TimeSpan timeout)
        {
            NetMQMessage message = new NetMQMessage(4);
            Msg frame = new Msg();
            frame.InitEmpty();

            try
            {
                bool didReceive;
                do
                {
                    // One Msg is reused for every frame. CloneData copies each payload out before
                    // the next receive overwrites it.
                    didReceive = socket.TryReceive(ref frame, timeout);

                    if (!didReceive)
                    {
                        throw new NetMQFailedException("Failed to recieve a message in:" + timeout);
                    }
                    else
                    {
                        message.Append(frame.CloneData());
                    }
                } while (frame.HasMore);
            }
            finally
            {
                // The Msg is closed even when a receive times out and throws.
                if (frame.IsInitialised)
                {
                    frame.Close();
                }
            }
            return message;
        }
    }
}
