namespace TrayData
{
    // Class for slicing requests
    public class SliceReqData
    {
        /// <summary>
        /// Defaults slice the whole model, from zero up to float.MaxValue, so an unset upper bound
        /// never cuts the model short.
        /// </summary>
        public SliceReqData()
        {
            SliceFromMM = 0;
            SliceToMM = float.MaxValue;
            OutputPath = "";
        }

        // In millimeters
        public float SliceFromMM { get; set; }

        // in millimeters
        public float SliceToMM { get; set; }

        public string OutputPath { get; set; }
    }
}
