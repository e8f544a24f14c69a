/*
 * Names two input images, an input Objzf file and an output path; all start null.
 */
namespace PJService.Data.Messages
{
    public class ThreeDFashionData
    {
        public string InputRegImageName { get; set; }
        public string InputFabricImageName { get; set; }
        public string InputObjzfName { get; set; }
        public string OutputPath { get; set; }
    }
}
