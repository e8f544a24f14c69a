/*
 * Builds one PrinterBridge on first use and hands the same one to later callers. The bridge sits
 * in a static field, shared by every factory instance, while the lock is per instance. The
 * PrinterBridge getter holds an upgradeable read lock and calls CreatePrinter when no bridge
 * exists yet. CreatePrinter takes the write lock and builds the bridge from the
 * IsEmbeddedSimulated setting.
 */
using System;
using System.Threading;
using Common.Shared.Settings;
using SlicerBridge;

namespace JobManager.SlicerWrapper.Factories {
    public class PrinterFactory : IPrinterFactory {
        private readonly IConfigurationWrapper _configurationWrapper;
        private static PrinterBridge _printerBridge;
        /// <summary>
        /// Recursion is allowed so the getter can enter the write lock in CreatePrinter while it
        /// still holds the upgradeable read lock.
        /// </summary>
        private readonly ReaderWriterLockSlim _readerWriterLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        public PrinterFactory(IConfigurationWrapper configurationWrapper) {
            _configurationWrapper = configurationWrapper;
        }

        public PrinterBridge PrinterBridge {
            get {
                _readerWriterLock.EnterUpgradeableReadLock();
                try {
                    if (_printerBridge == null) {
                        CreatePrinter(forceRefresh: false);
                    }
                }
                finally {
                    _readerWriterLock.ExitUpgradeableReadLock();
                }
                return _printerBridge;
            }
        }

        public void CreatePrinter(bool forceRefresh) {
            _readerWriterLock.EnterWriteLock();
            try {
                // With forceRefresh true, the existing bridge is replaced by a new one.
                if (_printerBridge == null || forceRefresh) {
                    bool isEmSimulated;
                    // If the setting is missing or not "true"/"false", TryParse fails and leaves
                    // isEmSimulated false.
                    bool.TryParse(_configurationWrapper.AppSettings["IsEmbeddedSimulated"], out isEmSimulated);
                    _printerBridge = new PrinterBridge(String.Empty, isEmSimulated);
                }
            }
            finally {
                _readerWriterLock.ExitWriteLock();
            }
        }
    }

    public interface IPrinterFactory {
        PrinterBridge PrinterBridge { get; }

        /// <summary>
        /// The false default applies only to calls made through this interface, because the class's
        /// own method declares no default.
        /// </summary>
        void CreatePrinter(bool forceRefresh = false);
    }
}
