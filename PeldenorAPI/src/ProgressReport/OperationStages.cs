using Telnedex.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeldenorAPI.ProgressReport
{

    internal class OperationStages
    {
        static readonly double DefaultTimeWeight = 10.0;

        /// <summary>
        /// Every enum value starts with weight 10, so any stage not tuned below still counts; names
        /// that share a value share one stage.
        /// </summary>
        static readonly Dictionary<JobOperations, PeldenorStage> OperationStageMap = Enum.GetValues(typeof(JobOperations))
                                            .Cast<JobOperations>()
                                            .Distinct()
                                            .ToDictionary(op => op, op => new PeldenorStage(op, DefaultTimeWeight));

        /// <summary>
        /// Relative weights: with all seven tuned stages plus NotSet, their sum is 96, so convert
        /// alone counts for about 31% of the total.
        /// </summary>
        static OperationStages()
        {
            OperationStageMap[JobOperations.JobOperations_read_web].TimeWeight = 5.0;
            OperationStageMap[JobOperations.JobOperations_convert].TimeWeight = 30.0;
            OperationStageMap[JobOperations.JobOperations_map_seed].TimeWeight = 5.0;
            OperationStageMap[JobOperations.JobOperations_solve].TimeWeight = 5.0;
            OperationStageMap[JobOperations.JobOperations_track].TimeWeight = 35.0;
            OperationStageMap[JobOperations.JobOperations_solve_geom].TimeWeight = 8.0;
            OperationStageMap[JobOperations.JobOperations_spherical].TimeWeight = 8.0;
            // The catch-all stage weighs nothing, so unknown progress never moves the overall
            // percentage.
            OperationStageMap[JobOperations.JobOperations_NotSet].TimeWeight = 0.0;
        }

        /// <summary>
        /// Each stage is listed once, even when the input names it twice or names the catch-all.
        /// </summary>
        public static OperationStages GetOperationStages(IEnumerable<JobOperations> operations)
        {
            var oStages = operations.Select(op => OperationStageMap[op]).ToList();

            // add the 'unknown category' which is not a particular job operation
            oStages.Add(OperationStageMap[JobOperations.JobOperations_NotSet]);

            return new OperationStages(oStages.Distinct());
        }


        public List<PeldenorStage> StageList { get; }


        private OperationStages(IEnumerable<PeldenorStage> stages)
        {
            StageList = stages.ToList();
        }

        /// <summary>
        /// Returns null for a stage not in this operation's list.
        /// </summary>
        public PeldenorStage GetStage(JobOperations op)
        {
            return StageList.Find(s => s.Stage == op);
        }
    }
}
