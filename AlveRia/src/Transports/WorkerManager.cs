/*
 * Keeps a table of known workers keyed by Guid. Each status records its process id, reserved and
 * in-request flags, the last client and request, an unresponsive flag and a timeout canceller. A
 * second table maps request ids to the worker serving them, so a reply can be routed back. Both
 * tables are read and changed only under one shared lock. A worker must be added before the
 * request, session and responsiveness methods act on it, and those methods return false or an
 * empty result for unknown ids.
 */
namespace AlveRia.Transports
{
    // the table should be thread animated since every client's server application might multiple threads
    // in which each of its threads might ask for workers from agent.
    // the lock should solve the thread safety issue.

    using System;
    using System.Collections.Generic;
    using System.Threading;
    using NetMQ;

    internal class WorkerManager
    {
        /// <summary>
        /// Maps a Guid to its status; a missing key means the worker is unknown, and each query
        /// then reports false.
        /// </summary>
        private Dictionary<Guid, WorkerStatus> _workerTable;
        /// <summary>
        /// Maps a request id to the worker that took it; StartRequest adds entries, and EndRequest
        /// or RemoveWorker remove them only while the id still points at that worker.
        /// </summary>
        private Dictionary<byte[], Guid> _requestLookup;

        /// <summary>
        /// Handed out through out parameters when a lookup misses; it carries process id -1.
        /// </summary>
        public static readonly WorkerStatus emptyStatus = new WorkerStatus(-1);

        /// <summary>
        /// Gives byte arrays value equality, so request ids from different message frames with the
        /// same bytes hit the same dictionary entry; the default comparer would compare references
        /// instead.
        /// </summary>
        protected internal class ByteArrayComparer : EqualityComparer<byte[]>
        {
            // Must be a bit careful with equality computation vs both null
            public override bool Equals(byte[] a, byte[] b)
            {
                // Two nulls are equal and one null is not: null vs null gives true, while null vs
                // an empty array gives false.
                if (a == null || b == null)
                    return a == null && b == null;

                // Arrays of different length cannot match, which skips the byte loop, e.g. {1,2}
                // vs {1,2,3}.
                if (a.Length != b.Length)
                    return false;

                // Stops at the first differing byte: {1,2} vs {1,3} returns false at index 1.
                for (int i = 0, n = a.Length; i < n; i++)
                    if (a[i] != b[i])
                        return false;

                return true;
            }

            /// <summary>
            /// Depends only on the bytes in order, so arrays that Equals calls equal always get
            /// equal hashes, as the dictionary requires.
            /// </summary>
            public override int GetHashCode(byte[] data)
            {
                // FNV-1a hash
                int hash = unchecked((int)2166136261);
                // Each byte is XORed in and then the hash is multiplied by the FNV prime, so the
                // order of the bytes changes the result.
                for (int i = 0; i < data.Length; i++)
                    hash = (hash ^ data[i]) * 16777619;

                // These shift-and-add and shift-and-xor steps mix the FNV value further, so small
                // differences between ids spread across the whole hash.
                hash += hash << 13;
                hash ^= hash >> 7;
                hash += hash << 3;
                hash ^= hash >> 17;
                hash += hash << 5;
                return hash;
            }
        }

        /// <summary>
        /// One lock guards both tables, so another thread never sees a worker's status and its
        /// request entry disagree.
        /// </summary>
        private readonly object _managerLock = new object();

        public WorkerManager()
        {
            _workerTable = new Dictionary<Guid, WorkerStatus>();
            // The content comparer is required here, because without it a request id taken from a
            // new message would never be found.
            _requestLookup = new Dictionary<byte[], Guid>(new ByteArrayComparer());
        }

        /// <summary>
        /// Adding an existing Guid replaces its status with a fresh one, dropping any session,
        /// request or timeout canceller the old status held without cancelling that timeout.
        /// </summary>
        public void AddWorker(Guid workerId, int processId)
        {
            lock (_managerLock)
            {
                _workerTable[workerId] = new WorkerStatus(processId);
            }
        }

