/*
 * Plain record pairing a consumed quantity with a material's name and display name.
 */
namespace Common.Data.Helpers.JobMgmt
{
    public class MaterialConsumption
    {
        public float Quantity { get; set; }
        public string MaterialName { get; set; }
        public string MaterialDisplayName { get; set; }
    }
}
