using Common.Data.Enums;
using Common.Data.Helpers.Database.JobMgmt;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Data.Messages
{
    //This class is being used for data transfer between the Server of apps and the Client.
    // It only fetches the basic fields and dosnt expose to the ugly implementation.
    [DataContract]
    public class JobStatusExtern
    {
        /// <summary>
        /// Only Status, CurrentSliceNum, TotalNumSlices and EstimatedDuration are data members; the
        /// consumption and slice-time lists are copied here but never serialized, so a remote
        /// client receives them as null.
        /// </summary>
        public JobStatusExtern(JobDescriptor basis)
        {
            CurrentSliceNum = basis.CurrentSlice;
            TotalNumSlices = basis.TotalSlices;
            Status = basis.Status;
            EstimatedDuration = basis.EstDuration;
            ConsumptionPerSlice = basis.ConsumptionPerSlice;
            AccSliceTime = basis.AccSliceTime;
        }

        [DataMember]
        public eTrayState Status { get; set; }

        [DataMember]
        public int CurrentSliceNum { get; set; }

        [DataMember]
        public int TotalNumSlices { get; set; }

        [DataMember]
        public TimeSpan EstimatedDuration { get; set; }

        public List<Tuple<string, List<double>>> ConsumptionPerSlice { get; set; }

        public List<double> AccSliceTime { get; set; }
    }
}
