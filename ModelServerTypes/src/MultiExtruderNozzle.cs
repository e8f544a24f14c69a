/*
 * Holds string data for one named nozzle: extruder, material name and ID, an estimated volume, a
 * used volume and a temperature override. The fields start at MSTrace's undefined or floating-zero
 * strings and are filled by position from string arrays at start and at done. They are rendered
 * either as a labeled line or as a pipe-delimited fragment.
 */
namespace ModelServerTypes
{
    /// <summary>
    /// Multi-extruder nozzle data.
    /// </summary>
    public class MultiExtruderNozzle
    {
        private string _nozzleName;                 
        private string _extruderName;               
        private string _materialName;               
        private string _materialID;                 
        private string _volumeEstimate;             
        private string _volumeUsed;                 
        private string _tempOverride;

        public MultiExtruderNozzle(string nozzleName)
        {
            _nozzleName = nozzleName;
            _extruderName = MSTrace._strUndefined;
            _materialName = MSTrace._strUndefined;
            _materialID = MSTrace._strUndefined;
            _volumeEstimate = MSTrace._strFloatingZero;
            _volumeUsed = MSTrace._strFloatingZero;
            _tempOverride = MSTrace._strFloatingZero;
        }

        public string NozzleName
        {
            get { return _nozzleName; }
            set { _nozzleName = value; }
        }

        public string ExtruderName
        {
            get { return _extruderName; }
            set { _extruderName = value; }
        }

        public string MaterialName
        {
            get { return _materialName; }
            set { _materialName = value; }
        }

        public string MaterialID
        {
            get { return _materialID; }
            set { _materialID = value; }
        }

        public string VolumeEstimate
        {
            get { return _volumeEstimate; }
            set { _volumeEstimate = value; }
        }

        public string VolumeUsed
        {
            get { return _volumeUsed; }
            set { _volumeUsed = value; }
        }

        public string TempOverride
        {
            get { return _tempOverride; }
            set { _tempOverride = value; }
        }

        /// <summary>
        /// nozzleData needs at least five elements, in the order extruder, material name, material
        /// ID, volume, temperature override; fewer elements throw IndexOutOfRangeException. Here
        /// element 3 goes to VolumeEstimate.
        /// </summary>
        public void SetNozzleDataStart(string[] nozzleData)
        {
            _extruderName = nozzleData[0];
            _materialName = nozzleData[1];
            _materialID = nozzleData[2];
            _volumeEstimate = nozzleData[3];
            _tempOverride = nozzleData[4];
       }

        /// <summary>
        /// Uses the same five-element layout as SetNozzleDataStart, except that element 3 goes to
        /// VolumeUsed. VolumeEstimate from the start call is therefore kept, while the other four
        /// fields are overwritten.
        /// </summary>
        public void SetNozzleDataDone(string[] nozzleData)
        {
            _extruderName = nozzleData[0];
            _materialName = nozzleData[1];
            _materialID = nozzleData[2];
            _volumeUsed = nozzleData[3];
            _tempOverride = nozzleData[4];
        }

        public string OutputString()
        {
            return(string.Format("NozzleName: {0}; ExtruderName: {1}; MaterialName: {2}; MaterialID: {3}; VolumeEstimate: {4}; VolumeUsed: {5}; TempOverride: {6}", NozzleName, ExtruderName, MaterialName, MaterialID, VolumeEstimate, VolumeUsed, TempOverride));
        }

        /// <summary>
        /// Seven pipe-separated fields with no labels, in fixed order: nozzle name first, then the
        /// six values in property order.
        /// </summary>
        public string FragmentOutput()
        {
            return(string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}", NozzleName, ExtruderName, MaterialName, MaterialID, VolumeEstimate, VolumeUsed, TempOverride));
        }
    }   // class MultiExtruderNozzle
}   // namespace ModelServerTypes
