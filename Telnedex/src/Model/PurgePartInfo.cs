/*
 * Holds purge-part (tower) sizing tables as a protocol-buffer message and estimates which tower
 * size and name apply to a print. GetPurgePartEstimate first picks a slice-height mapping and adds
 * that mapping's base layers for the material pair to the layer count of the model height. It then
 * chooses a tower by material and indexes the tower's size and name lists by the height limit the
 * layer stack reaches. GetPurgePartSizeEstimate wraps that result and keeps only the size. The
 * tables must line up, because one index is used in both towerSize and towerName.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.Linq;

namespace Telnedex.Model
{
    [ProtoContract]
    public class PurgePartInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        private bool? __pbn__separateBaseSupported;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// heightLimits is copied element by element, so later changes to the caller's array do not
        /// affect this instance; towers gets the caller's entries.
        /// </summary>
        public PurgePartInfo(bool sepBaseSupported, double[] purgePartHeightLimits, List<PurgePartData> towerInfoList)
        {
            separateBaseSupported = sepBaseSupported;
            int i = 0;
            heightLimits = new double[purgePartHeightLimits.Length];
            foreach (var h in purgePartHeightLimits)
            {
                heightLimits[i++] = h;
            }
            // Both arguments must be non-null: a null array fails at Length, and a null list fails
            // in AddRange.
            towers.AddRange(towerInfoList);
        }

        /// <summary>
        /// Leaves heightLimits null until it is set or deserialized; with separateBaseSupported
        /// true, GetPurgePartEstimate would then fail in FindLastIndex.
        /// </summary>
        public PurgePartInfo()
        {
        }

        [ProtoMember(1)]
        public double[] heightLimits { get; set; }

        [ProtoMember(2)]
        public List<PurgePartData> towers { get; } = new List<PurgePartData>();
        
        [ProtoMember(3)]
        public List<PurgePartSliceHeightMapping> sliceHeightMapping { get; } = new List<PurgePartSliceHeightMapping>();

        [ProtoMember(4)]
        public bool separateBaseSupported
        {
            get { return __pbn__separateBaseSupported.GetValueOrDefault(); }
            set { __pbn__separateBaseSupported = value; }
        }

        public bool ShouldSerializeseparateBaseSupported()
        {
            return __pbn__separateBaseSupported.HasValue;
        }

        public void ResetseparateBaseSupported()
        {
            __pbn__separateBaseSupported = null;
        }

        /// <summary>
        /// Returns null when the model height is not positive or no mapping matches the slice
        /// height, and throws for a non-positive slice height or for inconsistent tables.
        /// </summary>
        internal Tuple<Vector, string> GetPurgePartEstimate(string material, string support, double sliceHeight, double stlHeight)
        {
            if (stlHeight <= 0)
            {
                return null;
            }

            if (sliceHeight <= 0)
            {
                throw new ArgumentException("Invalid slice height:" + sliceHeight);
            }

            // The first mapping whose Matches accepts the slice height is used, so list order
            // decides between overlapping mappings.
            PurgePartSliceHeightMapping mapping = sliceHeightMapping.Find((candidate) => candidate.Matches(sliceHeight));
            if (mapping == null)
            {
                return null;
            }

            int baseLayers = 0;
            // A base-layer entry for the material and support pair overrides the mapping's default
            // count.
            BaseLayers baseLayersForMaterial = mapping.baseLayers.Find((layer) => layer.Matches(material, support));
            if (baseLayersForMaterial != null)
            {
                baseLayers = baseLayersForMaterial.layers;
            }
            else
            {
                baseLayers = mapping.defaultBaseLayers;
            }

            // Example: stlHeight 10, sliceHeight 0.3 and 4 base layers give ceil(33.33) = 34, plus
            // 4, so 38 layers and a zHeight of 11.4.
            int layerCount = (int)Math.Ceiling(stlHeight / sliceHeight) + baseLayers;
            double zHeight = layerCount * sliceHeight;

            int towerIndex = -1;
            PurgePartMaterialMapping towerMapping = mapping.materialMapping.Find((candidate) => candidate.Matches(material));
            if (towerMapping != null)
            {
                towerIndex = towerMapping.towerIndex;
            }
            else
            {
                towerIndex = mapping.defaultTowerIndex;
            }

            PurgePartData towerData = towers.Find((tower) => tower.towerIndex == towerIndex);
            // A tower that is missing or has no sizes makes the table invalid for this material.
            if (towerData == null || towerData.towerSize.Count < 1)
            {
                throw new ArgumentException("Invalid purge part info for:" + material + " sliceHeight:" + sliceHeight);
            }

            int maxIndex = towerData.towerSize.Count - 1;
            // Without separate base support, the last tower entry is used whatever the height.
            // Otherwise, for ascending limits, the highest limit not above zHeight is chosen; for
            // example, limits {0, 5, 10} with a zHeight of 11.4 give index 2.
            int index = separateBaseSupported ? Array.FindLastIndex(heightLimits, (height) => height <= zHeight) : maxIndex;
            // A negative index means zHeight is below every limit, or heightLimits is empty.
            if (index < 0)
            {
                throw new ArgumentException("Invalid purge part table for:" + material + " sliceHeight:" + sliceHeight);
            }
            // Clamping stops a heightLimits array longer than the size list from indexing past the
            // end. towerName needs at least as many entries as towerSize.
            index = Math.Min(index, maxIndex);

            return new Tuple<Vector, string>(towerData.towerSize[index], towerData.towerName[index]);
        }

        internal Vector GetPurgePartSizeEstimate(string material, string support, double sliceHeight, double stlHeight)
        {
            Tuple<Vector, string> result = GetPurgePartEstimate(material, support, sliceHeight, stlHeight);
            // Passes null through when there is no model height or no matching mapping.
            return result == null ? null : result.Item1;
        }
    }
}
