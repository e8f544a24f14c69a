namespace PJService.Data.Estimations
{
    using System.Collections.Generic;

    /// <summary>
    /// Print mode estimation class.
    /// </summary>
    public class PrintModeEstimations
    {
        /// <summary>
        /// The default uses a new PrintMode with all times, waste and slice counts at zero.
        /// </summary>
        public PrintModeEstimations()
            : this(new PrintMode(), 0, 0.0f, 0.0f, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintModeEstimations"/> class.
        /// </summary>
        /// <param name="printMode">The print mode.</param>
        /// <param name="time">Estimation time.</param>
        /// <param name="slice0Time">The slice0 time.</param>
        /// <param name="wasteEstimation">Follows velocity estimation. How fast we print comparing to original UV (positive number).
        /// For example for target UV = 100%, and estimation UV = 50% the velocity estimation = -50% which means that we are printing faster (to reach 100%) by 50%.</param>
        /// <param name="numberOfSlices">The number of slices.</param>
        public PrintModeEstimations(PrintMode printMode, int time, float slice0Time, float wasteEstimation, int numberOfSlices)
        {
            // The collections are always created empty, so MaterialConsumptions, TimePerSlice and
            // MaterialConsumptionPerSlice are never null after construction.
            AssociatedPrintMode = printMode;
            Time = time;
            Slice0Time = slice0Time;
            WasteEstimation = wasteEstimation;
            NumberOfSlices = numberOfSlices;
            // NumUV, ExpectedNumUV and EstimationBasketPath are not set here, so they stay 0 or
            // null until assigned.
            MaterialConsumptions = new List<MaterialEstimation>();
            TimePerSlice = new List<float>();
            // Per-slice consumption is keyed by material name; each list holds one value per
            // slice.
            MaterialConsumptionPerSlice = new Dictionary<string, List<float>>();
        }

        /// <summary>
        /// Gets or sets the print mode.
        /// </summary>
        /// <value>
        /// The print mode.
        /// </value>
        public PrintMode AssociatedPrintMode { get; set; }

        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>
        /// The time.
        /// </value>
        public int Time { get; set; }

        /// <summary>
        /// Follows velocity estimation. How fast we print comparing to original UV (positive number).
        /// For example for target UV = 100%, and estimation UV = 50% the velocity estimation = -50% which means that we are printing faster (to reach 100%) by 50%.
        /// </summary>
        public float WasteEstimation { get; set; }

        /// <summary>
        /// This is the first slice time. This will be printed on Tray 0, so this is likely to be slightly bigger than the average.
        /// This value is in seconds
        /// </summary>
        public float Slice0Time { get; set; }

        /// <summary>
        /// Gets or sets the estimation basket path.
        /// </summary>
        /// <value>
        /// The estimation basket path.
        /// </value>
        public string EstimationBasketPath { get; set; }

        /// <summary>
        /// Gets or sets the number of slices used to calculate the estimations.
        /// </summary>
        public int NumberOfSlices { get; set; }

        /// <summary>
        /// Gets or sets the material consumptions.
        /// </summary>
        /// <value>
        /// The material consumptions.
        /// </value>
        public List<MaterialEstimation> MaterialConsumptions { get; set; }

        /// <summary>
        /// Number of UV layers.
        /// </summary>
        public int NumUV { get; set; }

        /// <summary>
        /// Gets or sets the number of UV layers expected in order to match the desired UV ratio.
        /// </summary>
        public int ExpectedNumUV { get; set; }

        /// <summary>
        /// Gets or sets the time for each slice.
        /// </summary>
        public IList<float> TimePerSlice { get; set; }

        /// <summary>
        /// Gets or sets the material consumption per each slice.
        /// </summary>
        public IDictionary<string, List<float>> MaterialConsumptionPerSlice { get; set; }
    }
}
