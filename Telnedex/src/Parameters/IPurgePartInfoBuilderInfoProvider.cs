/*
 * Supplies purge part data for a part material, z height and CmbTowerType, along with height
 * limits and whether a separate base is supported.
 */
using Telnedex.Model;

namespace Telnedex.Parameters {
    public interface IPurgePartInfoBuilderInfoProvider {

        bool SeparateBaseSupported();
        double[] PurgePartHeightLimits { get; }
        PurgePartData GetPurgePartData(string partMaterial, double zHeight, CmbTowerType towerType);

    } /* IPurgePartInfoBuilderInfoProvider */

} /* namespace Telnedex.Parameters */
