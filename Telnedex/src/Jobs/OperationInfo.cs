using System;
using System.Collections.Generic;
using System.Linq;
using Telnedex.Model;

namespace Telnedex.Jobs
{
    /// <summary>
    /// A job operation's label and its share of a multi-step job: the operations in their declared
    /// order each take an equal part of the whole.
    /// </summary>
    public class OperationInfo
    {
        static readonly Dictionary<JobOperations, string> Labels = new Dictionary<JobOperations, string>
        {
            { JobOperations.UNKNOWN, "Processing" },
            { JobOperations.MergeSTLs, "Merging STLs" },
            { JobOperations.Slice, "Slicing" },
            { JobOperations.GenerateSupports, "Generating supports" },
            { JobOperations.DetectSupportBottom, "Detecting support bottom" },
            { JobOperations.FindInteriorArea, "Finding interior area" },
            { JobOperations.GenerateToolpaths, "Generating toolpaths" },
            { JobOperations.SaveCMBFile, "Saving CMB file" },
            { JobOperations.SendCMB, "Sending CMB" },
            { JobOperations.MergeCMB, "Merging CMBs" },
            { JobOperations.SearchOrient, "Searching orientation" },
            { JobOperations.RotateCMB, "Rotating CMB" },
            { JobOperations.SaveSGMFile, "Saving SGM file" }
        };

        static readonly int StepCount = Labels.Count - 1;

        readonly JobOperations _operation;

        OperationInfo(JobOperations operation)
        {
            _operation = operation;
        }

        public static OperationInfo FromJobOperations(JobOperations operation) => new OperationInfo(operation);

        public string Label => Labels.TryGetValue(_operation, out var label) ? label : _operation.ToString();

        /// <summary>
        /// The whole job's percentage when this operation is pctComplete (0–100) done. A single
        /// step is the whole job; an unknown operation in a multi-step job counts as the whole job.
        /// </summary>
        public double PctComplete(bool multiStepJob, double pctComplete)
        {
            int step = (int)_operation;
            if (!multiStepJob || step < 1 || step > StepCount)
            {
                return pctComplete;
            }
            return ((step - 1) * 100.0 + pctComplete) / StepCount;
        }
    }

    public static class OperationProgressExtensions
    {
        /// <summary>
        /// The operation whose label starts the progress message, else the current one.
        /// </summary>
        public static JobOperations OperationFromProgressString(this string message, JobOperations current)
        {
            if (string.IsNullOrEmpty(message))
            {
                return current;
            }
            foreach (JobOperations operation in Enum.GetValues(typeof(JobOperations)).Cast<JobOperations>().Where(op => op != JobOperations.UNKNOWN))
            {
                if (message.StartsWith(OperationInfo.FromJobOperations(operation).Label, StringComparison.InvariantCultureIgnoreCase))
                {
                    return operation;
                }
            }
            return current;
        }
    }
}
