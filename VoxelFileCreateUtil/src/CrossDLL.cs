/*
 * Declares three plain data classes whose public auto-properties each hold one record: material
 * settings, support settings and package permissions. No methods or logic live here, so callers
 * set and read every value, and nothing checks ranges or links between records. A material and a
 * support refer to each other only through the bare long fields refSupportId and refMaterialId.
 */
using System;
using Pen = System.Drawing.Pen;
using Font = System.Drawing.Font;
using SolidBrush = System.Drawing.SolidBrush;
using Bitmap = System.Drawing.Bitmap;
using Graphics = System.Drawing.Graphics;

namespace VoxelFileCreateUtil
{
    /// <summary>
    /// Most fields are nullable, so a value that was never set stays null and can be told apart
    /// from zero.
    /// </summary>
    public class tblLovMaterial
    {
        public long materialId { get; set; }
        public string materialName { get; set; }
        public System.Nullable<long> useInDMOnly { get; set; }
        public System.Nullable<long> materialFamilyId { get; set; }
        public System.Nullable<long> isBase { get; set; }
        public System.Nullable<long> primaryOnTray { get; set; }
        public System.Nullable<long> isHollowSupported { get; set; }
        public System.Nullable<long> isActive { get; set; }
        /// <summary>
        /// updateDate is a nullable long, while UpdateInfo_date below is a nullable double, so the
        /// two cannot be copied into each other without conversion.
        /// </summary>
        public System.Nullable<long> updateDate { get; set; }
        public System.Nullable<long> isPrintable { get; set; }
        public System.Nullable<long> materialCanBeCoated { get; set; }
        public System.Nullable<long> isCoatingMaterial { get; set; }
        public string description { get; set; }
        public string color { get; set; }
        public System.Nullable<double> UpdateInfo_date { get; set; }
        public System.Nullable<long> scanningCycles { get; set; }
        public System.Nullable<double> doHollow { get; set; }
        public System.Nullable<double> doCoating { get; set; }
        public System.Nullable<long> ShoreA { get; set; }
        public System.Nullable<long> isFlexColor { get; set; }
        public System.Nullable<long> isArtificialResin { get; set; }
        /// <summary>
        /// isReleased, isVoxelMaterial and needsTrayHeating are plain longs, so they read as 0 when
        /// never assigned.
        /// </summary>
        public long isReleased { get; set; }
        public System.Nullable<long> releasedAtEpochUtc { get; set; }
        public long isVoxelMaterial { get; set; }
        public string displayName { get; set; }
        public long needsTrayHeating { get; set; }
        public System.Nullable<Boolean> IgnoreLoadedResinsForFoundation { get; set; }
        public string functionalDMFileName { get; set; }
        public System.Nullable<Boolean> isAnatomyExclusive { get; set; }
        public System.Nullable<Boolean> isTranslucent { get; set; }
        public System.Nullable<Boolean> canChangeMaterialCore { get; set; }
        public string materialGroupIds { get; set; }

        /* Support in DB */
        public bool isSupport { get; set; }
        /// <summary>
        /// Defaults to 0. Nothing here requires it to match a tblLovSupport.SupportId, or ties it
        /// to isSupport being true.
        /// </summary>
        public long refSupportId { get; set; }
        public System.Nullable<Boolean> isActiveForCalibration { get; set; }
    }

    public class tblLovSupport
    {
        public long SupportId { get; set; }
        public string supportName { get; set; }
        public string displayName { get; set; }
        public System.Nullable<long> isActive { get; set; }
        public System.Nullable<long> updateDate { get; set; }
        public string description { get; set; }
        public string color { get; set; }
        public System.Nullable<long> sGridModifiable { get; set; }
        public bool isPolarOffset { get; set; }
        public System.Nullable<double> carpetDilationMM { get; set; }
        /// <summary>
        /// Like refSupportId on the material side, this is a bare long defaulting to 0, with no
        /// check that a matching materialId exists.
        /// </summary>
        public long refMaterialId { get; set; }
    }

    /// <summary>
    /// permissionType is free text, and machineId and typeId may both be null, so a record need not
    /// name either.
    /// </summary>
    public class tblPackagePermission
    {
        public long id { get; set; }
        public string permissionType { get; set; }
        public System.Nullable<long> machineId { get; set; }
        public System.Nullable<long> typeId { get; set; }
        public System.Nullable<long> isActive { get; set; }
        public System.Nullable<long> updateDate { get; set; }
    }
}
