/*
 * Wraps a bounded blocking collection as the client's outgoing buffer. Add waits for room up to
 * the message's own timeout, TryTake lets the sender poll with a millisecond timeout, and
 * CompleteAdding ends further adds.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace AlveRiaClient
{
    public class ZeroMqClientQueue<T1> where T1: IFormattable
    {
        private readonly BlockingCollection<Message<T1>> _sendQueue;
        private readonly int _size;
        private readonly TimeSpan Indefinitely = Timeout.InfiniteTimeSpan;

        public ZeroMqClientQueue(int size)
        {
            _size = size;
            // BlockingCollection rejects a bounded capacity below one with
            // ArgumentOutOfRangeException.
            _sendQueue = new BlockingCollection<Message<T1>>(size);
        }

        public bool IsCompleted => _sendQueue.IsCompleted;

        public int Size => _size;

        public bool Add(Message<T1> message)
        {
            // With TimeoutInSec of 5 and a full queue, Add waits five seconds and then returns
            // false; with null it waits until room frees.
            var timeout = (message.TimeoutInSec != null) ? TimeSpan.FromSeconds((int)message.TimeoutInSec) : Indefinitely;
            return _sendQueue.TryAdd(message, timeout);
        }

        internal bool TryTake(out Message<T1> item, int millisecondsTimeout)
        {
            return _sendQueue.TryTake(out item, millisecondsTimeout);
        }

        public void CompleteAdding()
        {
            _sendQueue.CompleteAdding();
        }
    }
}
