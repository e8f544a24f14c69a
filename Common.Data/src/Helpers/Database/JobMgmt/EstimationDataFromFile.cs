using System;
using System.Collections.Generic;

namespace Common.Data.Helpers.Database.JobMgmt
{
    /// <summary>
    /// Estimations read from the estimation file of a tray: total time in seconds, grams per model
    /// and support material, and per slice the time (seconds, accumulated) and the consumption.
    /// </summary>
    public class EstimationDataFromFile
    {
        public EstimationDataFromFile()
        {
            ModelResinNamesConsumptions = new Dictionary<string, float>();
            SupportResinNamesConsumptions = new Dictionary<string, float>();
            AccumulatedSliceTime = new List<double>();
            ResinConsumptionPerSlice = new List<Tuple<string, List<double>>>();
        }

        public double EstimatedTimespan { get; set; }

        public Dictionary<string, float> ModelResinNamesConsumptions { get; set; }

        public Dictionary<string, float> SupportResinNamesConsumptions { get; set; }

        public double TimePerSlice { get; set; }

        public List<double> AccumulatedSliceTime { get; set; }

        public List<Tuple<string, List<double>>> ResinConsumptionPerSlice { get; set; }
    }
}
