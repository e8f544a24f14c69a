/*
 * Turns a printer status object into a MaterialInfo that holds one LoadedMaterial per material
 * slot. Convert picks a branch by the runtime type of the dynamic status item. Multi-extruder
 * items read MaterialBays, and any other item reads Cassettes and converts its amounts with
 * ConvertToSI using the item's UnitSystem. Each entry gets a base name from PrinterGender and an
 * "FDM" details record of string properties, and only bay entries get a color from
 * ConvertHexToMatColor. ConvertCm3ToIn3 undoes the factor that ConvertToSI applies.
 */
using System;
using System.Linq;
using FDMStatusTypes;
using PrinterService;

namespace PrinterDriverFDM
{
    public class MaterialConverter
    {
        /// <summary>
        /// Cubic inches to cubic centimetres, 2.54 cubed; ConvertToSI multiplies by it and
        /// ConvertCm3ToIn3 divides by it.
        /// </summary>
        const double IN3_TO_CM3 = 16.387064;

        /// <summary>
        /// The branch is chosen by exact runtime type, so a subclass of the multi-extruder item
        /// takes the cassette branch. A null slot list gives an empty MaterialInfo rather than an
        /// error.
        /// </summary>
        public static MaterialInfo Convert(dynamic statusItem)
        {
            MaterialInfo materialInfo = new MaterialInfo();

            //check for Gen1 and Gen2 materials
            if (statusItem.GetType() == typeof(FDMStatusTypes.MultiExtruderStatusFile.MultiExtruderPrinterStatusItem))
            {
                if (statusItem.MaterialBays == null)
                    return materialInfo;

                // Every bay, active or not, adds one entry, in list order.
                foreach (FDMStatusTypes.MultiExtruderStatusFile.MaterialBayItem matBay in statusItem.MaterialBays)
                {
                    LoadedMaterial loadedMat = new LoadedMaterial();
                    loadedMat.Bay = (uint)matBay.BayNum;                        //BayNum is 1-indexed
                    loadedMat.Dimension = MaterialDimensionType.VOLUMETRIC;
                    loadedMat.Name = matBay.Name == null || matBay.Name.Equals("?") ? "" : matBay.Name;  //sometimes it is "?"
                    loadedMat.DisplayName = matBay.DisplayName;
                    loadedMat.Color = ConvertHexToMatColor(matBay.ColorCode);
                    if (loadedMat.Name != null)
                    {
                        loadedMat.BaseName = PrinterGender.GetBaseMaterial(loadedMat.Name);
                    }
                    // Null or negative amounts become 0. This branch applies no unit conversion,
                    // so bay amounts are stored as reported.
                    loadedMat.OriginalAmount = matBay.InitialMaterial == null || matBay.InitialMaterial < 0 ? 0f : (double)matBay.InitialMaterial;
                    loadedMat.RemainingAmount = matBay.RemainingMaterial == null || matBay.RemainingMaterial < 0 ? 0f : (double)matBay.RemainingMaterial;
                    // A bay is active only when its status is Active.
                    loadedMat.Active = matBay.Status == FDMStatusTypes.MultiExtruderStatusFile.MaterialBayStatus.Active;
                    loadedMat.DisplayUnit = "cm3";
                    loadedMat.IsSupport = matBay.MaterialType == MaterialTypes.Support;

                    // The details record is attached to the entry before it is filled, so the
                    // properties added below end up in loadedMat.Details.
                    MaterialDetails extendedDetails = new MaterialDetails("FDM");
                    loadedMat.Details.Add(extendedDetails);
                    extendedDetails.Properties.Add("MaterialType", matBay.MaterialType.ToString());
                    if (matBay.ManufacDate != null)
                        extendedDetails.Properties.Add("ManufacDate", DateTimeUtil.DateTimeToUnixTimestamp(matBay.ManufacDate.Value).ToString());
                    // Without a reported status the Status key is left out entirely rather than
                    // holding a placeholder.
                    if ((int)matBay.Status != -1) //no status == -1
                        extendedDetails.Properties.Add("Status", matBay.Status.ToString());
                    if (matBay.FirstUsageDate != null)
                        extendedDetails.Properties.Add("FirstUsageDate", DateTimeUtil.DateTimeToUnixTimestamp(matBay.FirstUsageDate.Value).ToString());
                    extendedDetails.Properties.Add("ManufacLot", matBay.ManufacLot);            //Example: "fake_mat_1  "
                    extendedDetails.Properties.Add("SerialNumber", matBay.SerialNumber);
                    extendedDetails.Properties.Add("Id", matBay.MaterialId);

                    materialInfo.LoadedMaterials.Add(loadedMat);
                }
            }
            else                                                                //Infinity Materials
            {
                if (statusItem.Cassettes == null)
                    return materialInfo;
                foreach (CassetteItem defMatStat in statusItem.Cassettes)
                {
                    LoadedMaterial loadedMat = new LoadedMaterial();
                    // Note that we add 1 to the parsed spool number to move from a 0 index to 1
                    loadedMat.Bay = (uint)(defMatStat.Spool + 1);
                    loadedMat.Dimension = MaterialDimensionType.VOLUMETRIC;
                    loadedMat.Name = defMatStat.Name == null || defMatStat.Name.Equals("?") ? "" : defMatStat.Name;
                    // The display name is copied from the cleaned name, so a "?" name shows as
                    // empty.
                    loadedMat.DisplayName = loadedMat.Name;
                    if (loadedMat.Name != null)
                    {
                        loadedMat.BaseName = PrinterGender.GetBaseMaterial(loadedMat.Name);
                    }
                    // Unlike the remaining amount, the initial amount is not clamped at zero; only
                    // a null becomes 0, inside ConvertToSI.
                    loadedMat.OriginalAmount = ConvertToSI(defMatStat.InitialMaterial, statusItem.UnitSystem);
                    double? servicedMaterial = (double?)defMatStat.RemainingMaterial;
                    if (servicedMaterial == null || servicedMaterial < 0)
                        servicedMaterial = 0d;
                    // Example: 2 remaining in a volumetric unit system gives 2 × 16.387064 =
                    // 32.774128.
                    loadedMat.RemainingAmount = ConvertToSI(servicedMaterial, statusItem.UnitSystem);
                    // Only Active counts as active for a cassette; every other status,
                    // including none, is inactive.
                    loadedMat.Active = defMatStat.Status == CassetteStatus.Active;
                    loadedMat.DisplayUnit = "cm3";
                    loadedMat.IsSupport = defMatStat.MaterialType == MaterialTypes.Support;

                    MaterialDetails extendedDetails = new MaterialDetails("FDM");
                    loadedMat.Details.Add(extendedDetails);
                    extendedDetails.Properties.Add("MaterialType", defMatStat.MaterialType.ToString());
                    if(defMatStat.ManufacDate != null)
                        extendedDetails.Properties.Add("ManufacDate", DateTimeUtil.DateTimeToUnixTimestamp(defMatStat.ManufacDate.Value).ToString());
                    if((int)defMatStat.Status != -1)     //no status == -1
                        extendedDetails.Properties.Add("Status", defMatStat.Status.ToString());
                    if (defMatStat.FirstUsageDate != null)
                        extendedDetails.Properties.Add("FirstUsageDate", DateTimeUtil.DateTimeToUnixTimestamp(defMatStat.FirstUsageDate.Value).ToString());
                    extendedDetails.Properties.Add("ManufacLot", defMatStat.ManufacLot);            //Example: "fake_mat_1  "
                    // The cassette details record gets no Id entry, unlike the bay branch.
                    extendedDetails.Properties.Add("SerialNumber", defMatStat.SerialNumber);

                    materialInfo.LoadedMaterials.Add(loadedMat);
                }
            }
            return materialInfo;
        }

