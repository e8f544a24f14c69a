namespace TrayData
{
    /// Origin one printer material specific fields
    public class OriginMaterialProfile : MaterialProfile
    {
        /// <summary>
        /// Layers holds per-layer overrides, each picked out by its LayerIndex.
        /// </summary>
        public int ExtraBaseLayers { get; set; }
        public OverrideLayers[] Layers { get; set; }
    };
}
