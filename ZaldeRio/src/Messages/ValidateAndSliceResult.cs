using System.Collections.Generic;

namespace ZaldeRio.Messages
{
    public class ValidateAndSliceResult
    {
        public enum ValidationRc
        {
            OkValidate,
            ErrorValidate
        }
        
        // This dictionary maps invalid item id to the number of invalid bodies in it.
        public Dictionary<string, int> InvalidBodies { get; set; } = new Dictionary<string, int>();

        public int Status
        {
            get;
            set;
        } = (int)ValidationRc.ErrorValidate;

        public float PartVolume { get; set; }

        public float SupportVolume { get; set; }

        public int NumOfSlices { get; set; }
    }
}
