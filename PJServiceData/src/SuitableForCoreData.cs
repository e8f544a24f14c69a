/*
 * Holds two flags, suitability for core and for color core; the parameterless constructor sets
 * both to false.
 */
namespace PJService.Data
{
    public class SuitableForCoreData
    {
        public bool IsSuitableForCore { get; set; }

        public bool IsSuitableForColorCore { get; set; }

        public SuitableForCoreData(bool isSuitableForCore, bool isSuitableForColorCore)
        {
            IsSuitableForCore = isSuitableForCore;
            IsSuitableForColorCore = isSuitableForColorCore;
        }

        public SuitableForCoreData() 
        {
            IsSuitableForCore = false;
            IsSuitableForColorCore = false;
        }
    }
}
