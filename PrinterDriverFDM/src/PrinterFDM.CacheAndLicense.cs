/*
 * Keeps the cached printer status current and checks that status before sending license files.
 * UpdateCache asks the FDM driver for a status item, stores it in _psi and copies it into printer
 * info unless the printer reports not found; RefreshCache and SendLicenseFile both go through it.
 * Ping checks reachability, then status, updating Connected and raising back-online or offline
 * events. SendLicenseFile needs a supported model and an upgrading state, read from a status
 * refreshed just before the check, and refreshes the cache again afterwards whether or not the
 * send succeeded.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using NLog;

using PrinterDriverFDM.Facade;

using PrinterService;
using PrinterService.Exceptions;

using FDMStatusTypes;
using FDMStatusTypes.MultiExtruderStatusFile;
using CommServerClient;


namespace PrinterDriverFDM
{
    public partial class PrinterFDM : IPrinterRemote, IPrinter
    {
        /// <summary>
        /// The now flag is passed straight to GetStatus: SendLicenseFile passes true and
        /// RefreshCache passes false. The second lambda given to ExecuteOperation logs failures of
        /// the status request.
        /// </summary>
        private void UpdateCache(bool now)
        {
            Logger.Info("Refreshing cache for {0}:  ", Name);
            ExecuteOperation(() =>
            {
                // _psi is overwritten even when GetStatus returns null, so the null check below
                // then skips the printer info update.
                _psi = _printerDriverFdm.GetStatus(this, now);

                if (_psi != null)
                {
                    // Multi-extruder items use their own state enum, so the exact runtime type
                    // decides which PRINTERNOTFOUND constant is compared. A subclass of
                    // MultiExtruderPrinterStatusItem would take the else branch.
                    if (_psi.GetType() == typeof(MultiExtruderPrinterStatusItem))
                    {
                        if (_psi.Status != MultiExtruderPrinterStates.PRINTERNOTFOUND)
                        {
                            UpdatePrinterInfoFromStatus();
                        }
                    }
                    else if (_psi.Status != PrinterStates.PRINTERNOTFOUND)
                    {
                        UpdatePrinterInfoFromStatus();
                    }
                }
            },
            ex =>
            {
                Logger.Error(ex, "request to get status failed");
            });
        }

        public void RefreshCache()
        {
            try
            {
                // This is the non-forcing refresh. Any exception that escapes UpdateCache is
                // logged by its message only.
                UpdateCache(false);
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to refresh cache: " + ex.Message);
            }
        }

        /// <summary>
        /// Get MAC address given an IP address
        /// </summary>
        /// <param name="addr"> IP address</param>
        /// <returns>Returns MAC address, or null if it could not be resolved</returns>
        internal static PhysicalAddress GetMAC(IPAddress addr)
        {
            // Packs the address bytes into a uint without reordering them. For an IPv6 address
            // only the first four bytes are read.
            uint ipAdd = BitConverter.ToUInt32(addr.GetAddressBytes(), 0);
            byte[] mac = new byte[6];
            // SendARP takes this length as the buffer size. A zero return means success, and the
            // six-byte buffer then holds the MAC.
            int macAddLen = mac.Length;
            //iphlpapi.dll DLL call
            if (SendARP(ipAdd, 0, mac, ref macAddLen) == 0)
            {
                return new PhysicalAddress(mac);
            }
            return null;
        }

        public async Task<bool> Ping(CancellationToken cancellationToken)
        {
            // The token can only cancel the task before it starts; it does not stop checks that
            // are already running.
            return await Task.Factory.StartNew(() =>
        {
            bool responded = false;

            try
            {
                // The result reports reachability only. A reachable printer whose status check
                // fails still returns true while Connected becomes false.
                responded = _printerDriverFdm.CouldBeReached(this);
                if (responded)
                {
                    if (_printerDriverFdm.CheckStatus(this))
                    {
                        Connected = true;

                        // Notify others that our printer is back online
                        if (PrinterBackOnline != null)
                        {
                            // PrinterBackOnline fires on every successful status check, even when
                            // Connected was already true.
                            PrinterBackOnline(this);
                        }
                    }
                    else
                    {
                        // Notify others that our printer went offline
                        if (Connected && PrinterOffline != null)
                        {
                            // Offline fires only when the printer goes from connected to not
                            // connected. An unreachable printer clears Connected without raising
                            // the event.
                            PrinterOffline(this);
                        }
                        Connected = false;
                    }
                }
                else
                    Connected = false;

            }
            catch (PingException)
            {
                //ignore the PING error Printer will treat it as Offline.
            }

            // After a PingException, Connected is left unchanged and false is returned.
            return responded;
        }, cancellationToken);
        }

        #region Printer Interface Members

        public Task<PrinterStatus> SendFirmwareFile(string filePath, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                return ExecuteUpdateFileOperation((updateFileExecutor) =>
                {
                    updateFileExecutor.SendFirmwareFile(this, filePath, username);

                    // _currentStatus is returned as it stands after the send; this method does not
                    // refresh the cache.
                    return _currentStatus;
                });
            }, cancellationToken);
        }

        bool CanAcceptLicenseFiles()
        {
            // SendLicenseFile rejects any model outside this list before it checks the status.
            if (ModelType == FDMStatusTypes.PrinterTypes.waikiki ||
                ModelType == FDMStatusTypes.PrinterTypes.lffs ||
                ModelType == FDMStatusTypes.PrinterTypes.kahuku ||
                ModelType == FDMStatusTypes.PrinterTypes.kapaa ||
                ModelType == FDMStatusTypes.PrinterTypes.FORTUS900MCEMEA)
                return true;

            return false;
        }

        public Task<PrinterStatus> SendLicenseFile(string filePath, string username, string backOfficeKey, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                // Forces a fresh status so the upgrade-state check reads current data. If the
                // refresh leaves _psi null, GetType throws, and the catch below reports that
                // failure.
                UpdateCache(true);
                try
                {
                    if(!CanAcceptLicenseFiles())
                        throw new LicenseFileUnacceptedException(string.Format("FDM printer {0} does not accept license files.", Name));
                    if (_psi.GetType() == typeof(MultiExtruderPrinterStatusItem))
                    {
                        if (((MultiExtruderPrinterStatusItem)_psi).Status != MultiExtruderPrinterStates.UPGRADING)
                        {
                            throw new PrinterNotInUpgradeStateException(string.Format("FDM printer {0} is not in upgrade mode", Name));
                        }
                    }
                    else
                    {
                        if (((PrinterStatusItem)_psi).Status != PrinterStates.UPGRADING)
                        {
                            throw new PrinterNotInUpgradeStateException(string.Format("FDM printer {0} is not in upgrade mode", Name));
                        }
                    }

                    // The path is checked only after the model and state checks, so an empty path
                    // on a printer that is not upgrading reports the state error.
                    if (string.IsNullOrEmpty(filePath))
                    {
                        throw new ArgumentException("Input license file string is empty");
                    }

                    _printerDriverFdm.SendLicenseFile(this, filePath, username);

                    return _currentStatus;
                }
                catch (Exception ex)
                {
                    string message = "request to send material license file failed for printer serial=" + SerialNumber + " and model=" + Model + " with message: " + ex.Message;
                    Logger.Error(ex, message);
                    // Every failure, including the typed license and upgrade exceptions, is
                    // rethrown as a plain Exception around the original. Callers must inspect
                    // InnerException to tell these failures apart.
                    throw new Exception(message, ex);
                }
                finally
                {
                    // Runs after both success and failure, so the cache shows the printer state
                    // after the attempt.
                    UpdateCache(true);
                }
            }, cancellationToken);
        }

        bool CanAcceptSetupCodes()
        {
            // Setup-code support uses its own model list; lffs appears both here and in the
            // license list.
            if (ModelType == FDMStatusTypes.PrinterTypes.R900 ||
                ModelType == FDMStatusTypes.PrinterTypes.R900PLUS ||
                ModelType == FDMStatusTypes.PrinterTypes.FORTUS450CR1 ||
                ModelType == FDMStatusTypes.PrinterTypes.FORTUS380CR1 ||
                ModelType == FDMStatusTypes.PrinterTypes.lffs)
                return true;

            return false;
        }

        #endregion
    }
}
