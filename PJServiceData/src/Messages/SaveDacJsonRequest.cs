/*
 * Carries DacInputJSON, its output path, long bone data and a model depth that is null when
 * absent.
 */
using PJService.Data.Nodes;

namespace PJService.Data.Messages
{
    public class SaveDacJsonRequest
    {
        public string DacInputJSON { get; set; }
        public string JsonOutputPath { get; set; }
        public LongBoneData LongBoneData { get; set; }
        public float? ModelDepth { get; set; }
    }
}
