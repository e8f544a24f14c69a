/*
 * Gives a read-only view of a queued job: its identity, file, flags, queue order, status, start
 * time and slice progress. JobDescriptor implements it.
 */
using System;
using Common.Data.Enums;

namespace Common.Data.Helpers.Database.JobMgmt
{
    /// <summary>
    /// Read-only view of a job of the queue.
    /// </summary>
    public interface IReadOnlyJobDescriptor
    {
        string JobId { get; }

        string JobFileName { get; }

        string FileToken { get; }

        int TrayFlags { get; }

        /// <summary>
        /// In JobDescriptor, this is true when TrayFlags has the PffTray bit set.
        /// </summary>
        bool IsPff { get; }

        int Order { get; }

        eTrayState Status { get; }

        DateTime PrintStartTime { get; }

        int PrintModeTypeId { get; }

        /// <summary>
        /// JobDescriptor treats this as 0-based.
        /// </summary>
        int CurrentSlice { get; }

        int TotalSlices { get; }
    }
}
