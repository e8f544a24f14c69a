/*
 * Holds string data for one named bay at a start point and a done point: spool serial, material ID
 * and volume for both, plus a dryness state for start only. The fields begin at MSTrace's
 * undefined or floating-zero strings and are filled by position from string arrays. They are
 * rendered either as a labeled line or as a pipe-delimited fragment.
 */
namespace ModelServerTypes
{
    /// <summary>
    ///  MultiExtruder bay data.
    /// </summary>
    public class MultiExtruderBay
    {
        private string _bayName;
        private string _spoolSerialStart;       
        private string _materialIDStart;        
        private string _volumeStart;        
        private string _drynessStateStart;      
        private string _spoolSerialDone;        
        private string _materialIDDone;     
        private string _volumeDone;

        public MultiExtruderBay(string bayName)
        {
            _bayName = bayName;
            _spoolSerialStart       = MSTrace._strUndefined;
            _materialIDStart        = MSTrace._strUndefined;
            _volumeStart            = MSTrace._strFloatingZero;
            _drynessStateStart      = MSTrace._strUndefined;
            _spoolSerialDone        = MSTrace._strUndefined;
            _materialIDDone         = MSTrace._strUndefined;
            _volumeDone             = MSTrace._strFloatingZero;
        }

        public string BayName
        {
            get { return _bayName; }
            set { _bayName = value; }
        }
        
        public string SpoolSerialStart
        {
            get { return _spoolSerialStart; }
            set { _spoolSerialStart = value; }
        }

        public string MaterialIDStart
        {
            get { return _materialIDStart; }
            set { _materialIDStart = value; }
        }

        public string VolumeStart
        {
            get { return _volumeStart; }
            set { _volumeStart = value; }
        }

        public string DrynessStateStart
        {
            get { return _drynessStateStart; }
            set { _drynessStateStart = value; }
        }

        public string SpoolSerialDone
        {
            get { return _spoolSerialDone; }
            set { _spoolSerialDone = value; }
        }

        public string MaterialIDDone
        {
            get { return _materialIDDone; }
            set { _materialIDDone = value; }
        }

        public string VolumeDone
        {
            get { return _volumeDone; }
            set { _volumeDone = value; }
        }

        /// <summary>
        /// bayData must hold at least two elements, spool serial then material ID, or indexing
        /// throws IndexOutOfRangeException. Element 2 sets the volume and element 3 the dryness
        /// state only when present; otherwise both keep their earlier values. For example, a
        /// two-element array leaves VolumeStart at its default.
        /// </summary>
        public void SetBayDataStart(string[] bayData)
        {
            _spoolSerialStart = bayData[0];
            _materialIDStart = bayData[1];
            if(bayData.Length > 2)
                _volumeStart = bayData[2];
            if(bayData.Length > 3)
                _drynessStateStart = bayData[3];
        }

        /// <summary>
        /// Uses the same positional layout as SetBayDataStart for the first three elements; a
        /// fourth element is ignored because the done side has no dryness field.
        /// </summary>
        public void SetBayDataDone(string[] bayData)
        {
            _spoolSerialDone = bayData[0];
            _materialIDDone = bayData[1];
            if(bayData.Length > 2)
                _volumeDone = bayData[2];
        }

        public string OutputString()
        {
            return(string.Format("BayName: {0}; SpoolSerialStart: {1}; MaterialIDStart: {2}; VolumeStart: {3}; DrynessStateStart: {4}; SpoolSerialDone: {5}; MaterialIDDone{6}; VolumeDone: {7}", BayName, SpoolSerialStart, MaterialIDStart, VolumeStart, DrynessStateStart, SpoolSerialDone, MaterialIDDone, VolumeDone));
        }

        /// <summary>
        /// Eight pipe-separated fields with no labels, in fixed order: bay name, the four start
        /// values, then the three done values.
        /// </summary>
        public string FragmentOutput()
        {
            return(string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", BayName, SpoolSerialStart, MaterialIDStart, VolumeStart, DrynessStateStart, SpoolSerialDone, MaterialIDDone, VolumeDone));
        }
    }   // class MultiExtruderBay
}   // namespace ModelServerTypes
