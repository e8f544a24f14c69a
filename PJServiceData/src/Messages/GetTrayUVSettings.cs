/*
 * Plain data classes for UV settings. They cover a material id paired with a frequency, and a
 * recipe holding one scan configuration and a list of per-slice configurations. Each configuration
 * has left and right LED intensities and an operating mode. Fields are public and start unset.
 */
using System;
using System.Collections.Generic;

namespace PJService.Data.Messages
{
    public class sDMunit
    {
        public UInt16 MaterialId { get; set; }
        public double Frequency { get; set; }
    }

    public class IUVRecipeData
    {
        public string RecipeId;
        public string RecipeName;
        public IScanConfig ScanConfig;
        public List<ISliceConfig> SliceConfig;
    }

    public class IScanConfig
    {
        public ILedIntensity ledIntensity;
        public int numberOfScans;
        public int operatingMode;
        public int scanBoundingBox;
    }

    public class ISliceConfig
    {
        public ILedIntensity ledIntensity;
        public int operatingMode;
        public int sliceStart;
        public string processName;
    }

    public class ILedIntensity
    {
        public int left;
        public int right;
    }
}
