using System;
using System.Collections.Generic;
using System.Threading;
using Common.LoggerWrapper;

namespace JobManager.Logic.Utils.Mutexes
{
    /// <summary>
    ///     Provides methods to manage named mutexes.
    /// </summary>
    public class MutexManagementService : IMutexManagementService
    {
        #region Constants

        /// <summary>
        ///     Prefix of the global mutex namespace, for cross-session mutex.
        /// </summary>
        /// <remarks>
        ///     Relevant MSDN reffeence is <a>http://social.msdn.microsoft.com/Forums/ie/en-US/a35aecfe-c233-42a5-ac4c-d4ac7ae26084/controlling-objects-across-sessions-and-user-permissions-in-windows-7?forum=vcgeneral</a>
        /// </remarks>
        private const string MutexGlobalPrefix = "Global\\";

        #endregion

        #region Fields

        /// <summary>
        ///     A collection containing owned (by the current process) mutexes.
        /// </summary>
        /// <remarks>
        ///     According to MSDN: "The system closes a mutex handle when the process ends."
        ///     This implies the list should not be cleared if not needed. Furthermore,
        ///     T is disposable and there is no risk of accedentally closing it.
        ///     As a precaution, it is not disposed nather by this class.
        /// </remarks>
        private static readonly IDictionary<string, Mutex> OwnedMutexes = new SortedDictionary<string, Mutex>();

        /// <summary>
        ///     Provides logging capabilities.
        /// </summary>
        private readonly ICommonLoggerWrapper _logger;

        #endregion

        #region Constructors

        /// <summary>
        ///     Creates a new instance of <see cref="MutexManagementService" /> class.
        /// </summary>
        /// <param name="logger">
        ///     ICommonLoggerWrapper that will be used for logging.
        /// </param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="logger" /> is null.</exception>
        public MutexManagementService(ICommonLoggerWrapper logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            _logger = logger;
            _logger.Debug("Created instance of " + typeof (MutexManagementService).Name + " class");
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Gets the owner of given mutex.
        /// </summary>
        /// <param name="mutexName">
        ///     Name of mutex which ownership will be checked.
        /// </param>
        /// <returns>
        ///     Owner of specified mutex.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="mutexName" /> is null.</exception>
        public MutexOwnership GetMutexOwner(string mutexName)
        {
            if (string.IsNullOrEmpty(mutexName))
            {
                throw new ArgumentNullException("mutexName");
            }
            // Locking the static dictionary serialises checks across all instances in this
            // process.
            lock (OwnedMutexes)
            {
                var owner = MutexOwnership.None;

                // Self is checked first because TryOpenExisting would also find mutexes this
                // process holds, which would report them as OtherProcess.
                if (IsOwnedBySelf(mutexName))
                {
                    owner = MutexOwnership.Self;
                }
                else if (IsOwnedByOther(mutexName))
                {
                    owner = MutexOwnership.OtherProcess;
                }

                _logger.Debug("Requested owner for mutex '{0}', result is: '{1}'", mutexName, owner.ToString());
                return owner;
            }
        }

        /// <summary>
        ///     Acquires ownership of a specified mutex. If this method returns sucessfully, specified mutex should be released
        ///     when it is no longer needed.
        /// </summary>
        /// <param name="mutexName">
        ///     Name of mutex which ownership will be acquired.
        /// </param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="mutexName" /> is null.</exception>
        /// <exception cref="MutexAlreadyRegisteredException">Thrown when specified mutex has already been acquired.</exception>
        public void AcquireMutexOwnership(string mutexName)
        {
            if (string.IsNullOrEmpty(mutexName))
            {
                throw new ArgumentNullException("mutexName");
            }

            lock (OwnedMutexes)
            {
                if (IsOwnedBySelf(mutexName))
                {
                    throw new MutexAlreadyRegisteredException(string.Format(@"The mutex '{0}' has already been registered by this process.", mutexName));
                }

                // A mutex counts as owned by another whenever the name exists, even if that
                // process has since released it.
                if (IsOwnedByOther(mutexName))
                {
                    throw new MutexAlreadyRegisteredException(string.Format(@"The mutex '{0}' has already been registered by some other process.", mutexName));
                }

                // initiallyOwned is true so the creating thread holds the mutex; the mutex is kept
                // in the dictionary so its handle stays open and the name stays visible to other
                // processes.
                bool createdNew;
                var mutex = new Mutex(true, MutexGlobalPrefix + mutexName, out createdNew);
                if (!createdNew)
                {
                    mutex.Dispose();
                    throw new MutexAlreadyRegisteredException(string.Format(@"The mutex '{0}' has already been registered by some other process.", mutexName));
                }
                // Keys are stored without the Global prefix, matching the names callers pass in.
                OwnedMutexes.Add(mutexName, mutex);
                _logger.Debug("Acquired ownership of mutex '{0}'", mutexName);
            }
        }

        /// <summary>
        ///     Checks if a mutex with specified name is already owned by this process.
        /// </summary>
        /// <param name="mutexName">
        ///     Name of mutex to be checked.
        /// </param>
        /// <returns>
        ///     True, if specified mutex is already owned by this process; otherwise, False.
        /// </returns>
        private static bool IsOwnedBySelf(string mutexName)
        {
            return OwnedMutexes.ContainsKey(mutexName);
        }

        /// <summary>
        ///     Checks if a mutex with specified name is already owned by another process.
        /// </summary>
        /// <param name="mutexName">
        ///     Name of mutex to be checked.
        /// </param>
        /// <returns>
        ///     True, if specified mutex is already owned by another process; otherwise False.
        /// </returns>
        private static bool IsOwnedByOther(string mutexName)
        {
            Mutex mutex;
            // Only the handle opened here is disposed, so the other process's mutex is unaffected.
            var result = Mutex.TryOpenExisting(MutexGlobalPrefix + mutexName, out mutex);
            if (result)
            {
                mutex.Dispose();
            }

            return result;
        }

        #endregion
    }
}