        /// <summary>
        /// WARNING: Gen2 materials may have a UnitSystem VOLUMETRIC_LENGTH_BASED (=US en imperial units)
        /// </summary>
        public static double ConvertToSI(double? value, UnitSystems unitsystem)
        {
            // A null maps to 0, so a missing reading counts as no material.
            if (value == null)
                return 0;
            // Both volumetric unit systems are scaled by the constant; any other unit system
            // returns the value unchanged.
            if (unitsystem == UnitSystems.VOLUMETRIC_LENGTH_BASED || unitsystem == UnitSystems.VOLUMETRIC) 
                return (double)value * IN3_TO_CM3;
            return (double)value;
        }

        public static double ConvertCm3ToIn3(double? value)
        {
            // Null returns 0; otherwise the value is divided, so 32.774128 cm3 gives 2 in3.
            if (value == null)
                return 0;
            return (double)value / IN3_TO_CM3;
        }

        /// <summary>
        /// Reads the first six characters as RRGGBB hex pairs, so "FF8000" gives red 255, green
        /// 128, blue 0 and alpha 255. Null, empty or "Invalid Material" leave a default
        /// MaterialColor. A string shorter than six characters, or one with non-hex digits, makes
        /// Substring or Parse throw, and the exception leaves Convert.
        /// </summary>
        public static MaterialColor ConvertHexToMatColor(string color)
        {
            MaterialColor materialColor = new MaterialColor();
            if (!String.IsNullOrEmpty(color) && color != "Invalid Material")
            {
                materialColor.Red    = UInt32.Parse(color.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                materialColor.Green  = UInt32.Parse(color.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                materialColor.Blue   = UInt32.Parse(color.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                materialColor.Alpha  = 255; //assume full opacity
            }
            return materialColor;
        }
    }
}
