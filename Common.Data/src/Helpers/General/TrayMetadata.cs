namespace Common.Data.Helpers.General
{
    public class TrayMetadata
    {
        /// <summary>
        /// If true, will avoid validating TripleResin/TripleSupport input files for jetting resolution purposes
        /// </summary>
        public bool SkipValidation { get; set; }

        public string ApiServiceVersion { get; set; }

        public int PrintMode { get; set; }

        public int MachineId { get; set; }
    }
}
