/*
 * Builds one printer profile of the base type from a profile in any of three API model namespaces.
 * It copies the common identity fields and, where the source has them, a shrinkage compensation
 * factor and the Zsm and Zsmid strings. Each constructor hands its argument to the MapProperties
 * overload with the same parameter type, so the compiler picks the mapping from the argument's
 * static type. The three paths differ: only the base-type path copies MaterialProfiles, only the
 * v2 path copies Zsm and Zsmid, and both the v2 and v1 paths copy the shrinkage factor.
 */
using X3DAPIv3.Model;

namespace PrinterDriverPBF
{   
    public class ExtendedPrinterProfilePBF : PrinterProfilePBF
    {
        /// <summary>
        /// Stays null unless a v2 or v1 source carries a factor. In that case a new ShrinkagePBF is
        /// built from the source's X, Y and Z, so the source's own factor object is not kept.
        /// </summary>
        public ShrinkagePBF ShrinkageCompensationFactor;
        public string Zsm;
        public string Zsmid;

        /// <summary>
        /// Leaves ShrinkageCompensationFactor, Zsm and Zsmid at null, since the base-type mapping
        /// does not set them.
        /// </summary>
        public ExtendedPrinterProfilePBF(PrinterProfilePBF printerProfilePBF)
        {
            MapProperties(printerProfilePBF);
        }

        public ExtendedPrinterProfilePBF(X3DAPIv2.Model.PrinterProfilePBF printerProfilePBFv2)
        {
            MapProperties(printerProfilePBFv2);
        }

        public ExtendedPrinterProfilePBF(GALSATO.Model.PrinterProfilePBF printerProfilePBFv1)
        {
            MapProperties(printerProfilePBFv1);
        }

        private void MapProperties(PrinterProfilePBF printerProfilePBF)
        {
            ApiVersion = printerProfilePBF.ApiVersion;
            FirmwareVersion = printerProfilePBF.FirmwareVersion;
            Id = printerProfilePBF.Id;
            ModelName = printerProfilePBF.ModelName;
            ModelType = printerProfilePBF.ModelType;
            Name = printerProfilePBF.Name;
            SerialNumber = printerProfilePBF.SerialNumber;
            MaterialProfiles = printerProfilePBF.MaterialProfiles;
        }

        private  void MapProperties(X3DAPIv2.Model.PrinterProfilePBF printerProfilePBF)
        {
            ApiVersion = printerProfilePBF.ApiVersion;
            FirmwareVersion = printerProfilePBF.FirmwareVersion;
            Id = printerProfilePBF.Id;
            ModelName = printerProfilePBF.ModelName;
            ModelType = printerProfilePBF.ModelType;
            Name = printerProfilePBF.Name;
            SerialNumber = printerProfilePBF.SerialNumber;
            // The version 2 shrinkage factor is copied only when it is present, as in the
            // version 1 path below.
            if(printerProfilePBF.ShrinkageCompensationFactor != null)
                ShrinkageCompensationFactor = new ShrinkagePBF(printerProfilePBF.ShrinkageCompensationFactor.X, printerProfilePBF.ShrinkageCompensationFactor.Y, printerProfilePBF.ShrinkageCompensationFactor.Z);
            Zsm = printerProfilePBF.Zsm;
            Zsmid = printerProfilePBF.Zsmid;
        }

        private void MapProperties(GALSATO.Model.PrinterProfilePBF printerProfilePBF)
        {
            ApiVersion = printerProfilePBF.ApiVersion;
            FirmwareVersion = printerProfilePBF.FirmwareVersion;
            Id = printerProfilePBF.Id;
            ModelName = printerProfilePBF.ModelName;
            ModelType = printerProfilePBF.ModelType;
            Name = printerProfilePBF.Name;
            SerialNumber = printerProfilePBF.SerialNumber;
            if(printerProfilePBF.ShrinkageCompensationFactor != null)
                ShrinkageCompensationFactor = new ShrinkagePBF(printerProfilePBF.ShrinkageCompensationFactor.X, printerProfilePBF.ShrinkageCompensationFactor.Y, printerProfilePBF.ShrinkageCompensationFactor.Z);
        }
    }
}
