using DicomToPrint.Models.Profiles;

namespace DicomToPrint.ViewModels
{
    /// <summary>
    /// Display state for the "Selected Profile" bar. CalibrationKvp and KVP are reported
    /// separately - KVP comes from the DICOM data, calibration KVP comes from the matched
    /// profile. The remaining fields are profile metrics, which are null when no profile
    /// has been loaded.
    /// </summary>
    public sealed class SelectedProfileSummary : ViewModelBase
    {
        /// <summary>
        /// Default state: no DICOM selected, no profile loaded.
        /// </summary>
        public SelectedProfileSummary()
        {
        }

        /// <summary>
        /// DicomKvp is set even when there is no profile, so the bar can show the scan voltage
        /// while every profile metric stays null.
        /// </summary>
        public SelectedProfileSummary(int? dicomKvp, ProfileEntry entry)
        {
            DicomKvp = dicomKvp;
            // A null entry or an entry without a profile leaves every profile value null and
            // IsBrisavia false.
            if (entry != null && entry.Profile != null)
            {
                var p = entry.Profile;
                CalibrationKvp = p.CtTubeVoltage;
                TissueMatrixValue = p.TissueMatrix;
                RadioMatrixValue = p.RadioMatrix;
                MixingCoatingValue = p.MixingCoating;
                IsBrisavia = entry.Source == ProfileSource.Brisavia;
            }
        }

        public bool IsBrisavia { get; }
        public int? DicomKvp { get; }
        public int? CalibrationKvp { get; }
        public int? TissueMatrixValue { get; }
        public int? RadioMatrixValue { get; }
        public int? MixingCoatingValue { get; }
    }
}
