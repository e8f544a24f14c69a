/*
 * Holds string keys shared across the driver. These include job option keys for start delay,
 * copies, waste estimation and print mode, a display property key, three waste-bin warning keys
 * with the pj: prefix, and the gram unit symbol used for material amounts.
 */
namespace PrinterDriverPJ
{
    public static class PJConstants
    {
        public const string JobStartTimeOptionKey = "job_start_delay";
        public const string NumberOfJobCopies = "number_of_job_copies";
        public const string WasteEstimationInGramsKey = "waste_estimation";

        public const string BeforePrintWarnings = "before_print_warnings";

        public const string PrintModeOptionKey = "print_mode";
        public const string PrintModeIdOptionKey = "print_mode_id";

        public const string IsDistributedPrintModeOptionKey = "is_distributed_print_mode";

        public const string PrintModeDisplayPropertyKey = "printMode";

        public const string WASTE_BIN_FULL_KEY = "pj:EstimatedConsumptionWarnings.waste_bin_full";

        public const string WASTE_ABOUT_TO_BE_FULL_KEY = "pj:EstimatedConsumptionWarnings.waste_bin_will_get_full";

        public const string RECOMEND_TO_CLEAR_WASTE_KEY = "pj:EstimatedConsumptionWarnings.recommend_to_clean";

        public const string MaterialUnit = "g";
    }
}
