/*
 * Bundles the printer status, its error lists, resin tank data and job descriptors into one
 * message-contract reply, so a single call returns both status and queue.
 */
using Common.Data.Enums;
using Common.Data.Helpers;
using Common.Data.Helpers.General;
using System.Collections.Generic;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// Printer status and queue result
    /// </summary>
    [MessageContract]
    public class PrinterStatusAndQueueResult
    {
        /// <summary>
        /// Status defaults to Disconnected and every list starts empty, so a reply that is never
        /// filled reads as disconnected with no errors, tanks or jobs, not as nulls.
        /// </summary>
        public PrinterStatusAndQueueResult()
        {
            PrinterStatus = ePrinterStatus.Disconnected;
            PrinterErrors = new List<ServerError>();
            ErrorsForRaygun = new List<RaygunError>();
            ResinsTanks = new List<ResinTank>();
            Jobs = new List<JobDescriptorExtern>();
        }

        [MessageBodyMember(Name = "printerStatus")]
        public ePrinterStatus PrinterStatus { get; set; }

        /// <summary>
        /// All the printers errors.
        /// </summary>
        [MessageBodyMember(Name = "printerErrors")]
        public List<ServerError> PrinterErrors { get; set; }

        /// <summary>
        /// Only the printers Errors To be Sent to RayGun
        /// </summary>
        [MessageBodyMember(Name = "raygunErrors")]
        public List<RaygunError> ErrorsForRaygun { get; set; }

        [MessageBodyMember(Name = "resinTanks")]
        public List<ResinTank> ResinsTanks { get; set; }

        [MessageBodyMember(Name = "jobs")]
        public List<JobDescriptorExtern> Jobs { get; set; }
    }
}