        public bool RemoveWorker(Guid workerId)
        {
            lock (_managerLock)
            {
                if (_workerTable.ContainsKey(workerId))
                {
                    var workerStatus = _workerTable[workerId];
                    // Any pending responsiveness timeout is cancelled before the worker is
                    // dropped.
                    workerStatus.TryCancellingTimeouts();
                    // Only a busy worker can own a request entry. The entry is removed only if it
                    // still maps to this worker, since the same id may have been handed to another
                    // worker.
                    if (workerStatus.isReserved || workerStatus.inRequest)
                    {
                        // remove worker from request lookup table
                        if (workerStatus.lastRequestId != null && _requestLookup.ContainsKey(workerStatus.lastRequestId))
                            if (_requestLookup[workerStatus.lastRequestId].Equals(workerId))
                            {
                                _requestLookup.Remove(workerStatus.lastRequestId);
                            }
                    }

                    // remove it from table.
                    _workerTable.Remove(workerId);
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Marks the worker busy with this request, records the client, request and message, then
        /// maps the request id to the worker. A repeated request id is reassigned to the newest
        /// worker. An unknown worker changes nothing and returns false.
        /// </summary>
        public bool StartRequest(Guid workerId, byte[] clientId, byte[] requestId, NetMQMessage clientMessage)
        {
            lock (_managerLock)
            {
                if (_workerTable.ContainsKey(workerId))
                {
                    var workerStatus = _workerTable[workerId];
                    workerStatus.inRequest = true;
                    workerStatus.lastClientId = clientId;
                    workerStatus.lastRequestId = requestId;
                    workerStatus.lastClientMessage = clientMessage;

                    // add it to lookup
                    _requestLookup[requestId] = workerId;
                    // Writes the updated status back so the table holds the new values.
                    _workerTable[workerId] = workerStatus;

                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns true for any known worker, even one not in a request. The lookup entry is
        /// dropped only if it still points to this worker.
        /// </summary>
        public bool EndRequest(Guid workerId)
        {
            lock (_managerLock)
            {
                if (_workerTable.ContainsKey(workerId))
                {
                    var workerStatus = _workerTable[workerId];
                    if (workerStatus.inRequest)
                    {
                        workerStatus.inRequest = false;
                        // remove it from lookup
                        if (_requestLookup.ContainsKey(workerStatus.lastRequestId))
                            if (_requestLookup[workerStatus.lastRequestId].Equals(workerId))
                            {
                                _requestLookup.Remove(workerStatus.lastRequestId);
                                // clean worker's request entry for security reasons
                                // once a worker is finished on a request, the client will never be able
                                // to redeem response to the worker.
                                workerStatus.lastRequestId = null;
                            }
                    }

                    // update worker info
                    _workerTable[workerId] = workerStatus;

                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Reserves the worker for a client session. Unlike StartRequest, it adds no request lookup
        /// entry, so GetWorkerByRequest cannot find a worker through a session alone.
        /// </summary>
        public bool StartSession(Guid workerId, byte[] clientId)
        {
            lock (_managerLock)
            {
                if (_workerTable.ContainsKey(workerId))
                {
                    var workerStatus = _workerTable[workerId];
                    workerStatus.isReserved = true;
                    workerStatus.lastClientId = clientId;

                    // update worker info
                    _workerTable[workerId] = workerStatus;

                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Clears the reservation but keeps lastClientId, and returns true for any known worker,
        /// reserved or not.
        /// </summary>
        public bool EndSession(Guid workerId)
        {
            lock (_managerLock)
            {
                if (_workerTable.ContainsKey(workerId))
                {
                    var workerStatus = _workerTable[workerId];
                    if (workerStatus.isReserved)
                        workerStatus.isReserved = false;

                    // update worker status.
                    _workerTable[workerId] = workerStatus;

                    return true;
                }
                else
                    return false;
            }
        }

        public bool Exists(Guid workerId)
        {
            lock (_managerLock)
            {
                return _workerTable.ContainsKey(workerId);
            }
        }

        /// <summary>
        /// False both for unknown workers and for workers flagged by MarkUnresponsive, until
        /// ResetResponsiveness clears the flag.
        /// </summary>
        public bool IsAlive(Guid workerId)
        {
            lock (_managerLock)
            {
                return (_workerTable.ContainsKey(workerId) && !_workerTable[workerId].unresponsive);
            }
        }

        /// <summary>
        /// Calls TryCancellingTimeouts on the old canceller before storing the new one, so the
        /// status holds one canceller at a time.
        /// </summary>
        public bool AssignResponsivenessToken(Guid workerId, CancellationTokenSource canceller)
        {
            lock (_managerLock)
            {
                if (_workerTable.ContainsKey(workerId))
                {
                    var workerStatus = _workerTable[workerId];
                    workerStatus.TryCancellingTimeouts();
                    workerStatus.timeoutCanceller = canceller;
                    _workerTable[workerId] = workerStatus;

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Sets the flag and returns a snapshot of the updated status; null means the worker is
        /// unknown.
        /// </summary>
        public WorkerSnapshot MarkUnresponsive(Guid workerId)
        {
            lock (_managerLock)
            {
                if (_workerTable.ContainsKey(workerId))
                {
                    var workerStatus = _workerTable[workerId];
                    workerStatus.unresponsive = true;
                    _workerTable[workerId] = workerStatus;

                    return new WorkerSnapshot(workerId, workerStatus);
                }

                return null;
            }
        }

        /// <summary>
        /// Cancels pending timeouts and clears the unresponsive flag. wasResponsive tells whether
        /// the flag was already clear; for unknown workers it is true and the method returns false.
        /// </summary>
        public bool ResetResponsiveness(Guid workerId, out bool wasResponsive)
        {
            lock (_managerLock)
            {
                if (_workerTable.ContainsKey(workerId))
                {
                    var workerStatus = _workerTable[workerId];
                    workerStatus.TryCancellingTimeouts();
                    wasResponsive = !workerStatus.unresponsive;
                    if (!wasResponsive)
                        workerStatus.unresponsive = false;
                    _workerTable[workerId] = workerStatus;

                    return true;
                }
                else
                {
                    wasResponsive = true;
                    return false;
                }
            }
        }
        /// <summary>
        /// On a miss, status is the shared emptyStatus instance, not a new one.
        /// </summary>
        public bool GetWorkerById(Guid workerId, out WorkerStatus status)
        {
            lock (_managerLock)
            {
                if (_workerTable.ContainsKey(workerId))
                {
                    status = _workerTable[workerId];
                    return true;
                }
                else
                {
                    status = emptyStatus;
                    return false;
                }
            }
        }

        /// <summary>
        /// Looks up in two steps, request id to Guid and then Guid to status. A request entry whose
        /// worker has since been removed also yields false with Guid.Empty.
        /// </summary>
        public bool GetWorkerByRequest(byte[] requestId, out Guid worker, out WorkerStatus status)
        {
            lock (_managerLock)
            {
                if (_requestLookup.ContainsKey(requestId))
                {
                    worker = _requestLookup[requestId];
                    if (_workerTable.ContainsKey(worker))
                    {
                        status = _workerTable[worker];
                        return true;
                    }
                }

                status = emptyStatus;
                worker = Guid.Empty;
                return false;
            }
        }

        /// <summary>
        /// Builds a new list under the lock, so callers can iterate it without holding the lock or
        /// seeing later additions and removals. A worker counts as busy when it is in a request or
        /// reserved.
        /// </summary>
        public ICollection<WorkerSnapshot> ListBusyWorkers()
        {
            lock (_managerLock)
            {
                List<WorkerSnapshot> busyWorkers = new List<WorkerSnapshot>();
                foreach (var entry in _workerTable)
                {
                    if (entry.Value.inRequest || entry.Value.isReserved)
                    {
                        busyWorkers.Add(new WorkerSnapshot(entry.Key, entry.Value));
                    }
                }

                return busyWorkers;
            }
        }
    }
}
