/*
 * Pairs a job operation with a non-negative relative time weight; the operation is fixed at
 * construction, and only code inside the assembly can change the weight.
 */
using Telnedex.Model;
using System;

namespace PeldenorAPI.ProgressReport
{
    internal class PeldenorStage
    {
        public JobOperations Stage        
        { 
            get; 
        }
        public double TimeWeight        
        { 
            get; 
            internal set; 
        }
        public PeldenorStage(JobOperations stage, double timeWeight)
        {
            if (timeWeight < 0.0) { throw new ArgumentOutOfRangeException("timeWeight"); }

            Stage = stage;
            TimeWeight = timeWeight;
        }
    }
}
